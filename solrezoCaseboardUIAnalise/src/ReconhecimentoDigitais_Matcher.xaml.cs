using System;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Two fingerprints side by side (the loaded one and a result) with the matcher's score for the pair.
    /// </summary>
    public partial class ReconhecimentoDigitais_Matcher : ChromelessWindow
    {
        public ReconhecimentoDigitais_Matcher(Digital digitalA, Digital digitalB)
        {
            InitializeComponent();
            Title = Lang.Label("Reconhecimento_de_Digitais");
            imgDigitalA.Source = ImagemHelper.ByteArrayToBitmapImage(digitalA.Imagem, 400, 400);
            imgDigitalB.Source = ImagemHelper.ByteArrayToBitmapImage(digitalB.Imagem, 400, 400);
            tbSimilaridade.Text = Math.Round(DigitalHelper.CompararDuasDigitais(digitalA, digitalB), 2).ToString();
        }
    }
}
