/*
 * Dialog that lets the user choose which side wins a check-in, the Caseboard bank or the temporary
 * bank, and how the two are combined, returning the choice in Opcao after it closes.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class BancoTemporarioOpcoes : ChromelessWindow
    {
        public OpcoesCheckin Opcao { get; set; }

        public BancoTemporarioOpcoes(OpcoesCheckin opcao)
        {
            InitializeComponent();
            // Cancel leaves Opcao as it was passed in.
            Opcao = opcao;
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is bool?, so == true treats an unset button as unchecked; when neither
            // Mesclar nor Atualizar is checked the choice falls to Substituir, e.g. temporary bank
            // priority with no option checked gives bancoSubstituir.
            if (rbPriorizarBancoCaseboard.IsChecked == true)
            {
                if (rbBancoCaseboardMesclar.IsChecked == true) Opcao = OpcoesCheckin.checkinMesclar;
                else if (rbBancoCaseboardAtualizar.IsChecked == true) Opcao = OpcoesCheckin.checkinAtualizar;
                else Opcao = OpcoesCheckin.checkinSubstituir;
            }
            else
            {
                if (rbBancoTemporarioMesclar.IsChecked == true) Opcao = OpcoesCheckin.bancoMesclar;
                else if (rbBancoTemporarioAtualizar.IsChecked == true) Opcao = OpcoesCheckin.bancoAtualizar;
                else Opcao = OpcoesCheckin.bancoSubstituir;
            }

            Close();
        }
    }
}
