/*
 * Lets the user place an image watermark on a chart canvas and adjust it, keeping every setting in
 * a shared watermark configuration object. The constructor fills the two position combo boxes and,
 * when the general chart settings already hold a watermark configuration, adopts that same object.
 * On Loaded, an existing Image named canvasMarcaDAgua on the canvas is adopted and its stored
 * settings are pushed into the controls. Each button, combo box and text handler changes one
 * setting in the configuration and mirrors it on the Image. Size, position and margin changes then
 * call SetPosicao, which reapplies the stored size, anchors the image on the canvas and draws it
 * behind the other children.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.SEC;
using _solrezo.UTILS;
using Newtonsoft.Json;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;


namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para Grafico_MarcaDaguaImagem.xaml
    /// </summary>
    public partial class Grafico_MarcaDaguaImagem : ChromelessWindow
    {
        /// <summary>
        /// Canvas the watermark lives on. The placeholder is replaced by the one passed to the
        /// constructor, and its ActualWidth and ActualHeight set both the size caps and the anchor
        /// offsets.
        /// </summary>
        public System.Windows.Controls.Canvas CanvasGraficos { get; set; } = new Canvas();
        /// <summary>
        /// Holds opacity as a 0–100 percentage, stored size, anchors and margins. Handlers write
        /// here first, and SetPosicao reads from it.
        /// </summary>
        public _solrezo.Caseboard.Entities.Grafico.MarcaDaguaCanvas ConfigMarcaDagua { get; set; } = new Entities.Grafico.MarcaDaguaCanvas();
        /// <summary>
        /// Watermark element being edited. Until Loaded finds an existing one or a file is chosen,
        /// it is a detached empty Image, so handlers act on an element that is not on the canvas.
        /// </summary>
        public System.Windows.Controls.Image MarcaDagua { get; set; } = new System.Windows.Controls.Image();
        /// <summary>
        /// Matches any run of non-digit characters and is used to reject typed opacity input.
        /// </summary>
        private static readonly Regex _regex = new("[^0-9]+");


        /// <summary>
        /// Both combos are filled before the configuration is swapped in, each with Centro
        /// preselected. The stored anchors reach the combos only later, through
        /// CarregaConfiguracoesExistentesNosControles on Loaded.
        /// </summary>
        public Grafico_MarcaDaguaImagem(System.Windows.Controls.Canvas cnv, Entities.Grafico.GraficoConfiguracoesGerais configGerais)
        {
            InitializeComponent();
            CanvasGraficos = cnv;
            CarregarPosicaoHorizontal();
            CarregarPosicaoVertical();
            // Keeps the default new configuration when the general settings have none. Otherwise
            // the same object is shared, so edits made here change the caller's settings.
            if(configGerais.MarcaDagua != null)
                ConfigMarcaDagua = configGerais.MarcaDagua;
        }

        private  void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            
            // The watermark is found only by the element name canvasMarcaDAgua, and only an Image
            // counts here. A TextBlock with that name leaves the controls at their defaults.
            if (CanvasGraficos.Children.OfType<System.Windows.Controls.Image>().Any(x => x.Name == "canvasMarcaDAgua"))
            {
                var imageObj = CanvasGraficos.Children.OfType<System.Windows.Controls.Image>().First(x => x.Name == "canvasMarcaDAgua");
                MarcaDagua = imageObj;

                CarregaConfiguracoesExistentesNosControles();
            }
        }

        private void btnMarcaDaguaImagem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Configure open file dialog box 
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.DefaultExt = ".*"; // Default file extension 
                dlg.Filter = "Image Files (*.jpeg;*.jpg;*.bmp;*.png;*.gif)|*.jpeg;*.jpg;*.bmp;*.png;*.gif|All Files (*.*)|*.*"; // Filter files by extension 

                // Show open file dialog box 
                Nullable<bool> result = dlg.ShowDialog();

                // Process open file dialog box results 
                if (result == true)
                {
                    if (CanvasGraficos.Children.OfType<System.Windows.Controls.Image>().Any(x => x.Name == "canvasMarcaDAgua"))
                    {
                        // Both an Image and a TextBlock with the watermark name are removed, so
                        // after the new image is added the canvas holds a single watermark of
                        // either kind.
                        CanvasGraficos.Children.Remove(CanvasGraficos.Children.OfType<System.Windows.Controls.Image>().First(x => x.Name == "canvasMarcaDAgua"));
                    }
                    if (CanvasGraficos.Children.OfType<System.Windows.Controls.TextBlock>().Any(x => x.Name == "canvasMarcaDAgua"))
                    {
                        CanvasGraficos.Children.Remove(CanvasGraficos.Children.OfType<System.Windows.Controls.TextBlock>().First(x => x.Name == "canvasMarcaDAgua"));
                    }
                    // Open document 
                    BitmapImage bitmap = new BitmapImage(new Uri(dlg.FileName));

                    MarcaDagua = ImagemHelper.imagemDeUriString(dlg.FileName);
                    MarcaDagua.Name = "canvasMarcaDAgua";

                    // Caps the image at the canvas size less 8 px, that is 4 px on each side,
                    // matching the 4 px offsets SetPosicao uses for the left and top anchors.
                    // Example: an 800 x 600 canvas caps it at 792 x 592.
                    MarcaDagua.MaxWidth = CanvasGraficos.ActualWidth - 8;
                    MarcaDagua.MaxHeight = CanvasGraficos.ActualHeight - 8;
                    // Opacidade is a percentage, so 40 becomes 0.4.
                    MarcaDagua.Opacity = ConfigMarcaDagua.Opacidade / 100d;
                    tbMarcaDaguaImagem.Text = dlg.FileName;
                    // The image is not yet on the canvas here. If its actual size is still 0,
                    // SetPosicao skips setting Width and Height, and the image sizes itself within
                    // the caps.
                    ConfigMarcaDagua.ImagemAltura = MarcaDagua.ActualHeight;
                    ConfigMarcaDagua.ImagemLargura = MarcaDagua.ActualWidth;
                    ConfigMarcaDagua.Imagem = MarcaDagua;

                    // Added before SetPosicao so the layout pass there can measure it against the
                    // canvas.
                    CanvasGraficos.Children.Add(MarcaDagua);
                    SetPosicao();
                }
            }
            catch (Exception ex)
            {
                // Failures, for example while loading the chosen file, are shown in a message box.
                // By then any previous watermark may already have been removed from the canvas.
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnMarcaDaguaImagemZoomMenos_Click(object sender, RoutedEventArgs e)
        {
            // Shrinks by 5% from the rendered size and stores the result so later SetPosicao calls
            // keep it. Example: 200 x 100 becomes 190 x 95, and a following zoom-in gives 199.5 x
            // 99.75 rather than the original size.
            ConfigMarcaDagua.ImagemLargura = MarcaDagua.ActualWidth * 0.95;
           MarcaDagua.Width = ConfigMarcaDagua.ImagemLargura;

            ConfigMarcaDagua.ImagemAltura = MarcaDagua.ActualHeight * 0.95;
            MarcaDagua.Height = ConfigMarcaDagua.ImagemAltura;
            SetPosicao();
        }
        private void btnMarcaDaguaImagemZoomMais_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Grows by 5% from the rendered size, so 200 x 100 becomes 210 x 105. SetPosicao
                // reapplies the stored size and re-anchors the larger image.
                ConfigMarcaDagua.ImagemLargura = MarcaDagua.ActualWidth * 1.05;
                MarcaDagua.Width = ConfigMarcaDagua.ImagemLargura;
                ConfigMarcaDagua.ImagemAltura = MarcaDagua.ActualHeight * 1.05;
                MarcaDagua.Height = ConfigMarcaDagua.ImagemAltura;

                SetPosicao();
            }
            catch
            {
                throw;
            }
        }
        private void btnMarcaDaguaOpacidadeMenos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Steps by 5 and clamps at 0. Non-numeric or empty text counts as 0.
                int.TryParse(tbMarcaDaguaOpacidade.Text, out int atual);
                int valor = atual - 5;
                if (valor < 0)
                {
                    valor = 0;
                }
                // Setting Text also raises TextChanged, which re-clamps and applies the same
                // value.
                tbMarcaDaguaOpacidade.Text = valor.ToString();
                ConfigMarcaDagua.Opacidade = valor;
                MarcaDagua.Opacity = ConfigMarcaDagua.Opacidade / 100d;
            }
            catch
            {
                throw;
            }
        }
        private void tbMarcaDaguaOpacidade_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Cancels the typed input unless it is all digits. For example, '7' passes while '-'
            // or 'a' is dropped, so a negative value cannot be typed.
            e.Handled = !IsTextAllowed(e.Text);
        }
        private void tbMarcaDaguaOpacidade_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Opacity is only applied once a watermark Image is on the canvas. Before that,
                // edits to the box are not stored in the configuration.
                if (CanvasGraficos.Children.OfType<System.Windows.Controls.Image>().Any(x => x.Name == "canvasMarcaDAgua"))
                {
                    int valor = 0;
                    if (string.IsNullOrEmpty(tbMarcaDaguaOpacidade.Text))
                    {
                        valor = 0;
                    }
                    else
                    {
                        // Text that is not an integer falls back to the stored opacity rather than
                        // to 0.
                        if (!int.TryParse(tbMarcaDaguaOpacidade.Text, out valor))
                            valor = ConfigMarcaDagua.Opacidade;
                    }
                    if (valor < 0)
                    {
                        valor = 0;
                    }
                    if (valor > 100)
                    {
                        valor = 100;
                    }
                    // Writes the clamped value back, so '150' shows as '100' and gives Opacity
                    // 1.0.
                    tbMarcaDaguaOpacidade.Text = valor.ToString();
                    ConfigMarcaDagua.Opacidade = valor;
                    MarcaDagua.Opacity = valor / 100d;
                }
            }
            catch
            {
                throw;
            }
        }
        private void btnMarcaDaguaOpacidadeMais_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Steps by 5 and clamps at 100. Setting Text also raises TextChanged, which clamps
                // and applies the same value again. Non-numeric or empty text counts as 0.
                int.TryParse(tbMarcaDaguaOpacidade.Text, out int atual);
                int valor = atual + 5;
                if (valor > 100)
                {
                    valor = 100;
                }
                tbMarcaDaguaOpacidade.Text = valor.ToString();
                ConfigMarcaDagua.Opacidade = valor;
                MarcaDagua.Opacity = valor / 100d;
            }
            catch
            {
                throw;
            }
        }
        private void cbMarcaDaguaPosicaoHorizontal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The Tag holds the enum value set in CarregarPosicaoHorizontal, so the cast works
                // only for items built there.
                ConfigMarcaDagua.PosicaoHorizontal = (Entities.GraficoPosicaoMarcaDaguaHorizontal)((ComboBoxItem)((ComboBox)sender).SelectedItem).Tag;
                SetPosicao();

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        private void cbMarcaDaguaPosicaoVertical_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The Tag holds the vertical enum value set in CarregarPosicaoVertical.
                ConfigMarcaDagua.PosicaoVertical = (Entities.GraficoPosicaoMarcaDaguaVertical)((ComboBoxItem)((ComboBox)sender).SelectedItem).Tag;
                SetPosicao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        private void btnMarcaDaguaMargemSuperiorMenos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Margins change in 2 px steps with no bounds, so they can go negative and pull
                // the image up or left past its anchor.
                ConfigMarcaDagua.MargemSuperior -= 2;
                SetPosicao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        private void btnMarcaDaguaMargemSuperiorMais_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ConfigMarcaDagua.MargemSuperior += 2;
                SetPosicao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        private void btnMarcaDaguaMargemLateralMenos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The side margin shifts the image horizontally from its anchor, also in 2 px
                // steps without limits.
                ConfigMarcaDagua.MargemLateral -= 2;
                SetPosicao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        private void btnMarcaDaguaMargemLateralMais_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ConfigMarcaDagua.MargemLateral += 2;
                SetPosicao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        private void CarregarPosicaoVertical()
        {
            cbMarcaDaguaPosicaoVertical.Items.Clear();
            // Each item shows a localised label looked up by the enum name and keeps the enum in
            // Tag, both for the selection handler and for matching stored values.
            cbMarcaDaguaPosicaoVertical.Items.Add(new ComboBoxItem { Content = _solrezo.Languages.Lang.Label(Entities.GraficoPosicaoMarcaDaguaVertical.Acima.ToString()), Tag = Entities.GraficoPosicaoMarcaDaguaVertical.Acima });
            cbMarcaDaguaPosicaoVertical.Items.Add(new ComboBoxItem { Content = _solrezo.Languages.Lang.Label(Entities.GraficoPosicaoMarcaDaguaVertical.Centro.ToString()), Tag = Entities.GraficoPosicaoMarcaDaguaVertical.Centro, IsSelected = true });
            cbMarcaDaguaPosicaoVertical.Items.Add(new ComboBoxItem { Content = _solrezo.Languages.Lang.Label(Entities.GraficoPosicaoMarcaDaguaVertical.Abaixo.ToString()), Tag = Entities.GraficoPosicaoMarcaDaguaVertical.Abaixo });
        }
        private void CarregarPosicaoHorizontal()
        {
            cbMarcaDaguaPosicaoHorizontal.Items.Clear();
            // Same pattern as the vertical list, with Centro selected by default.
            cbMarcaDaguaPosicaoHorizontal.Items.Add(new ComboBoxItem { Content = _solrezo.Languages.Lang.Label(Entities.GraficoPosicaoMarcaDaguaHorizontal.Esquerda.ToString()), Tag = Entities.GraficoPosicaoMarcaDaguaHorizontal.Esquerda });
            cbMarcaDaguaPosicaoHorizontal.Items.Add(new ComboBoxItem { Content = _solrezo.Languages.Lang.Label(Entities.GraficoPosicaoMarcaDaguaHorizontal.Centro.ToString()), Tag = Entities.GraficoPosicaoMarcaDaguaHorizontal.Centro, IsSelected = true });
            cbMarcaDaguaPosicaoHorizontal.Items.Add(new ComboBoxItem { Content = _solrezo.Languages.Lang.Label(Entities.GraficoPosicaoMarcaDaguaHorizontal.Direita.ToString()), Tag = Entities.GraficoPosicaoMarcaDaguaHorizontal.Direita });
        }
        private void CarregaConfiguracoesExistentesNosControles()
        {
            // The path shown comes from the configuration's stored Image, not from the element
            // found on the canvas.
            tbMarcaDaguaImagem.Text = ConfigMarcaDagua.Imagem.Source.ToString();
            tbMarcaDaguaOpacidade.Text = ConfigMarcaDagua.Opacidade.ToString();
            // Items are matched by their Tag against the stored enum value.
            cbMarcaDaguaPosicaoHorizontal.SelectedItem = cbMarcaDaguaPosicaoHorizontal.Items.OfType<ComboBoxItem>().FirstOrDefault(x => ConfigMarcaDagua.PosicaoHorizontal.Equals(x.Tag));
            cbMarcaDaguaPosicaoVertical.SelectedItem = cbMarcaDaguaPosicaoVertical.Items.OfType<ComboBoxItem>().FirstOrDefault(x => ConfigMarcaDagua.PosicaoVertical.Equals(x.Tag));
        }
        private static bool IsTextAllowed(string text)
        {
            // True only when no non-digit character is present, so an empty string also counts as
            // allowed.
            return !_regex.IsMatch(text);
        }
        private void SetPosicao()
        {
            // Forces a layout pass so the ActualWidth and ActualHeight read below are current.
            MarcaDagua.UpdateLayout();
            MarcaDagua.InvalidateMeasure();

            // A stored size of 0 or less leaves Width and Height as they are, so the image keeps
            // its natural size.
            if (ConfigMarcaDagua.ImagemAltura > 0)
                MarcaDagua.Height = ConfigMarcaDagua.ImagemAltura;
            if (ConfigMarcaDagua.ImagemLargura > 0)
                MarcaDagua.Width = ConfigMarcaDagua.ImagemLargura;
           
            switch (ConfigMarcaDagua.PosicaoHorizontal)
            {
                case Entities.GraficoPosicaoMarcaDaguaHorizontal.Esquerda:
                    Canvas.SetLeft(MarcaDagua, 4);
                    break;
                case Entities.GraficoPosicaoMarcaDaguaHorizontal.Centro:
                    // Centres the image on the canvas. Example: a canvas 800 wide and an image 200
                    // wide give a left of 300.
                    Canvas.SetLeft(MarcaDagua, (CanvasGraficos.ActualWidth / 2) - (MarcaDagua.ActualWidth / 2));
                    break;
                case Entities.GraficoPosicaoMarcaDaguaHorizontal.Direita:
                    // Leaves 30 px on the right, against 4 px for the left anchor. Example: 800 -
                    // 30 - 200 = 570.
                    Canvas.SetLeft(MarcaDagua, CanvasGraficos.ActualWidth - 30 - MarcaDagua.ActualWidth);
                    break;
            }
            switch (ConfigMarcaDagua.PosicaoVertical)
            {
                case Entities.GraficoPosicaoMarcaDaguaVertical.Acima:
                    Canvas.SetTop(MarcaDagua, 4);
                    break;
                case Entities.GraficoPosicaoMarcaDaguaVertical.Centro:
                    Canvas.SetTop(MarcaDagua, (CanvasGraficos.ActualHeight / 2) - (MarcaDagua.ActualHeight / 2));
                    break;
                case Entities.GraficoPosicaoMarcaDaguaVertical.Abaixo:
                    // Example: a canvas 600 high and an image 100 high give a top of 496, leaving
                    // a 4 px gap at the bottom.
                    Canvas.SetTop(MarcaDagua, CanvasGraficos.ActualHeight - MarcaDagua.ActualHeight - 4);
                    break;
            }
            // Margins add to the anchor offset. Only left and top are replaced, and right and
            // bottom are kept. Example: Esquerda with MargemLateral 6 starts the image at 10 px.
            MarcaDagua.Margin = new Thickness(ConfigMarcaDagua.MargemLateral, ConfigMarcaDagua.MargemSuperior, MarcaDagua.Margin.Right, MarcaDagua.Margin.Bottom);
            // A Z-index of -1 draws the watermark behind canvas children that keep the default of
            // 0.
            Panel.SetZIndex(MarcaDagua, -1);


        }


    }
}
