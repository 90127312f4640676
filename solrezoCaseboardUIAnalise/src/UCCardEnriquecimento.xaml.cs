/*
 * A card control shows a titled value with an icon. Its title, value, kind, background brush and
 * font size are dependency properties that XAML can bind to. Callers set Tipo and then call
 * SetValor, which stores the value and picks the icon by kind. The total uses a fixed resource,
 * the most used service uses a resource keyed by the value, and the most queried item uses an icon
 * looked up through helpers. Setting Valor directly changes only the text, not the icon.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCCardEnriquecimento : UserControl
    {
        public UCCardEnriquecimento()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered under the name Titulo with no metadata, so the title reads as null until
        /// something sets it.
        /// </summary>
        private static readonly DependencyProperty TituloBinding = DependencyProperty.Register("Titulo",
                                                                                             typeof(string),
                                                                                             typeof(UCCardEnriquecimento));

        public string Titulo
        {
            get { return (string)GetValue(TituloBinding); }
            set { SetValue(TituloBinding, value); }
        }

        private static readonly DependencyProperty ValorBinding = DependencyProperty.Register("Valor",
                                                                                             typeof(string),
                                                                                             typeof(UCCardEnriquecimento));

        public string Valor
        {
            get { return (string)GetValue(ValorBinding); }
            set { SetValue(ValorBinding, value); }
        }

        /// <summary>
        /// No default is registered, so Tipo starts at the enum's default value; set it before
        /// calling SetValor so the intended icon branch is taken.
        /// </summary>
        private static readonly DependencyProperty TipoBinding = DependencyProperty.Register("Tipo",
                                                                                             typeof(TipoValorEnriquecimento),
                                                                                             typeof(UCCardEnriquecimento));

        public TipoValorEnriquecimento Tipo
        {
            get { return (TipoValorEnriquecimento)GetValue(TipoBinding); }
            set { SetValue(TipoBinding, value); }
        }

        private static readonly DependencyProperty CorBinding = DependencyProperty.Register("CorDeFundo",
                                                                                             typeof(SolidColorBrush),
                                                                                             typeof(UCCardEnriquecimento));

        public SolidColorBrush CorDeFundo
        {
            get { return (SolidColorBrush)GetValue(CorBinding); }
            set { SetValue(CorBinding, value); }
        }

        /// <summary>
        /// Left unset, the font size reads as 0, the default for int.
        /// </summary>
        private static readonly DependencyProperty TamanhoBinding = DependencyProperty.Register("TamanhoDaFonte",
                                                                                             typeof(int),
                                                                                             typeof(UCCardEnriquecimento));

        public int TamanhoDaFonte
        {
            get { return (int)GetValue(TamanhoBinding); }
            set { SetValue(TamanhoBinding, value); }
        }

        public void SetValor(String valor)
        {
            Valor = valor;

            // A kind matched by no case leaves the previous icon in place while the displayed
            // value still changes.
            switch (Tipo)
            {
                case TipoValorEnriquecimento.TotalConsultas:
                    imgIcone.Source = System.Windows.Application.Current.Resources[$"EnriquecimentoDeDados_Cor"] as ImageSource;
                    break;
                case TipoValorEnriquecimento.ServicoMaisUsado:
                    // The resource key is built from the value, so a value of X looks up Ico_X; a
                    // missing key or a resource that is not an image leaves Source null.
                    imgIcone.Source = System.Windows.Application.Current.Resources[$"Ico_{valor}"] as ImageSource;
                    break;
                case TipoValorEnriquecimento.ItemMaisConsultado:
                    // The value is first mapped by the helper to an icon name, which is then
                    // resolved to an image.
                    imgIcone.Source = IconeHelper.GetIcone(EnriquecimentoHelper.GetStringIconeItemPesquisa(valor));
                    break;
            }
        }
    }
}
