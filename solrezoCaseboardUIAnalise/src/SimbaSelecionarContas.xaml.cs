/*
 * Shows one pre-checked checkbox per account row of a DataTable and reports which account IDs the
 * user kept. Each constructor stores the table and fills stkContas, either with every row or only
 * with rows whose CONTA_ID is in a given list. Each checkbox carries its account ID as a boxed
 * long in Tag. Apply gathers the checked tags into idsSelecionados and sets Continuar to true
 * before closing, while Cancel sets it to false, so both fields hold the outcome once the window
 * has closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;
using Syncfusion.Windows.Shared;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.DAL;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para SimbaSelecionarContas.xam
    /// </summary>
    public partial class SimbaSelecionarContas : ChromelessWindow
    {
        /// <summary>
        /// Each row must have CONTA_ID, NUMERO_CONTA, MOVIMENTACAO_CONTA and TIPO_CONTA columns,
        /// since both CarregarContas overloads read them by name.
        /// </summary>
        public DataTable dtContas;
        /// <summary>
        /// Written only by Apply, which clears it first so repeated clicks do not pile up duplicate
        /// IDs.
        /// </summary>
        public List<long> idsSelecionados { get; set; } = new List<long>();
        /// <summary>
        /// Starts false and becomes true only when Apply finds at least one checked account;
        /// closing the window any other way leaves it false.
        /// </summary>
        public bool Continuar;

        public SimbaSelecionarContas(DataTable dtConta)
        {
            InitializeComponent();
            dtContas = dtConta;
            CarregarContas();
        }

        /// <summary>
        /// Lists only the accounts whose ID appears in idContasFilhas; an empty list yields an
        /// empty panel.
        /// </summary>
        public SimbaSelecionarContas(DataTable dtConta, List<long> idContasFilhas)
        {
            InitializeComponent();
            dtContas = dtConta;
            CarregarContas(idContasFilhas);
        }

        /// <summary>
        /// Filtered build: CONTA_ID goes through ToString and Convert.ToInt64, so it must hold a
        /// numeric value. Contains scans the list once per row, and duplicate IDs in the list still
        /// give one checkbox per row.
        /// </summary>
        private void CarregarContas(List<long> idContasFilhas)
        {
            stkContas.Children.Clear();
            foreach (DataRow dr in dtContas.Rows)
            {
                if (idContasFilhas.Contains(Convert.ToInt64(dr["CONTA_ID"].ToString())))
                {
                    // Cria o CheckBox
                    CheckBox chk = new CheckBox
                    {
                        Style = grdMaster.FindResource("MDCheckBox") as System.Windows.Style,
                        Margin = new Thickness(10, 5, 0, 5)
                    };

                    // Adiciona conta como Tag
                    chk.Tag = Convert.ToInt64(dr["CONTA_ID"]);

                    // Adiciona descrição da Conta ao CheckBox
                    string NumeroConta = dr["NUMERO_CONTA"].ToString();
                    string MovimentacaoConta = dr["MOVIMENTACAO_CONTA"].ToString();
                    string Movimentacao = "";
                    // Only these two exact status strings get a translated suffix. For example,
                    // NUMERO_CONTA "123", TIPO_CONTA "CC" and "COM MOVIMENTAÇÃO NO PERÍODO" give
                    // "123 (CC) " plus the Com_Movimentacao label; any other status leaves "123
                    // (CC) " with a trailing space.
                    if (MovimentacaoConta == "COM MOVIMENTAÇÃO NO PERÍODO")
                    {
                        Movimentacao = Languages.Lang.Label("Com_Movimentacao");
                    }
                    else if (MovimentacaoConta == "SEM MOVIMENTAÇÃO NO PERÍODO")
                    {
                        Movimentacao = Languages.Lang.Label("Sem_Movimentacao");
                    }
                    chk.Content = NumeroConta + " (" + dr["TIPO_CONTA"].ToString() + ") " + Movimentacao;

                    // Marca checkbox
                    chk.IsChecked = true;

                    // Adiciona chk na StackPanel
                    stkContas.Children.Add(chk);
                }
            }
        }

        /// <summary>
        /// Same build as the filtered overload, but every row of dtContas gets a checkbox.
        /// </summary>
        private void CarregarContas()
        {
            stkContas.Children.Clear();
            foreach (DataRow dr in dtContas.Rows)
            {
                // Cria o CheckBox
                CheckBox chk = new CheckBox
                {
                    Style = grdMaster.FindResource("MDCheckBox") as System.Windows.Style,
                    Margin = new Thickness(10, 5, 0, 5)
                };

                // Adiciona conta como Tag
                chk.Tag = Convert.ToInt64(dr["CONTA_ID"]);

                // Adiciona descrição da Conta ao CheckBox
                string NumeroConta = dr["NUMERO_CONTA"].ToString();
                string MovimentacaoConta = dr["MOVIMENTACAO_CONTA"].ToString();
                string Movimentacao = "";
                if (MovimentacaoConta == "COM MOVIMENTAÇÃO NO PERÍODO")
                {
                    Movimentacao = Languages.Lang.Label("Com_Movimentacao");
                }
                else if (MovimentacaoConta == "SEM MOVIMENTAÇÃO NO PERÍODO")
                {
                    Movimentacao = Languages.Lang.Label("Sem_Movimentacao");
                }
                chk.Content = NumeroConta + " (" + dr["TIPO_CONTA"].ToString() + ") " + Movimentacao;

                // Marca checkbox
                chk.IsChecked = true;

                // Adiciona chk na StackPanel
                stkContas.Children.Add(chk);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            Continuar = false;
            this.Close();
        }

        private void btnAplicar_Click(object sender, RoutedEventArgs e)
        {
            // Armazena os IDs das contas selecionadas
            idsSelecionados.Clear();

            foreach (CheckBox chk in stkContas.Children.OfType<CheckBox>())
            {
                if (chk.IsChecked == true)
                {
                    // The unboxing cast works because Tag was set from Convert.ToInt64, which
                    // boxes a long.
                    idsSelecionados.Add((long)chk.Tag);
                }
            }

            // An empty selection shows a message and returns, so the window stays open and
            // Continuar keeps its prior value.
            if (idsSelecionados.Count == 0)
            {
                CbMessageBox.Show(Languages.Lang.Message("Selecione_ao_menos_uma_conta_para_continuar"), Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                return;
            }

            Continuar = true;
            this.Close();
        }

        /// <summary>
        /// Checking or unchecking the master box overwrites every account box. Individual changes
        /// do not update the master box.
        /// </summary>
        private void chkSelecionarTudo_Checked(object sender, RoutedEventArgs e)
        {
            foreach (CheckBox chk in stkContas.Children.OfType<CheckBox>())
            {
                chk.IsChecked = true;
            }
        }

        private void chkSelecionarTudo_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (CheckBox chk in stkContas.Children.OfType<CheckBox>())
            {
                chk.IsChecked = false;
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
