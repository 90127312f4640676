using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI
{
    /// <summary>
    /// The program's message box: a modal window with the message, a glyph for the image, and the buttons the
    /// caller asks for (OK; Yes/No; Yes/No/Cancel). Closing it without a button answers OK, No or Cancel.
    /// </summary>
    public class CbMessageBox : Window
    {
        private MessageBoxResult _resultado;

        private CbMessageBox(string mensagem, string titulo, MessageBoxBotao botao, MessageBoxImagem imagem, Brush cor)
        {
            Title = titulo ?? Lang.Label("Caseboard");
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            if (cor != null)
                Background = cor;
            _resultado = botao == MessageBoxBotao.OK ? MessageBoxResult.OK
                : botao == MessageBoxBotao.Confirmacao ? MessageBoxResult.No : MessageBoxResult.Cancel;

            var botoes = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            if (botao == MessageBoxBotao.OK)
                botoes.Children.Add(Botao("OK", MessageBoxResult.OK));
            else
            {
                botoes.Children.Add(Botao(Lang.Label("Sim"), MessageBoxResult.Yes));
                botoes.Children.Add(Botao(Lang.Label("Nao"), MessageBoxResult.No));
                if (botao == MessageBoxBotao.ConfirmacaoCancelar)
                    botoes.Children.Add(Botao(Lang.Label("Cancelar"), MessageBoxResult.Cancel));
            }

            var glifo = new TextBlock { Text = Glifo(imagem), FontSize = 32, Margin = new Thickness(0, 0, 12, 0) };
            var texto = new TextBlock { Text = mensagem, TextWrapping = TextWrapping.Wrap, MaxWidth = 480, VerticalAlignment = VerticalAlignment.Center };
            var corpo = new DockPanel { Margin = new Thickness(12) };
            DockPanel.SetDock(botoes, Dock.Bottom);
            DockPanel.SetDock(glifo, Dock.Left);
            corpo.Children.Add(botoes);
            corpo.Children.Add(glifo);
            corpo.Children.Add(texto);
            Content = corpo;
        }

        private Button Botao(string texto, MessageBoxResult resultado)
        {
            var b = new Button { Content = texto, MinWidth = 75, Margin = new Thickness(6, 12, 0, 0) };
            b.IsDefault = resultado == MessageBoxResult.OK || resultado == MessageBoxResult.Yes;
            b.IsCancel = resultado == MessageBoxResult.Cancel || (resultado == MessageBoxResult.No && _resultado == MessageBoxResult.No);
            b.Click += (s, e) => { _resultado = resultado; Close(); };
            return b;
        }

        private static string Glifo(MessageBoxImagem imagem)
        {
            switch (imagem)
            {
                case MessageBoxImagem.Aviso: return "\u26A0";
                case MessageBoxImagem.Pergunta: return "?";
                case MessageBoxImagem.Erro: return "\u2716";
                case MessageBoxImagem.Sorry: return "\u2639";
                case MessageBoxImagem.Happy: return "\u263A";
                default: return "\u2139";
            }
        }

        public static MessageBoxResult Show(string mensagem, MessageBoxImagem imagem)
        {
            return Show(mensagem, null, MessageBoxBotao.OK, imagem);
        }

        public static MessageBoxResult Show(string mensagem, string titulo = null, MessageBoxBotao botao = MessageBoxBotao.OK,
            MessageBoxImagem imagem = MessageBoxImagem.Informacao, Brush cor = null)
        {
            var janela = new CbMessageBox(mensagem, titulo, botao, imagem, cor);
            var dona = Application.Current?.MainWindow;
            if (dona != null && dona != janela && dona.IsVisible)
                janela.Owner = dona;
            janela.ShowDialog();
            return janela._resultado;
        }
    }
}
