/*
 * Dialog that edits ParametrosCheckin.OpcaoCheckin as two levels of radio buttons: a source
 * (rbChekin or rbBanco) and, under it, one of Mesclar, Atualizar or Substituir, giving six
 * combinations. The constructor shows the current value, and rbOpcao_Checked keeps only the chosen
 * source's panel enabled. Confirm writes the choice into the same ParametrosCheckin instance it
 * received and closes; Cancel closes without writing.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Syncfusion.Windows.Shared;
using System.Windows.Forms;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para ConfiguracoesCheckin.xaml
    /// </summary>
    public partial class ConfiguracoesCheckin : ChromelessWindow, IDisposable
    {
        public ParametrosCheckin ParametrosCheckin { get; set; }

        public ConfiguracoesCheckin(ParametrosCheckin _parametrosCheckin)
        {
            InitializeComponent();
            this.ParametrosCheckin = _parametrosCheckin;
            // The source button is checked before its sub-option. When rbOpcao_Checked runs for a
            // source change it resets the sub-options to Mesclar, which would otherwise overwrite
            // the sub-option set here. A value outside the six cases leaves the buttons as the
            // XAML declares them.
            switch (ParametrosCheckin.OpcaoCheckin)
            {
                case OpcoesCheckin.checkinMesclar:
                    rbChekin.IsChecked = true;
                    rbCheckinMesclar.IsChecked = true;
                    break;
                case OpcoesCheckin.checkinAtualizar:
                    rbChekin.IsChecked = true;
                    rbCheckinAtualizar.IsChecked = true;
                    break;
                case OpcoesCheckin.checkinSubstituir:
                    rbChekin.IsChecked = true;
                    rbCheckinSubstituir.IsChecked = true;
                    break;
                case OpcoesCheckin.bancoMesclar:
                    rbBanco.IsChecked = true;
                    rbBancoMesclar.IsChecked = true;
                    break;
                case OpcoesCheckin.bancoAtualizar:
                    rbBanco.IsChecked = true;
                    rbBancoAtualizar.IsChecked = true;
                    break;
                case OpcoesCheckin.bancoSubstituir:
                    rbBanco.IsChecked = true;
                    rbBancoSubstituir.IsChecked = true;
                    break;
                default:
                    break;
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {

            // Any state other than a checked rbChekin goes to the Banco branch. Within a branch, a
            // sub-option that is neither Mesclar nor Atualizar becomes Substituir, so every set of
            // radio states writes one of the six values.
            if (rbChekin.IsChecked == true)
            {
                if (rbCheckinMesclar.IsChecked == true)
                {
                    ParametrosCheckin.OpcaoCheckin = OpcoesCheckin.checkinMesclar;
                }
                else if (rbCheckinAtualizar.IsChecked == true)
                {
                    ParametrosCheckin.OpcaoCheckin = OpcoesCheckin.checkinAtualizar;
                }
                else
                {
                    ParametrosCheckin.OpcaoCheckin = OpcoesCheckin.checkinSubstituir;
                }
            }
            else
            {
                if (rbBancoMesclar.IsChecked == true)
                {
                    ParametrosCheckin.OpcaoCheckin = OpcoesCheckin.bancoMesclar;
                }
                else if (rbBancoAtualizar.IsChecked == true)
                {
                    ParametrosCheckin.OpcaoCheckin = OpcoesCheckin.bancoAtualizar;
                }
                else
                {
                    ParametrosCheckin.OpcaoCheckin = OpcoesCheckin.bancoSubstituir;
                }
            }
            this.Close();
        }
        private void rbOpcao_Checked(object sender, RoutedEventArgs e)
        {
            // stkBanco is still null while InitializeComponent is building the window, and a
            // Checked event can already fire from the XAML then; the handler does nothing in that
            // case.
            if (stkBanco == null)
                return;

            // Switching source enables only that source's panel, clears all six sub-options and
            // checks that source's Mesclar. For example, going from Banco with Substituir to
            // Checkin leaves checkinMesclar selected.
            if (rbChekin.IsChecked == true)
            {
                stkCheckin.IsEnabled = true;
                stkBanco.IsEnabled = false;
                rbCheckinMesclar.IsChecked = true;
                rbCheckinAtualizar.IsChecked = false;
                rbCheckinSubstituir.IsChecked = false;
                rbBancoMesclar.IsChecked = false;
                rbBancoAtualizar.IsChecked = false;
                rbBancoSubstituir.IsChecked = false;
            }
            else
            {
                stkCheckin.IsEnabled = false;
                stkBanco.IsEnabled = true;
                rbCheckinMesclar.IsChecked = false;
                rbCheckinAtualizar.IsChecked = false;
                rbCheckinSubstituir.IsChecked = false;
                rbBancoMesclar.IsChecked = true;
                rbBancoAtualizar.IsChecked = false;
                rbBancoSubstituir.IsChecked = false;
            }

        }

        /// <summary>
        /// Releases nothing; it only stops the garbage collector from running a finalizer for this
        /// window.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
