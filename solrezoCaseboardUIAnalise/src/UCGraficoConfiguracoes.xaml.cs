/*
 * Builds the option lists of a WPF chart settings panel and connects it to the chart window that
 * hosts it. The constructor stores the GraficoMain window, then fills five font pickers with the
 * installed font families, five size pickers with one shared array, and the axis, legend and
 * watermark position pickers with translated labels whose Tag holds the matching enum value. The
 * palette button opens a modal dialog owned by that window. The Loaded handler clears the window's
 * AbrindoPropriedades flag.
 */
using _solrezo.Caseboard.Entities;
using System.Collections.Generic;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Languages;
using Syncfusion.Windows.Tools.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCGraficoConfiguracoes : UserControl
    {
        #region "Propriedades"

        public List<GraficoPaletaPersonalizada> Paleta { get; set; } = null;

        /// <summary>
        /// Set once by the constructor. It is the owner of the palette dialog and the target of the
        /// flag reset in UserControl_Loaded.
        /// </summary>
        private GraficoMain JanelaGrafico { get; set; } = null;

        /// <summary>
        /// The same array instance is the ItemsSource of all five size pickers, so each offers the
        /// same 28 sizes, from 6 to 150.
        /// </summary>
        public int[] TamanhosFonte = new int[] { 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 22, 24, 26, 28, 36, 48, 72, 100, 110, 120, 130, 140, 150 };

        #endregion

        #region "Construtor"

        public UCGraficoConfiguracoes(GraficoMain janelaGrafico)
        {
            // Must run first because it creates the cb… combo boxes that the filler calls below
            // write into.
            this.InitializeComponent();                
            this.JanelaGrafico = janelaGrafico;                
            this.PreencherFontes(cbNomeFonte);
            this.PreencherFontes(cbEixoXFonte);
            this.PreencherFontes(cbEixoYCategoriaFonte);
            this.PreencherFontes(cbEixoYEtiquetaFonte);
            this.PreencherFontes(cbMarcaDaguaFonte);
            this.PreencherPosicaoRotuloEixoX(cbEixoXPosicaoRotulo);
            this.PreencherPosicaoRotuloEixoY(cbEixoYPosicaoRotulo);
            this.PreencherPosicaoEtiqueta(cbLegendaPosicao);
            this.PreencherPosicaoHorizontalMarcaDagua(cbMarcaDaguaPosicaoHorizontal);
            this.PreencherPosicaoVerticalMarcaDagua(cbMarcaDaguaPosicaoVertical);
            cbTamanhoFonte.ItemsSource = TamanhosFonte;
            cbEixoXTamanhoFonte.ItemsSource = TamanhosFonte;
            cbEixoYCategoriaTamanhoFonte.ItemsSource = TamanhosFonte;
            cbEixoYEtiquetaTamanhoFonte.ItemsSource = TamanhosFonte;
            cbMarcaDaguaTamanhoFonte.ItemsSource = TamanhosFonte;
        }

        #endregion

        #region "Métodos"

        /// <summary>
        /// Adds one item for each font family that System.Drawing reports as installed. Each item
        /// is drawn in its own font at size 14, so the list previews the faces. Roboto is then
        /// appended as the preselected entry.
        /// </summary>
        private void PreencherFontes(ComboBox comboBox)
        {
            // Clearing first means a second call replaces the list instead of appending to it.
            comboBox.Items.Clear();
            foreach (var fonte in System.Drawing.FontFamily.Families)
            {
                comboBox.Items.Add(new ComboBoxItem()
                {
                    Content = fonte.Name,
                    FontFamily = new System.Windows.Media.FontFamily(fonte.Name),
                    FontSize = 14
                });
            }

            // Added after the loop and marked selected, so Roboto is the default whatever is
            // installed. If Roboto is also installed, it appears twice: once from the loop and
            // once here.
            comboBox.Items.Add(new ComboBoxItem()
            {
                Content = "Roboto",
                FontFamily = new System.Windows.Media.FontFamily("Roboto"),
                FontSize = 14,
                IsSelected = true
            });
        }

        /// <summary>
        /// Four X-axis label positions. Each item shows the Lang.Label text for the enum name and
        /// keeps the enum value in Tag, so callers read Tag rather than the display text.
        /// AbaixoExterno, the first item, is the default.
        /// </summary>
        private void PreencherPosicaoRotuloEixoX(ComboBox comboBox)
        {
            comboBox.Items.Clear();
            comboBox.Items.Add(new ComboBoxItem()
            {
                Content = Lang.Label(GraficoPosicaoVertical.AbaixoExterno.ToString()),
                Tag = GraficoPosicaoVertical.AbaixoExterno,
                IsSelected = true,
            });
            comboBox.Items.Add(new ComboBoxItem()
            {
                Content = Lang.Label(GraficoPosicaoVertical.AcimaExterno.ToString()),
                Tag = GraficoPosicaoVertical.AcimaExterno,
            });
            comboBox.Items.Add(new ComboBoxItem()
            {
                Content = Lang.Label(GraficoPosicaoVertical.AbaixoInterno.ToString()),
                Tag = GraficoPosicaoVertical.AbaixoInterno,
            });
            comboBox.Items.Add(new ComboBoxItem()
            {
                Content = Lang.Label(GraficoPosicaoVertical.Oculto.ToString()),
                Tag = GraficoPosicaoVertical.Oculto,
            });
        }

        /// <summary>
        /// Only two Y-axis label sides are offered, and Esquerda is preselected.
        /// </summary>
        private void PreencherPosicaoRotuloEixoY(ComboBox comboBox)
        {
            comboBox.Items.Clear();
            comboBox.Items.Add(new ComboBoxItem()
            {
                Content = Lang.Label(GraficoPosicaoHorizontal.Esquerda.ToString()),
                Tag = GraficoPosicaoHorizontal.Esquerda,
                IsSelected = true,
            });
            comboBox.Items.Add(new ComboBoxItem()
            {
                Content = Lang.Label(GraficoPosicaoHorizontal.Direita.ToString()),
                Tag = GraficoPosicaoHorizontal.Direita,
            });
        }

        /// <summary>
        /// Five legend positions, listed in this order rather than the enum's declared order, with
        /// Esquerda preselected. A reader of SelectedIndex would get this list's order, not the
        /// enum values.
        /// </summary>
        private void PreencherPosicaoEtiqueta(ComboBox comboBox)
        {
            comboBox.Items.Clear();
            comboBox.Items.Add(new ComboBoxItem()
            {
                Content = Lang.Label(GraficoPosicaoLegenda.Esquerda.ToString()),
                Tag = GraficoPosicaoLegenda.Esquerda,
                IsSelected = true
            });
            comboBox.Items.Add(new ComboBoxItem()
            {
                Content = Lang.Label(GraficoPosicaoLegenda.EsquerdaInferior.ToString()),
                Tag = GraficoPosicaoLegenda.EsquerdaInferior
            });
            comboBox.Items.Add(new ComboBoxItem()
            {
                Content = Lang.Label(GraficoPosicaoLegenda.DireitaInferior.ToString()),
                Tag = GraficoPosicaoLegenda.DireitaInferior
            });
            comboBox.Items.Add(new ComboBoxItem()
            {
                Content = Lang.Label(GraficoPosicaoLegenda.DireitaSuperior.ToString()),
                Tag = GraficoPosicaoLegenda.DireitaSuperior
            });
            comboBox.Items.Add(new ComboBoxItem()
            {
                Content = Lang.Label(GraficoPosicaoLegenda.EsquerdaSuperior.ToString()),
                Tag = GraficoPosicaoLegenda.EsquerdaSuperior
            });
        }
        
        /// <summary>
        /// Left, centre and right in display order. The middle item, Centro, is the default.
        /// </summary>
        private void PreencherPosicaoHorizontalMarcaDagua(ComboBox comboBox)
        {
            comboBox.Items.Clear();
            comboBox.Items.Add(new ComboBoxItem()
            {
                Content = Lang.Label(GraficoPosicaoMarcaDaguaHorizontal.Esquerda.ToString()),
                Tag = GraficoPosicaoMarcaDaguaHorizontal.Esquerda
            });
            comboBox.Items.Add(new ComboBoxItem()
            {
                Content = Lang.Label(GraficoPosicaoMarcaDaguaHorizontal.Centro.ToString()),
                Tag = GraficoPosicaoMarcaDaguaHorizontal.Centro,
                IsSelected = true
            });
            comboBox.Items.Add(new ComboBoxItem()
            {
                Content = Lang.Label(GraficoPosicaoMarcaDaguaHorizontal.Direita.ToString()),
                Tag = GraficoPosicaoMarcaDaguaHorizontal.Direita
            });
        }

        /// <summary>
        /// Abaixo, Centro and Acima in display order, with Centro preselected, matching the
        /// horizontal watermark picker.
        /// </summary>
        private void PreencherPosicaoVerticalMarcaDagua(ComboBox comboBox)
        {
            comboBox.Items.Clear();
            comboBox.Items.Add(new ComboBoxItem()
            {
                Content = Lang.Label(GraficoPosicaoMarcaDaguaVertical.Abaixo.ToString()),
                Tag = GraficoPosicaoMarcaDaguaVertical.Abaixo
            });
            comboBox.Items.Add(new ComboBoxItem()
            {
                Content = Lang.Label(GraficoPosicaoMarcaDaguaVertical.Centro.ToString()),
                Tag = GraficoPosicaoMarcaDaguaVertical.Centro,
                IsSelected = true
            });
            comboBox.Items.Add(new ComboBoxItem()
            {
                Content = Lang.Label(GraficoPosicaoMarcaDaguaVertical.Acima.ToString()),
                Tag = GraficoPosicaoMarcaDaguaVertical.Acima
            });
        }

        #endregion

        #region "Botões"

        /// <summary>
        /// Opens the palette configuration window as a modal dialog owned by the chart window.
        /// ShowDialog blocks until it closes. The catch only rethrows, so any exception reaches the
        /// caller unchanged.
        /// </summary>
        private void btnConfigurarPaletas_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var janela = new Grafico_ConfigurarPaletas();
                janela.Owner = JanelaGrafico;
                janela.ShowDialog();
            }
            catch
            {
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Resets AbrindoPropriedades on the chart window once this panel has been loaded. WPF can
        /// raise Loaded again when the control is re-added to the visual tree, and each time the
        /// flag is set to false again.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.JanelaGrafico.AbrindoPropriedades = false;
            }
            catch
            {
                throw;
            }
        }
    }
}
