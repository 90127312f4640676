/*
 * Modal dialog that collects a base folder, an optional extraction report file, an evidence number
 * and a device type, then hands the chosen values back to the caller through public properties.
 * The constructor receives the evidence codes already in use. The Loaded handler fills the device
 * combo box from the DispositivosMoveis enum. Confirm validates the inputs in a fixed order,
 * copies them into the properties and sets DialogResult to true, so the caller should read them
 * only after ShowDialog returns true. Every handler catches its own exceptions and shows them in a
 * message box.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ExploradorCelular_SelecaoDispositivo : ChromelessWindow
    {
        /// <summary>
        /// Evidence codes already present in the analysis environment; btnConfirmar_Click rejects a
        /// new number that equals any of them.
        /// </summary>
        private IEnumerable<String> _codigos;
        public ExploradorCelular_SelecaoDispositivo(IEnumerable<String> codigosDispositivos)
        {
            InitializeComponent();
            _codigos = codigosDispositivos;
        }

        /// <summary>
        /// This and the next two properties are assigned only on a successful confirm, so they stay
        /// null when the dialog is cancelled.
        /// </summary>
        public String CaminhoBase { get; set; }
        public String CaminhoRelatorio { get; set; }
        public String Dispositivo { get; set; }
        /// <summary>
        /// Updated by the checkbox's Checked handler, not by the confirm step.
        /// </summary>
        public Boolean UsarRelatorio { get; set; }

        private void btnSelecionaPath_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (FolderBrowserDialog fbd = new FolderBrowserDialog())
                {
                    // ShowDialog returns a Windows Forms DialogResult, and its name is compared
                    // with "OK", so cancelling leaves the text box unchanged.
                    if (fbd.ShowDialog().ToString() == "OK")
                    {
                        txbBasePath.Text = fbd.SelectedPath;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The checks run in order and stop at the first failure, leaving the dialog open
                // so the user can correct it.
                if (String.IsNullOrEmpty(txbBasePath.Text))
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_dispositivo_selecionado"), Lang.Message("Falha_na_selecao_do_dispositivo"));
                    return;
                }
                if (String.IsNullOrEmpty(tbNumeroEvidencia.Text))
                {
                    CbMessageBox.Show(Lang.Message("Necessario_informar_o_numero_da_Evidencia"));
                    return;
                }
                if (cbDispositivo.SelectedIndex < 0)
                {
                    CbMessageBox.Show(Lang.Message("E_necessario_selecionar_um_tipo_de_dispositivo"));
                    return;
                }

                // This is an exact, case-sensitive string match, so "EV1" and "ev1" are not
                // treated as duplicates.
                if (_codigos.Any(x => x == tbNumeroEvidencia.Text))
                {
                    CbMessageBox.Show(Lang.Message("O_numero_de_evidencia_ja_existe_no_ambiente_de_analise"),Lang.Label("Explorador_de_Celulares"),MessageBoxBotao.OK,MessageBoxImagem.Aviso);
                    return;
                }

                CaminhoBase = txbBasePath.Text;
                // The report path is copied without any check and may be empty.
                CaminhoRelatorio = txbRelatorioPath.Text;
                // The SelectedIndex check above ensures an item exists, and it is stored as the
                // enum member's name.
                Dispositivo = cbDispositivo.SelectedItem.ToString();
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                List<String> valores = new List<String>();
                // Each member name of DispositivosMoveis becomes one combo entry, and that same
                // text is what Dispositivo later receives.
                foreach (DispositivosMoveis valor in Enum.GetValues(typeof(DispositivosMoveis)))
                {
                    valores.Add(valor.ToString());
                }

                cbDispositivo.ItemsSource = valores;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSelecionaPathRelatorio_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog caixa = new Microsoft.Win32.OpenFileDialog { Filter = Lang.Label("Relatorio_de_Extracao"), Title = Lang.Label("Abrir_Relatorio") };
                // ShowDialog returns bool?, so "!= true" treats both false and null as a cancel.
                if (caixa.ShowDialog() != true)
                    return;
                var caminho = caixa.FileName;
                txbRelatorioPath.Text = caminho;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro); ;
            }
        }

        private void ckAdquirirDadosDeRelatorio_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // IsChecked is bool?; reading Value throws when it is null, and the catch below
                // reports that.
                UsarRelatorio = ckAdquirirDadosDeRelatorio.IsChecked!.Value;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
