/*
 * A card control that exposes four dependency properties for XAML to bind: a background brush, a
 * title, a value string and the value's font size. UCAtendimentosSimba fills Valor with counts
 * already converted to text, so the card does no formatting of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    ///<summary>
    /// Interação lógica para ucCardAnaliseSimba
    ///</summary>
    public partial class UCCardAnaliseSimba : UserControl
    {
        public SolidColorBrush CorFundo
        {
            get { return (SolidColorBrush)GetValue(CorFundoProperty); }
            set { SetValue(CorFundoProperty, value); }
        }

        public string Titulo
        {
            get { return (string)GetValue(TituloProperty); }
            set { SetValue(TituloProperty, value); }
        }

        public string Valor
        {
            get { return (string)GetValue(ValorProperty); }
            set { SetValue(ValorProperty, value); }
        }

        public int TamanhoFonteValor 
        {
            get { return (int)GetValue(TamanhoFonteValorProperty); }
            set { SetValue(TamanhoFonteValorProperty, value); }
        }

        public UCCardAnaliseSimba()
        {
            InitializeComponent();
        }


        /// <summary>
        /// These are registered without PropertyMetadata, so the defaults are those of their types:
        /// null for the brush and strings until a binding or setter supplies a value.
        /// </summary>
        private static readonly DependencyProperty CorFundoProperty = DependencyProperty.Register("CorFundo", typeof(SolidColorBrush), typeof(UCCardAnaliseSimba));        
        private static readonly DependencyProperty TituloProperty = DependencyProperty.Register("Titulo", typeof(string), typeof(UCCardAnaliseSimba));        
        private static readonly DependencyProperty ValorProperty = DependencyProperty.Register("Valor", typeof(string), typeof(UCCardAnaliseSimba));     
        /// <summary>
        /// Because the type is int, the default is 0. The cast in the getter therefore never meets
        /// null.
        /// </summary>
        private static readonly DependencyProperty TamanhoFonteValorProperty = DependencyProperty.Register("TamanhoFonteValor", typeof(int), typeof(UCCardAnaliseSimba));     
    }
}
