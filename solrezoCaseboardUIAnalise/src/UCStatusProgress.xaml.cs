/*
 * Shows a status text with a progress bar, for a run with a Total and an Infinito flag.
 * PrepararProgressBar resets the bar and shows the control. AtualizarProgresso adds a step and may
 * change the text. FinalizarProgresso clears the values and hides the control.
 */
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCStatusProgress.xaml
    /// </summary>
    public partial class UCStatusProgress 
    {
        public int Total
        {
            get { return (int)GetValue(TotalProperty); }
            set { SetValue(TotalProperty, value); }
        }
        private static readonly DependencyProperty TotalProperty = DependencyProperty.Register("Total", typeof(int), typeof(UCStatusProgress));

        public bool Infinito
        {
            get { return (bool)GetValue(InfinitoProperty); }
            set { SetValue(InfinitoProperty, value); }
        }
        private static readonly DependencyProperty InfinitoProperty = DependencyProperty.Register("Infinito", typeof(bool), typeof(UCStatusProgress));

        public string Texto
        {
            get { return (string)GetValue(TextoProperty); }
            set { SetValue(TextoProperty, value); }
        }
        private static readonly DependencyProperty TextoProperty = DependencyProperty.Register("Texto", typeof(string), typeof(UCStatusProgress));

        public UCStatusProgress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// An empty texto keeps whatever Texto was set before. Total and Infinito are only stored
        /// in dependency properties, and nothing in this code copies Total to progressBar.
        /// </summary>
        internal void PrepararProgressBar(int total, string texto = "", bool infinito = false)
        {
            Total = total;
            Infinito = infinito;

            progressBar.Progress = 0;

            if (!string.IsNullOrEmpty(texto))
                SetTexto(texto);

            Visibility = Visibility.Visible;
        }

        internal void FinalizarProgresso()
        {
            Total = 0;
            progressBar.Progress = 0;
            SetTexto(string.Empty);
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Progress is never checked against Total, so extra calls can push it past the total. With
        /// passo 3, two calls take it from 0 to 6.
        /// </summary>
        internal void AtualizarProgresso(string texto = "", int passo = 1)
        {
            progressBar.Progress += passo;

            if (!string.IsNullOrEmpty(texto))
                SetTexto(texto);
        }

        internal void SetTexto(string texto)
        {
            Texto = texto;
        }
    }

    
}
