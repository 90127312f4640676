/*
 * Wraps a progress bar with a label, an optional percentage text and an optional cancel button.
 * Callers start with InicializarProgressBar, then advance with Next or AtualizarProgresso, which
 * both add Passo to the bar. FinalizarProgresso ends the run and hides the control. Refresh lets
 * pending redraws run while the calling code keeps the UI thread busy.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for ucprogressbar.xaml
    /// </summary>
    public partial class UCProgressBar
    {
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }
        private static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(UCProgressBar));

        public bool Infinita
        {
            get { return (bool)GetValue(InfinitaProperty); }
            set { SetValue(InfinitaProperty, value); }
        }
        private static readonly DependencyProperty InfinitaProperty = DependencyProperty.Register("Infinita", typeof(bool), typeof(UCProgressBar));

        public int Passo { get; set; } = 1;
        public int Total { get; set; } = 100;

        public UCProgressBar()
        {
            this.InitializeComponent();
            // The percentage is recomputed as Progress / Maximum on every change and formatted
            // with P0, so a ratio of 0.25 shows as 25 percent with no decimals.
            progressBar.ValueChanged += (s, e) => tbPercentual.Text = $"{progressBar.Progress / progressBar.Maximum:P0}";
        }

        public void Next()
        {
            progressBar.Progress += Passo;
        }

        public void SetLabel(string label)
        {
            Label = label;
        }

        public void Refresh()
        {
            // Invoking an empty action at Render priority returns only after queued work at that
            // priority or higher has run, such as pending layout and rendering.
            Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.Render);
        }

        /// <summary>
        /// Resets Progress before setting Maximum to the new total. Passo is left as it is, so each
        /// update adds Passo (default 1) out of maximo. exibirPercentual shows the progress as a
        /// percentage under the bar.
        /// </summary>
        internal void InicializarProgressBar(string texto, int maximo, bool infinita = false, bool exibirPercentual = false)
        {
            Label = texto;
            Infinita = infinita;
            tbPercentual.Visibility = exibirPercentual ? Visibility.Visible : Visibility.Collapsed;
            tbPercentual.Text = $"{0d:P0}";
           
            this.Total = maximo;
            this.progressBar.Progress = 0;
            this.progressBar.Maximum = this.Total;
            this.Visibility = Visibility.Visible;
        }

        internal void AtualizarProgresso(string texto)
        {
            this.Label = texto;
            this.progressBar.Progress += this.Passo;

        }

        internal void FinalizarProgresso()
        {
            Label = "";
            // Only Total and the label are cleared. progressBar.Progress and Maximum keep their
            // values until the next InicializarProgressBar resets them.
            Total = 0;
            this.Visibility = Visibility.Collapsed;
        }

        public void MostrarBotaoCancelar(RoutedEventHandler e)
        {
            this.btnCancelar.Visibility = Visibility.Visible;
            // Each call adds another Click handler. EsconderBotaoCancelar only hides the button,
            // so handlers from earlier calls stay attached.
            this.btnCancelar.Click += new RoutedEventHandler(e);
        }

        internal void EsconderBotaoCancelar()
        {
            this.btnCancelar.Visibility = Visibility.Collapsed;
        }
    }
}
