/*
 * Lets the user decide how the records processed by a check-in are grouped into sets: no set, one
 * set for everything, or separate sets for the new, updated and ignored groups. Each set is either
 * given a new name or picked from the existing ones. The constructor loads the existing sets once,
 * and the Loaded handler binds them to the single-set combo box. The Checked handlers only change
 * visibility and enabled state and clear inputs. Nothing is read back until SetParametrosConjuntos
 * turns the current state of the controls into Conjunto entries through AdicionarConjunto.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCConjuntosCheckin.xaml
    /// </summary>
    public partial class UCConjuntosCheckin : UserControl
    {
        /// <summary>
        /// Filled in the constructor and bound in the Loaded handler, where an empty list disables
        /// the option to pick an existing single set.
        /// </summary>
        public List<Conjunto> ConjuntosExistentes { get; set; } = new List<Conjunto>();

        public UCConjuntosCheckin()
        {
            InitializeComponent();

            // Reads the existing sets for the current model and logged-in user over the configured
            // connection, so the list is ready before Loaded runs.
            this.ConjuntosExistentes = ConjuntoBO.GetConjuntosSemObjetos(App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
        }

        void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no existing sets, the existing-set radio button and combo box are disabled,
                // which leaves a new name as the only way to fill the single set.
                if (ConjuntosExistentes.Any())
                    this.cbCjUnicoExistente.ItemsSource = ConjuntosExistentes;
                else
                {
                    this.rbCjUnicoExistente.IsEnabled = false;
                    this.cbCjUnicoExistente.IsEnabled = false;
                }
                // Puts the cursor in the new-name box so a name can be typed straight away.
                this.tbCjUnicoNome.Focus();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        void CriarConjunto_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checked can fire while InitializeComponent is still building the XAML, before
                // this field is assigned. Returning early avoids a NullReferenceException in that
                // case.
                if (tbLegendaConjunto == null)
                    return;

                // Only one branch applies. The no-set option hides both panels, the single-set
                // option shows only stkConjuntoUnico, and the separated option shows only
                // stkConjuntosSeparados. Hidden keeps each panel's layout space, so the window
                // does not resize.
                if (this.rbNaoCriarConjunto.IsChecked == true)
                {
                    this.tbLegendaConjunto.Text = Lang.Message("Nenhum_conjunto_sera_criado_com_os_dados_processados");
                    this.stkConjuntoUnico.Visibility = Visibility.Hidden;
                    this.stkConjuntosSeparados.Visibility = Visibility.Hidden;
                }
                else if (this.rbConjuntoUnico.IsChecked == true)
                {
                    this.tbLegendaConjunto.Text = Lang.Message("Cria_um_conjunto_unico_com_os_regristros_processados");
                    this.stkConjuntoUnico.Visibility = Visibility.Visible;
                    this.stkConjuntosSeparados.Visibility = Visibility.Hidden;
                }
                else if (this.rbConjuntosSeparados.IsChecked == true)
                {
                    this.tbLegendaConjunto.Text = Lang.Message("Cria_diferentes_conjuntos_de_acordo_com_os_grupos_de_dados_selecionados_abaixo");
                    this.stkConjuntoUnico.Visibility = Visibility.Hidden;
                    this.stkConjuntosSeparados.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Checkin"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        void ckSeparadosNovos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.stkSeparadosNovos == null)
                    return;

                // The group's panel is enabled only while its checkbox is ticked.
                if (this.ckSeparadosNovos.IsChecked == true)
                    this.stkSeparadosNovos.IsEnabled = true;
                else
                    this.stkSeparadosNovos.IsEnabled = false;

                // The selection and name are cleared on every toggle, so unticking and re-ticking
                // starts empty. SetParametrosConjuntos then skips a ticked group whose chosen
                // input is still empty.
                this.cbCjSeparadosNovosExistente.SelectedIndex = -1;
                this.tbCjSeparadosNovosNome.Text = string.Empty;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        void ckSeparadosAtualizados_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.stkSeparadosAtualizados == null)
                    return;

                // Same pattern as the new-records group, applied to the updated group's panel and
                // inputs.
                if (this.ckSeparadosAtualizados.IsChecked == true)
                    this.stkSeparadosAtualizados.IsEnabled = true;
                else
                    this.stkSeparadosAtualizados.IsEnabled = false;

                this.cbCjSeparadosAtualizadosExistente.SelectedIndex = -1;
                this.tbCjSeparadosAtualizadosNome.Text = string.Empty;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        void ckSeparadosIgnorados_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.stkSeparadosIgnorados == null)
                    return;

                // Same pattern again, for the ignored group.
                if (this.ckSeparadosIgnorados.IsChecked == true)
                    this.stkSeparadosIgnorados.IsEnabled = true;
                else
                    this.stkSeparadosIgnorados.IsEnabled = false;

                this.cbCjSeparadosIgnoradosExistente.SelectedIndex = -1;
                this.tbCjSeparadosIgnoradosNome.Text = string.Empty;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        void rbCjSeparadosNovos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Guards against events raised during InitializeComponent, before both controls
                // exist.
                if (tbCjSeparadosNovosNome == null || cbCjSeparadosNovosExistente == null)
                    return;

                // The new-name box and the existing-set combo are mutually exclusive. Choosing new
                // clears the combo selection, and the else branch clears the typed name, so
                // AdicionarConjunto never sees leftover input from the other option.
                if (rbCjSeparadosNovos.IsChecked == true)
                {
                    tbCjSeparadosNovosNome.IsEnabled = true;
                    cbCjSeparadosNovosExistente.IsEnabled = false;
                    cbCjSeparadosNovosExistente.SelectedIndex = -1;
                }
                else
                {
                    tbCjSeparadosNovosNome.IsEnabled = false;
                    this.tbCjSeparadosNovosNome.Text = "";
                    cbCjSeparadosNovosExistente.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        void rbCjSeparadosAtualizados_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tbCjSeparadosAtualizadosNome == null || cbCjSeparadosAtualizadosExistente == null)
                    return;

                // Same toggle as the new-records group, for the updated group's name box and
                // combo.
                if (rbCjSeparadosAtualizados.IsChecked == true)
                {
                    tbCjSeparadosAtualizadosNome.IsEnabled = true;
                    cbCjSeparadosAtualizadosExistente.IsEnabled = false;
                    cbCjSeparadosAtualizadosExistente.SelectedIndex = -1;
                }
                else
                {
                    tbCjSeparadosAtualizadosNome.IsEnabled = false;
                    this.tbCjSeparadosAtualizadosNome.Text = "";
                    cbCjSeparadosAtualizadosExistente.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        void rbCjSeparadosIgnorados_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tbCjSeparadosIgnoradosNome == null || cbCjSeparadosIgnoradosExistente == null)
                    return;

                // Same toggle, for the ignored group.
                if (rbCjSeparadosIgnorados.IsChecked == true)
                {
                    tbCjSeparadosIgnoradosNome.IsEnabled = true;
                    cbCjSeparadosIgnoradosExistente.IsEnabled = false;
                    cbCjSeparadosIgnoradosExistente.SelectedIndex = -1;
                }
                else
                {
                    tbCjSeparadosIgnoradosNome.IsEnabled = false;
                    this.tbCjSeparadosIgnoradosNome.Text = "";
                    cbCjSeparadosIgnoradosExistente.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }


        private void rbCjUnicoNovo_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.tbCjUnicoNome == null || this.cbCjUnicoExistente == null)
                    return;

                // The single-set version of the same toggle. Clearing the opposite input keeps a
                // stale name or selection from reaching AdicionarConjunto.
                if (this.rbCjUnicoNovo.IsChecked == true)
                {
                    this.tbCjUnicoNome.IsEnabled = true;
                    this.cbCjUnicoExistente.IsEnabled = false;
                    this.cbCjUnicoExistente.SelectedIndex = -1;
                }
                else
                {
                    this.tbCjUnicoNome.IsEnabled = false;
                    this.tbCjUnicoNome.Text = "";
                    this.cbCjUnicoExistente.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Hands the sets chosen here to the check-in: none, one set of every item, or one set per group (new, updated,
        /// pending) that is ticked. A set picked from the existing ones keeps its id, name and folder, so the items join it.
        /// </summary>
        public void SetParametrosConjuntos(ParametrosCheckin parametros)
        {
            // Cleared first so repeated calls do not add duplicate entries.
            parametros.Conjuntos.Clear();
            // Single mode adds at most one set, typed ConjuntoTipo.Tudo. Separated mode adds up to
            // three, and with the no-set option nothing is added.
            if (rbConjuntoUnico.IsChecked == true)
                AdicionarConjunto(parametros, ConjuntoTipo.Tudo, rbCjUnicoExistente.IsChecked == true, cbCjUnicoExistente, tbCjUnicoNome, ckIncluirLigacoesUnico.IsChecked == true);
            else if (rbConjuntosSeparados.IsChecked == true)
            {
                // A single links checkbox applies to every separated set.
                bool ligacoes = ckIncluirLigacoesSeparados.IsChecked == true;
                if (ckSeparadosNovos.IsChecked == true)
                    AdicionarConjunto(parametros, ConjuntoTipo.Novos, rbCjSeparadosNovoExistente.IsChecked == true, cbCjSeparadosNovosExistente, tbCjSeparadosNovosNome, ligacoes);
                if (ckSeparadosAtualizados.IsChecked == true)
                    AdicionarConjunto(parametros, ConjuntoTipo.Alterados, rbCjSeparadosAtualizadosExistente.IsChecked == true, cbCjSeparadosAtualizadosExistente, tbCjSeparadosAtualizadosNome, ligacoes);
                if (ckSeparadosIgnorados.IsChecked == true)
                    AdicionarConjunto(parametros, ConjuntoTipo.Ignorados, rbCjSeparadosIgnoradosExistente.IsChecked == true, cbCjSeparadosIgnoradosExistente, tbCjSeparadosIgnoradosNome, ligacoes);
            }
        }

        private void AdicionarConjunto(ParametrosCheckin parametros, ConjuntoTipo tipo, bool existente, ComboBox cbExistente, TextBox tbNome, bool incluirLigacoes)
        {
            // The condition groups as (existing chosen and nothing selected) or (new chosen and
            // name blank). Either case adds nothing and raises no error. For example, an existing
            // set chosen with SelectedIndex -1 gives escolhido null, so that group is skipped.
            Conjunto escolhido = existente ? cbExistente.SelectedItem as Conjunto : null;
            if (existente && escolhido == null || !existente && string.IsNullOrWhiteSpace(tbNome.Text))
                return;
            // For a new set escolhido is null, so ID falls back to 0, Nome to the typed text (not
            // trimmed) and PastaUsuarioID to -1. For an existing set all three come from the
            // selected item. DataCriacao and UsuarioIDCriacao are always the current time and the
            // logged-in user, even when joining an existing set.
            parametros.Conjuntos.Add(new Conjunto
            {
                ID = escolhido?.ID ?? 0,
                Nome = escolhido?.Nome ?? tbNome.Text,
                PastaUsuarioID = escolhido?.PastaUsuarioID ?? -1,
                DataCriacao = DateTime.Now,
                UsuarioIDCriacao = App.UsuarioLogado.UsuarioID,
                IncluirLigacoes = incluirLigacoes,
                Tipo = tipo
            });
        }
    }

}
