/*
 * Shows a list of cases and lets the user check targets (alvos) and involved parties (envolvidos)
 * from them to import. Once the window has loaded, the cases passed to the constructor are bound
 * to lbCasos. Picking a case rebuilds both trees from that case's entities. Each checkbox toggle
 * adds the entity to, or removes it from, AlvosSelecionados or EnvolvidosSelecionados, so picks
 * from several cases add up in those lists. Adicionar checks that something is selected and that
 * no selected entity is already in ListaDiscriminadores. It then closes with DialogResult true,
 * and the caller reads the two lists.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para ImportarAlvos.xaml
    /// </summary>
    public partial class ImportarAlvos
    {
        /// <summary>
        /// Only stores the cases and the discriminator list; the cases are bound to lbCasos later,
        /// in the Loaded handler. If the CorOperacoesTelefonicas resource is not a SolidColorBrush,
        /// the cast gives null and so does the background.
        /// </summary>
        public ImportarAlvos(ObservableCollection<CasoGestor> casosGestor, List<string> listaDiscriminadores)
        {
            InitializeComponent();
            this.CasosGestor = casosGestor;
            this.ListaDiscriminadores = listaDiscriminadores;
            TituloJanela = Lang.Label("Importar_Alvos_e_Envolvidos");
            IconeJanela = "WorkFlow";
            Topo = "Topo_WorkFlow";
            CorJanela = Application.Current.Resources["CorOperacoesTelefonicas"] as SolidColorBrush;
            this.Background = CorJanela;
        }
        public string TituloJanela
        {
            get { return this.Title; }
            set { this.Title = value; }
        }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        /// <summary>
        /// Filled and emptied by the checkbox handlers; it keeps its entries when the user switches
        /// cases.
        /// </summary>
        public List<Entidade> AlvosSelecionados { get; set; } = new List<Entidade>();

        public List<Entidade> EnvolvidosSelecionados { get; set; } = new List<Entidade>();

        /// <summary>
        /// HashDiscriminadores values that already exist in the operation; btnAdicionar_Click
        /// refuses any selection that matches one of them.
        /// </summary>
        public List<string> ListaDiscriminadores { get; set; }

        public Brush CorJanela { get; set; }

        private ObservableCollection<CasoGestor> CasosGestor { get; set; } = new ObservableCollection<CasoGestor>();


        public void CarregarListaDeCasosAtivos(ObservableCollection<CasoGestor> casosGestor)
        {
            this.lbCasos.ItemsSource = casosGestor;
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            // Close result cancel
            this.Close();
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Binds the stored cases here, once the window has loaded, rather than in the
                // constructor.
                this.CarregarListaDeCasosAtivos(this.CasosGestor);

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void lbCasos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Rebuilds both trees on every selection change, so only the current case's
                // entities are shown.
                this.tviAlvos.Items.Clear();
                var caso = this.lbCasos.SelectedItem as CasoGestor;
                foreach (var alvo in caso.Alvos)
                {
                    var isSelecionado = false;
                    // Pre-checks an item when an entity with the same IdBanco is already selected.
                    // For example, check a target in case A, switch to B and back to A: the
                    // rebuilt item appears checked again.
                    if (this.AlvosSelecionados.Any(ent => ent.IdBanco == alvo.IdBanco))
                    {
                        isSelecionado = true;
                    }
                    UCTreeViewItemCheckBox itemTel = new UCTreeViewItemCheckBox(alvo.GetEtiqueta(true), isSelecionado);

                    TreeViewItem tviTel = new TreeViewItem();

                    tviTel.Header = itemTel;
                    // The entity is kept in Tag so the checkbox handlers can get it back from the
                    // TreeViewItem.
                    tviTel.Tag = alvo;

                    (tviTel.Header as UCTreeViewItemCheckBox).ckSelecionar.Checked += CkSelecionar_Checked;
                    (tviTel.Header as UCTreeViewItemCheckBox).ckSelecionar.Unchecked += CkSelecionar_Checked;

                    this.tviAlvos.Items.Add(tviTel);
                }

                this.tviEnvolvidos.Items.Clear();
                foreach (var envolvidos in caso.Envolvidos)
                {
                    var isSelecionado = false;
                    if (this.EnvolvidosSelecionados.Any(ent => ent.IdBanco == envolvidos.IdBanco))
                    {
                        isSelecionado = true;
                    }
                    UCTreeViewItemCheckBox itemTel = new UCTreeViewItemCheckBox(envolvidos.GetEtiqueta(true), isSelecionado);

                    TreeViewItem tviTel = new TreeViewItem();

                    tviTel.Header = itemTel;
                    tviTel.Tag = envolvidos;

                    (tviTel.Header as UCTreeViewItemCheckBox).ckSelecionar.Checked += CkSelecionarEnvolvido_Checked;
                    (tviTel.Header as UCTreeViewItemCheckBox).ckSelecionar.Unchecked += CkSelecionarEnvolvido_Checked;

                    this.tviEnvolvidos.Items.Add(tviTel);
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Handles both Checked and Unchecked, and reads IsChecked to decide whether to add or
        /// remove.
        /// </summary>
        private void CkSelecionarEnvolvido_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Walks up from the CheckBox to its UCTreeViewItemCheckBox and then to the
                // TreeViewItem whose Header it is. This relies on the CheckBox being a direct
                // child of the user control.
                var ckSelecionar = (sender as CheckBox).Parent as UCTreeViewItemCheckBox;
                var tviTel = ckSelecionar.Parent as TreeViewItem;
                if (ckSelecionar.ckSelecionar.IsChecked.Value)
                {
                    this.EnvolvidosSelecionados.Add(tviTel.Tag as Entidade);
                }
                else
                {
                    this.EnvolvidosSelecionados.Remove(tviTel.Tag as Entidade);
                }


            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Same as the envolvido handler, but updates AlvosSelecionados.
        /// </summary>
        private void CkSelecionar_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var ckSelecionar = (sender as CheckBox).Parent as UCTreeViewItemCheckBox;
                var tviTel = ckSelecionar.Parent as TreeViewItem;
                if (ckSelecionar.ckSelecionar.IsChecked.Value)
                {
                    this.AlvosSelecionados.Add(tviTel.Tag as Entidade);
                }
                else
                {
                    this.AlvosSelecionados.Remove(tviTel.Tag as Entidade);
                }


            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnAdicionar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Needs at least one target or involved party; otherwise the message is shown and
                // the window stays open.
                if (this.AlvosSelecionados.Count == 0 && this.EnvolvidosSelecionados.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_um_alvo_ou_envolvido"));
                    return;
                }

                // Rejects the whole selection if any selected target or involved party has a
                // HashDiscriminadores value in ListaDiscriminadores. For example, with the list
                // ["h1"] and one selected envolvido with hash "h1", the message is shown and
                // nothing is returned.
                if (this.ListaDiscriminadores.Any(x => this.AlvosSelecionados.Any(ent => ent.HashDiscriminadores == x)) || this.ListaDiscriminadores.Any(x => this.EnvolvidosSelecionados.Any(ent => ent.HashDiscriminadores == x)))
                {
                    CbMessageBox.Show(Lang.Message("Um_ou_mais_itens_selecionados_ja_existem_na_operacao"));
                    return;
                }

                // Setting DialogResult to true tells the caller that the selection lists are valid
                // to read.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
    }
}
