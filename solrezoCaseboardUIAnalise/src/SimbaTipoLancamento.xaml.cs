/*
 * Lets the user pick transaction types, split into credit and debit panels, with each entry a
 * checkbox tagged with a TagTipoLancamento. The constructor keeps the caller's list and loads a
 * fixed set of default codes. It then fetches the types through SimbaBO.GetTipoLancamento using
 * the configured Simba connection and checks those whose code is a default. The defaults must be
 * loaded before the checkboxes are built; otherwise none would start checked. Apply clears and
 * refills the caller's own list object, so the choice flows back through that reference, and
 * Continuar tells whether Apply finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.BLL;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para SimbaTipoLancamento.xam
    /// </summary>
    public partial class SimbaTipoLancamento : ChromelessWindow
    {
        public bool Continuar;

        /// <summary>
        /// Passes straight through to Window.Title, with no separate storage.
        /// </summary>
        public string TituloJanela
        {
            get
            {
                return this.Title;
            }
            set
            {
                this.Title = value;
            }
        }

        public string IconeJanela { get; set; }

        public string Topo { get; set; }

        public System.Windows.Media.Brush CorJanela { get; set; }

        /// <summary>
        /// This is the caller's list itself, not a copy. Its incoming contents do not decide which
        /// boxes start checked, since only codigosPadrao does that. Apply clears it before
        /// validating, so an empty selection leaves it empty even though the window stays open.
        /// </summary>
        private List<long> codigosTipoLancamentosSelecionados { get; set; }

        private List<long> codigosPadrao { get; set; } = new List<long>();

        public SimbaTipoLancamento(List<long> codigosTiposLancamento)
        {
            InitializeComponent();
            // Must be assigned before Apply runs, because Apply calls Clear on it without a null
            // check; a null list would surface only as the caught exception message.
            this.codigosTipoLancamentosSelecionados = codigosTiposLancamento;
            CarregarTiposPadrao();
            CarregarTiposLancamento();
        }

        /// <summary>
        /// Cleared first so that a second call does not duplicate entries. It holds twenty codes,
        /// ten in the 100s and ten in the 200s, and both the initial build and Restore defaults
        /// compare against them.
        /// </summary>
        private void CarregarTiposPadrao()
        {
            codigosPadrao.Clear();
            codigosPadrao.Add(Convert.ToInt64(101));
            codigosPadrao.Add(Convert.ToInt64(103));
            codigosPadrao.Add(Convert.ToInt64(104));
            codigosPadrao.Add(Convert.ToInt64(106));
            codigosPadrao.Add(Convert.ToInt64(107));
            codigosPadrao.Add(Convert.ToInt64(108));
            codigosPadrao.Add(Convert.ToInt64(113));
            codigosPadrao.Add(Convert.ToInt64(114));
            codigosPadrao.Add(Convert.ToInt64(117));
            codigosPadrao.Add(Convert.ToInt64(120));
            codigosPadrao.Add(Convert.ToInt64(201));
            codigosPadrao.Add(Convert.ToInt64(203));
            codigosPadrao.Add(Convert.ToInt64(205));
            codigosPadrao.Add(Convert.ToInt64(206));
            codigosPadrao.Add(Convert.ToInt64(207));
            codigosPadrao.Add(Convert.ToInt64(208));
            codigosPadrao.Add(Convert.ToInt64(209));
            codigosPadrao.Add(Convert.ToInt64(213));
            codigosPadrao.Add(Convert.ToInt64(214));
            codigosPadrao.Add(Convert.ToInt64(219));
        }

        private void CarregarTiposLancamento()
        {
            stkCreditos.Children.Clear();
            stkDebitos.Children.Clear();

            // A null result leaves both panels empty. The panels are cleared beforehand, so a
            // rebuild never stacks old boxes.
            var dtTiposLancamento = SimbaBO.GetTipoLancamento(App.ConfiguracaoCaseboard.ConexaoSimba);

            if (dtTiposLancamento != null)
            {
                foreach (System.Data.DataRow dr in dtTiposLancamento.Rows)
                {
                    // Cria o CheckBox
                    CheckBox chk = new CheckBox
                    {
                        Style = grdMaster.FindResource("MDCheckBox") as System.Windows.Style,
                        Margin = new Thickness(10, 5, 0, 5)
                    };

                    // Adiciona tipo de lançamento como Tag
                    long Codigo = Convert.ToInt32(dr["CODIGO"].ToString());
                    string Descricao = dr["DESCRICAO"].ToString();
                    TagTipoLancamento Obj = new TagTipoLancamento(Codigo, Descricao);
                    chk.Tag = Obj;
                    // Adiciona descrição do tipo de lançamento ao CheckBox
                    chk.Content = Codigo.ToString() + " - " + Descricao;

                    // Compares longs. For example, code 103 starts checked and 102 does not.
                    if (codigosPadrao.Contains(Codigo))
                    {
                        // Marca checkbox codigos de tipo lancamento padrão
                        chk.IsChecked = true;
                    }

                    // Only an exact "C" goes to the credit panel; every other value, including an
                    // empty one, lands under debits.
                    if (dr["NATUREZA"].ToString() == "C")
                    {
                        // Adiciona chk na StackPanel
                        stkCreditos.Children.Add(chk);
                    }
                    else
                    {
                        // Adiciona chk na StackPanel
                        stkDebitos.Children.Add(chk);
                    }
                }
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Each select-all handler overwrites every box in its own panel only. Individual changes
        /// do not feed back into the select-all box.
        /// </summary>
        private void chkSelecionarTodosCreditos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (CheckBox chk in stkCreditos.Children.OfType<CheckBox>())
                {
                    chk.IsChecked = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void chkSelecionarTodosCreditos_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (CheckBox chk in stkCreditos.Children.OfType<CheckBox>())
                {
                    chk.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void chkSelecionarTodosDebitos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (CheckBox chk in stkDebitos.Children.OfType<CheckBox>())
                {
                    chk.IsChecked = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void chkSelecionarTodosDebitos_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (CheckBox chk in stkDebitos.Children.OfType<CheckBox>())
                {
                    chk.IsChecked = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Credits are collected before debits, each in row order, so the resulting list follows
        /// that order.
        /// </summary>
        private void btnAplicar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Armazena os códigos dos tipos de lançamento selecionados
                codigosTipoLancamentosSelecionados.Clear();

                foreach (CheckBox chk in stkCreditos.Children.OfType<CheckBox>())
                {
                    // Every checkbox built here gets a TagTipoLancamento, so the as-cast yields an
                    // object for these panels.
                    TagTipoLancamento Obj = chk.Tag as TagTipoLancamento;
                    if (chk.IsChecked == true)
                    {
                        codigosTipoLancamentosSelecionados.Add(Obj.Codigo);
                    }
                }

                foreach (CheckBox chk in stkDebitos.Children.OfType<CheckBox>())
                {
                    TagTipoLancamento Obj = chk.Tag as TagTipoLancamento;
                    if (chk.IsChecked == true)
                    {
                        codigosTipoLancamentosSelecionados.Add(Obj.Codigo);
                    }
                }

                // With nothing checked, the method shows an error and returns, so the window stays
                // open and Continuar is untouched.
                if (codigosTipoLancamentosSelecionados.Count == 0)
                {
                    CbMessageBox.Show(Languages.Lang.Message("Selecione_os_tipos_de_transacao_para_continuar"), Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    return;
                }

                Continuar = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Continuar = false;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Unchecking a select-all box that was checked fires its Unchecked handler and clears that
        /// whole panel first. The loops then set each box explicitly, so the final state matches
        /// codigosPadrao exactly. Leaving the master boxes checked would also stop a later click on
        /// them from raising Checked again.
        /// </summary>
        private void btnRestaurarPadroes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                chkSelecionarTodosCreditos.IsChecked = false;
                chkSelecionarTodosDebitos.IsChecked = false;

                foreach (CheckBox chk in stkCreditos.Children.OfType<CheckBox>())
                {
                    TagTipoLancamento Obj = chk.Tag as TagTipoLancamento;
                    if (codigosPadrao.Contains(Obj.Codigo))
                    {
                        chk.IsChecked = true;
                    }
                    else
                    {
                        chk.IsChecked = false;
                    }
                }

                foreach (CheckBox chk in stkDebitos.Children.OfType<CheckBox>())
                {
                    TagTipoLancamento Obj = chk.Tag as TagTipoLancamento;
                    if (codigosPadrao.Contains(Obj.Codigo))
                    {
                        chk.IsChecked = true;
                    }
                    else
                    {
                        chk.IsChecked = false;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Tab 0 shows only the credit select-all and tab 1 only the debit one. Any other index
        /// hides both, so a select-all box never acts on a hidden panel's list.
        /// </summary>
        private void tbcPrincipal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (tbcPrincipal.SelectedIndex == 0)
                {
                    chkSelecionarTodosCreditos.Visibility = Visibility.Visible;
                    chkSelecionarTodosDebitos.Visibility = Visibility.Collapsed;
                }
                else if (tbcPrincipal.SelectedIndex == 1)
                {
                    chkSelecionarTodosCreditos.Visibility = Visibility.Collapsed;
                    chkSelecionarTodosDebitos.Visibility = Visibility.Visible;
                }
                else
                {
                    chkSelecionarTodosCreditos.Visibility = Visibility.Collapsed;
                    chkSelecionarTodosDebitos.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
    }

    public class TagTipoLancamento
    {
        public long Codigo { get; set; }
        public string Descricao { get; set; }

        public TagTipoLancamento(long codigo, string descricao)
        {
            this.Codigo = codigo;
            this.Descricao = descricao;
        }
    }
}
