/*
 * A password dialog whose Open button is bound to a static routed command. The command is enabled
 * only when the first box is non-empty and, unless the constructor flag is true, the confirmation
 * box matches it. Running the command stores the password in the public field and closes the
 * window. Escape closes the window without storing anything, so callers reading the field
 * afterward get an empty string.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for Password.xaml
    /// </summary>
    public partial class Password : ChromelessWindow
    {
        /// <summary>
        /// When true, the confirmation box and its label are hidden, and the first box is compared
        /// with itself.
        /// </summary>
        private bool abrindoBT = false;
        public string password = "";
        public Password()
        {
            InitializeComponent();

            this.CommandBindings.Add(new CommandBinding(botaoAbrir, Abrir_Executed, Abrir_CanExecute));
            btnAbrir.Command = botaoAbrir;
        }

        public Password(bool abrindoBancoTemp)
        {
            InitializeComponent();

            this.CommandBindings.Add(new CommandBinding(botaoAbrir, Abrir_Executed, Abrir_CanExecute));
            btnAbrir.Command = botaoAbrir;
            abrindoBT = abrindoBancoTemp;
            if (abrindoBT)
            {
                LabelConfirm.Visibility = System.Windows.Visibility.Collapsed;
                psw2.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void Abrir_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            string senha = psw1.Password;
            // With the flag set, confirmarSenha equals senha, so only the non-empty check can
            // fail.
            string confirmarSenha = (abrindoBT) ? senha : psw2.Password;
            // Repeats the CanExecute rules, so an empty or mismatched value is never stored even
            // if the command runs anyway.
            if (string.IsNullOrEmpty(senha) || string.IsNullOrEmpty(confirmarSenha))
                return;
            if (senha != confirmarSenha)
                return;
            password = confirmarSenha;
            Close();
        }
        private void Abrir_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            string senha = psw1.Password;
            string confirmarSenha = (abrindoBT) ? senha : psw2.Password;
            if (string.IsNullOrEmpty(senha) || string.IsNullOrEmpty(confirmarSenha))
            {
                e.CanExecute = false;
                return;
            }
            if (senha != confirmarSenha)
            {
                e.CanExecute = false;
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// Static and shared by all instances; each constructor binds it to that window's own
        /// handlers through CommandBindings.
        /// </summary>
        public static RoutedCommand botaoAbrir = new RoutedCommand();

        private void PropriedadeEntidade_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Closes without assigning password, leaving its initial empty string for the caller.
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }
    }
}
