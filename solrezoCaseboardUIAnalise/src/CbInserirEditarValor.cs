using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI
{
    /// <summary>
    /// The program's value input box: a modal window with a label and a text box holding the initial value, OK and
    /// Cancel. A value already in the list of existing values is refused with a warning naming it (the window stays open), compared ignoring
    /// case when the caller asks so. Answers OK with the typed value, or Cancel with the initial value.
    /// </summary>
    public class CbInserirEditarValor : Window
    {
        private readonly TextBox _valor;
        private MessageBoxResult _resultado = MessageBoxResult.Cancel;

        private CbInserirEditarValor(string titulo, string rotulo, string valorInicial, List<string> existentes, bool ignorarMaiusculas)
        {
            Title = titulo;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _valor = new TextBox { Text = valorInicial ?? "", MinWidth = 300, Margin = new Thickness(0, 6, 0, 0) };
            var ok = new Button { Content = "OK", MinWidth = 75, IsDefault = true, Margin = new Thickness(6, 12, 0, 0) };
            var cancelar = new Button { Content = Lang.Label("Cancelar"), MinWidth = 75, IsCancel = true, Margin = new Thickness(6, 12, 0, 0) };
            ok.Click += (s, e) =>
            {
                var comparacao = ignorarMaiusculas ? System.StringComparer.OrdinalIgnoreCase : System.StringComparer.Ordinal;
                if (existentes != null && existentes.Contains(_valor.Text, comparacao))
                {
                    CbMessageBox.Show(rotulo + ": " + _valor.Text, titulo, MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    _valor.Focus();
                    return;
                }
                _resultado = MessageBoxResult.OK;
                Close();
            };
            var botoes = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            botoes.Children.Add(ok);
            botoes.Children.Add(cancelar);
            var corpo = new StackPanel { Margin = new Thickness(12) };
            corpo.Children.Add(new TextBlock { Text = rotulo });
            corpo.Children.Add(_valor);
            corpo.Children.Add(botoes);
            Content = corpo;
            Loaded += (s, e) => { _valor.Focus(); _valor.SelectAll(); };
        }

        public static (MessageBoxResult, string) Show(Window dona, string titulo, string rotulo, string valorInicial, List<string> existentes, bool ignorarMaiusculas = false)
        {
            var janela = new CbInserirEditarValor(titulo, rotulo, valorInicial, existentes, ignorarMaiusculas);
            if (dona != null && dona.IsVisible)
                janela.Owner = dona;
            janela.ShowDialog();
            return (janela._resultado, janela._resultado == MessageBoxResult.OK ? janela._valor.Text : valorInicial);
        }
    }

    /// <summary>The same input box for one parameter, with no list of existing values.</summary>
    public static class CbInserirParametro
    {
        public static (MessageBoxResult, string) Show(string valorInicial, string rotulo, string titulo)
        {
            return CbInserirEditarValor.Show(Application.Current?.MainWindow, titulo, rotulo, valorInicial, null);
        }
    }
}
