/*
 * Shows one fingerprint from a DigitalComparacao as a selectable tile with its similarity score.
 * The selection lives in Selecionado: the constructor sets it, Loaded copies it into the check
 * box, and the check box handler writes it back.
 */
using System;
using _solrezo.Caseboard.Entities;
using System.Windows;
using System.Windows.Controls;
using _solrezo.UTILS;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCDigital_Selecionar.xaml
    /// </summary>
    public partial class UCDigital_Selecionar : UserControl
    {
        public DigitalComparacao Digital { get; set; }
        public bool Selecionado { get; set; }

        public UCDigital_Selecionar(DigitalComparacao digital, bool selecionado = false)
        {
            InitializeComponent();
            Digital = digital;
            Selecionado = selecionado;
        }

        /// <summary>The check box is the selection the window reads through Selecionado.</summary>
        private void ckSelecionado_Checked(object sender, RoutedEventArgs e)
        {
            // An indeterminate (null) IsChecked counts as not selected.
            Selecionado = ckSelecionado.IsChecked == true;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception while filling the tile is swallowed, which can leave the tile partly
            // filled.
            try
            {   
                if(ckSelecionado != null)
                    ckSelecionado.IsChecked = Selecionado;

                imgDigital.Source = ImagemHelper.ByteArrayToBitmapImage(Digital.Digital.Imagem,100,100);

                // A score of zero or less shows no label. Otherwise the score is rounded to two
                // decimals and formatted with the current culture, so 45.678 shows as 45.68.
                if (Digital.Similaridade > 0)
                {
                    var tbPercentual = new TextBlock();
                    tbPercentual.Text = Math.Round(Digital.Similaridade, 2).ToString();
                    tbPercentual.HorizontalAlignment = HorizontalAlignment.Center;
                    tbPercentual.TextAlignment = TextAlignment.Center;
                    stkPercentual.Children.Add(tbPercentual);
                }
            }
            catch
            {
            }
        }
    }
}
