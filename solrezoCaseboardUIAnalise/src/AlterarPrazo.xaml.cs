/*
 * Dialog that asks for a new deadline as a whole number plus a period unit, showing the current
 * deadline as the given text. The constructor fills the unit combo box after InitializeComponent
 * has created it. Confirm validates both inputs and converts them into Prazo and Periodo, then
 * sets Continuar to true, which the caller reads after the window closes.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para AlterarPrazo.xaml
    /// </summary>
    public partial class AlterarPrazo
    {
        public bool Continuar;
        public int Prazo { get; set; }
        public TipoPeriodo Periodo { get; set; }
        public AlterarPrazo(string prazo)
        {
            InitializeComponent();
            CarregarTiposDePeriodo();
            tbPrazoAtual.Text = prazo;
        }
        /// <summary>
        /// Each item shows a localized label and carries its TipoPeriodo in Tag, which confirm
        /// casts back, so any added item needs a TipoPeriodo Tag.
        /// </summary>
        private void CarregarTiposDePeriodo()
        {
            var tpcbi = new List<ComboBoxItem>();
            tpcbi.Add(new ComboBoxItem { Content = Languages.Lang.Label("Horas"), Tag = TipoPeriodo.Horas });
            tpcbi.Add(new ComboBoxItem { Content = Languages.Lang.Label("Dias"), Tag = TipoPeriodo.Dias });
            tpcbi.Add(new ComboBoxItem { Content = Languages.Lang.Label("Semanas"), Tag = TipoPeriodo.Semanas });
            tpcbi.Add(new ComboBoxItem { Content = Languages.Lang.Label("Meses"), Tag = TipoPeriodo.Meses });
            cbPeriodo.ItemsSource = tpcbi;
        }

        private void btnConfirmar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtPrazo.Text))
                {
                    CbMessageBox.Show(Languages.Lang.Message("Digite_o_campo_de_prazo_para_continuar"), Languages.Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                if (cbPeriodo.SelectedItem == null)
                {
                    CbMessageBox.Show(Languages.Lang.Message("Selecione_o_periodo_do_prazo_para_continuar"), Languages.Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                // Non-numeric text throws FormatException and a value outside the int range throws
                // OverflowException; the catch below shows either one and the window stays open. A
                // signed value such as "-3" converts to -3, and "12" with Dias yields Prazo 12 and
                // Periodo Dias.
                Prazo = Convert.ToInt32(txtPrazo.Text);
                Periodo = (TipoPeriodo)((ComboBoxItem)cbPeriodo.SelectedItem).Tag;
                Continuar = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
