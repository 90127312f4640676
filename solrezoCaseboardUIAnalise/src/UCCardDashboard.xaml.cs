/*
 * Shows one summary figure on a dashboard card, computed from a list of log records. Five
 * dependency properties hold the card's title, value text, kind, background brush and font size,
 * so XAML can bind to them. A caller sets Tipo first and then calls SetValor with the records.
 * SetValor reads Tipo to pick a statistic, writes the result into Valor, and swaps the icon image
 * and, for some kinds, the background brush.
 */
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCCardDashboard : UserControl
    {
        public static readonly DependencyProperty TituloBinding =
            DependencyProperty.Register(nameof(Titulo),
        typeof(string), typeof(UCCardDashboard));

        public string Titulo
        {
            get => (string)GetValue(TituloBinding);
            set => SetValue(TituloBinding, value);
        }

        public static readonly DependencyProperty ValorBinding =
            DependencyProperty.Register(nameof(Valor),
        typeof(string), typeof(UCCardDashboard));

        public string Valor
        {
            get => (string)GetValue(ValorBinding);
            set => SetValue(ValorBinding, value);
        }

        /// <summary>
        /// Registered without metadata, so until it is set it holds the enum's default value;
        /// SetValor picks its case from whatever value Tipo has at the time of the call.
        /// </summary>
        public static readonly DependencyProperty TipoBinding =
            DependencyProperty.Register(nameof(Tipo),
        typeof(TipoValor), typeof(UCCardDashboard));

        public TipoValor Tipo
        {
            get => (TipoValor)GetValue(TipoBinding);
            set => SetValue(TipoBinding, value);
        }

        public static readonly DependencyProperty CorBinding =
            DependencyProperty.Register(nameof(CorDeFundo),
        typeof(System.Windows.Media.SolidColorBrush), typeof(UCCardDashboard));

        public System.Windows.Media.SolidColorBrush CorDeFundo
        {
            get => (System.Windows.Media.SolidColorBrush)GetValue(CorBinding);
            set => SetValue(CorBinding, value);
        }

        public static readonly DependencyProperty TamanhoBinding =
            DependencyProperty.Register(nameof(TamanhoDaFonte),
        typeof(int), typeof(UCCardDashboard));

        public int TamanhoDaFonte
        {
            get => (int)GetValue(TamanhoBinding);
            set => SetValue(TamanhoBinding, value);
        }

        public UCCardDashboard()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Tipo values not listed in the switch leave Valor, the icon and the brush unchanged. An
        /// empty list gives "0" for AcessoBase, and FirstOrDefault's default for the three
        /// most-frequent cases.
        /// </summary>
        internal void SetValor(List<_solrezo.Caseboard.Entities.Log> registros)
        {
            switch (this.Tipo)
            {
                case TipoValor.AcessoBase:
                    // Counts records whose Acao equals the localized "Login" label, so the count
                    // depends on the stored action text matching the current language's label.
                    this.Valor = registros.Count(x => x.Acao == Lang.Label("Login")).ToString();
                    this.imgIcone.Source = Application.Current.Resources["Login_Line"] as System.Windows.Media.ImageSource;
                    break;
                case TipoValor.UsuarioMaisAtivo:
                    // Groups come out in order of first appearance in registros, and
                    // OrderByDescending is stable, so a tie goes to the key seen first: logins A,
                    // B, B, A give A.
                    this.Valor = registros.GroupBy(x => x.UsuarioLogin)
                                    .OrderByDescending(x => x.Count())
                                    .Select(x => x.Key).FirstOrDefault();
                    this.imgIcone.Source = Application.Current.Resources["Usuarios_Azul"] as System.Windows.Media.ImageSource;
                    break;
                case TipoValor.AcaoMaisRealizada:
                    this.Valor = registros.GroupBy(x => x.Acao)
                                    .OrderByDescending(x => x.Count())
                                    .Select(x => x.Key).FirstOrDefault();
                    // The brush and the icon are both derived from the winning action text just
                    // stored in Valor.
                    this.CorDeFundo = LogHelper.GetCorAcao(this.Valor);
                    this.imgIcone.Source = LogHelper.GetIconeAcao(this.Valor);
                    break;
                case TipoValor.FerramentaMaisUsada:
                    Ferramenta ferramenta = registros.GroupBy(x => x.Ferramenta)
                                    .OrderByDescending(x => x.Count())
                                    .Select(x => x.Key).FirstOrDefault();
                    // One tool key drives the label text and two resource keys, one for the light
                    // colour brush and one for the icon. A key missing from the application
                    // resources yields null through the as cast.
                    this.Valor = EnumsTransform.RetornaStringFerramenta(ferramenta);
                    this.CorDeFundo = Application.Current.Resources[EnumsTransform.RetornaStringCorClaraFerramenta(ferramenta)] as System.Windows.Media.SolidColorBrush;
                    this.imgIcone.Source = Application.Current.Resources[EnumsTransform.RetornaStringIconeFerramenta(ferramenta)] as System.Windows.Media.ImageSource;
                    break;
            }
        }
    }
}
