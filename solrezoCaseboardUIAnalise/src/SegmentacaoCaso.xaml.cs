/*
 * A WPF window edits three flags (Customizado, SomenteUsuario, SomenteEquipe) on a tree of
 * EquipeSegmentacao rows shown in the tgEquipes grid, working directly on the objects inside the
 * ParametrosSegmentacaoWorkflow passed to the constructor. The grid is bound on Loaded. Each row's
 * check handler first keeps that row's flags consistent: Customizado excludes the other two,
 * ticking SomenteEquipe also ticks SomenteUsuario, and unticking SomenteUsuario also unticks
 * SomenteEquipe. It then pushes the value down to the row's Integrantes, unticks the parent when a
 * member is unticked, and syncs the column's header box. Header boxes set a whole column through
 * MarcarColuna, which raises the shared atualizandoColuna flag so the row handlers skip that
 * propagation, and a click on a cell toggles the flag of that cell's column.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.Languages;
using _solrezo.UTILS;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para SegmentacaoCaso.xaml
    /// </summary>
    public partial class SegmentacaoCaso : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// The rows the handlers change in place, so the caller's object holds every choice made in
        /// the window.
        /// </summary>
        public ParametrosSegmentacaoWorkflow Parametros { get; set; }
        /// <summary>
        /// Only MarcarColuna sets this, and its finally block resets it, so an exception in a
        /// column update cannot leave the row handlers skipping their propagation.
        /// </summary>
        private bool atualizandoColuna = false;


        /// <summary>
        /// Only stores the parameters; the grid is not filled until ChromelessWindow_Loaded runs.
        /// </summary>
        public SegmentacaoCaso(ParametrosSegmentacaoWorkflow parametros)
        {
            InitializeComponent();
            Parametros = parametros;
        }

        /// <summary>
        /// Header boxes of the three columns: every row and member takes the header's value. While
        /// atualizandoColuna is set, the row handlers only clear the row's other options.
        /// </summary>
        private void ckCustomizadoTudo_Checked(object sender, RoutedEventArgs e) => MarcarColuna(sender, (item, valor) => item.Customizado = valor);

        private void ckSomenteUsuarioTudo_Checked(object sender, RoutedEventArgs e) => MarcarColuna(sender, (item, valor) => item.SomenteUsuario = valor);

        private void ckSomenteEquipeTudo_Checked(object sender, RoutedEventArgs e) => MarcarColuna(sender, (item, valor) => item.SomenteEquipe = valor);

        /// <summary>
        /// Applies the header's value to every top-level row and to each row's direct Integrantes
        /// through the given setter. The setter is one of the three property lambdas, so one loop
        /// serves all three columns.
        /// </summary>
        private void MarcarColuna(object sender, Action<EquipeSegmentacao, bool> marcar)
        {
            try
            {
                // An indeterminate header (IsChecked null) counts as false, so the column is
                // cleared.
                bool valor = ((CheckBox)sender).IsChecked == true;
                atualizandoColuna = true;
                foreach (EquipeSegmentacao equipe in Parametros.Equipes)
                {
                    marcar(equipe, valor);
                    // Only one level below the top rows is reached; members of members keep their
                    // values.
                    foreach (EquipeSegmentacao integrante in equipe.Integrantes)
                        marcar(integrante, valor);
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
            finally
            {
                // Runs on success and on failure, after the catch has shown the message.
                atualizandoColuna = false;
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The grid shows the same collection instance, so later additions to
                // Parametros.Equipes appear in it through ObservableCollection notifications.
                tgEquipes.ItemsSource = Parametros.Equipes;
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing does not undo flags that were already written into the Parametros rows.
                Close();
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Depth-first search by id. It checks the direct list first, then recurses into each row's
        /// Integrantes in order, at any depth, and returns null when nothing matches. Because
        /// EquipeID is an int, a null equipeID never matches. Example: for rows A(1){B(2)} and
        /// C(3){D(4)}, searching 4 finds nothing at the top, gets null from A's members, then finds
        /// D among C's members.
        /// </summary>
        private EquipeSegmentacao BuscarEquipe(ObservableCollection<EquipeSegmentacao> equipes, int? equipeID)
        {
            EquipeSegmentacao encontrada = equipes.Where(x => x.EquipeID == equipeID).FirstOrDefault();
            foreach (EquipeSegmentacao equipe in equipes)
            {
                // Stops at the first match, so a duplicate id deeper in the tree is never
                // returned.
                if (encontrada != null) break;
                encontrada = BuscarEquipe(equipe.Integrantes, equipeID);
            }
            return encontrada;
        }

        /// <summary>
        /// Runs on every call, ticked or unticked, and first clears the row's other two flags, so
        /// Customizado never stays set together with them.
        /// </summary>
        private void ckCustomizado_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                ((EquipeSegmentacao)((CheckBox)sender).DataContext).SomenteEquipe = false;
                ((EquipeSegmentacao)((CheckBox)sender).DataContext).SomenteUsuario = false;

                // During a header-driven column update, only the exclusivity above is applied;
                // parent, header and member syncing are skipped.
                if (atualizandoColuna) return;

                CheckBox ckTudo = ObjetoVisualHelper.FindChild(this, "ckCustomizadoTudo", typeof(CheckBox)) as CheckBox;
                // Detaching the header's handler keeps the IsChecked assignment below from running
                // MarcarColuna over the whole column; it is reattached at the end.
                ckTudo.Checked -= ckCustomizadoTudo_Checked;
                ckTudo.Unchecked -= ckCustomizadoTudo_Checked;
                if (((EquipeSegmentacao)((CheckBox)sender).DataContext).EquipePai != null && !((EquipeSegmentacao)((CheckBox)sender).DataContext).Customizado)
                {
                    // Unticking a member unticks its parent row. The parent is looked up in
                    // Parametros.Equipes and, below it, in each row's Integrantes.
                    BuscarEquipe(Parametros.Equipes, ((EquipeSegmentacao)((CheckBox)sender).DataContext).EquipePai).Customizado = false;
                }
                // The header counts only top-level rows. Example: two top rows, both Customizado,
                // with one unticked member gives a ticked header.
                if (Parametros.Equipes.Where(x => !x.Customizado).Count() == 0)
                {
                    ckTudo.IsChecked = true;
                }
                else
                {
                    ckTudo.IsChecked = false;
                }
                // When all members agree, they take the row's value. Example: three members all
                // false and the row ticked gives all three true; all true and the row unticked
                // gives all false.
                if (((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes.Count != 0)
                {
                    if (((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes.Where(x => x.Customizado).Count() == ((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes.Count
                        || ((
                        (EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes.Where(x => !x.Customizado).Count() == ((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes.Count)
                       )
                    {
                        foreach (EquipeSegmentacao item in ((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes)
                        {
                            item.Customizado = ((EquipeSegmentacao)((CheckBox)sender).DataContext).Customizado;
                        }
                    }
                    else
                    {
                        // With mixed members, only a ticked row pushes its value down, making
                        // every member true. An unticked row leaves mixed members alone, so a
                        // parent unticked because one member was unticked keeps its other members'
                        // values.
                        if (((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes.Where(x => x.Customizado).Count() != 0
                            && ((EquipeSegmentacao)((CheckBox)sender).DataContext).Customizado)
                        {
                            foreach (EquipeSegmentacao itemIntegrante in ((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes)
                            {
                                itemIntegrante.Customizado = ((EquipeSegmentacao)((CheckBox)sender).DataContext).Customizado;
                            }
                        }
                    }
                }
                // Reattached here only, after all the syncing above is done.
                ckTudo.Checked += ckCustomizadoTudo_Checked;
                ckTudo.Unchecked += ckCustomizadoTudo_Checked;
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Follows the same parent, header and member syncing as ckCustomizado_Checked, for the
        /// SomenteUsuario column.
        /// </summary>
        private void ckSomenteUsuario_Checked(object sender, RoutedEventArgs e)
        {
            try
            {

                // Ticking SomenteUsuario clears Customizado on this row; unticking leaves
                // Customizado as it is.
                if (((EquipeSegmentacao)((CheckBox)sender).DataContext).SomenteUsuario)
                {
                    ((EquipeSegmentacao)((CheckBox)sender).DataContext).Customizado = false;
                }
                // SomenteEquipe depends on SomenteUsuario: dropping SomenteUsuario drops
                // SomenteEquipe too.
                if (((CheckBox)sender).IsChecked == false)
                {
                    ((EquipeSegmentacao)((CheckBox)sender).DataContext).SomenteEquipe = false;
                }

                if (atualizandoColuna) return;

                CheckBox ckTudo = ObjetoVisualHelper.FindChild(this, "ckSomenteUsuarioTudo", typeof(CheckBox)) as CheckBox;
                ckTudo.Checked -= ckSomenteUsuarioTudo_Checked;
                ckTudo.Unchecked -= ckSomenteUsuarioTudo_Checked;
                // Like the Customizado case, unticking a member unticks its parent's
                // SomenteUsuario.
                if (((EquipeSegmentacao)((CheckBox)sender).DataContext).EquipePai != null && !((EquipeSegmentacao)((CheckBox)sender).DataContext).SomenteUsuario)
                {
                    BuscarEquipe(Parametros.Equipes, ((EquipeSegmentacao)((CheckBox)sender).DataContext).EquipePai).SomenteUsuario = false;
                }
                if (Parametros.Equipes.Where(x => !x.SomenteUsuario).Count() == 0)
                {
                    ckTudo.IsChecked = true;
                }
                else
                {
                    ckTudo.IsChecked = false;
                }
                // Same member rule as for Customizado: members that all agree follow the row, and
                // mixed members change only when the row is ticked.
                if (((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes.Count != 0)
                {
                    if (((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes.Where(x => x.SomenteUsuario).Count() == ((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes.Count
                        || ((
                        (EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes.Where(x => !x.SomenteUsuario).Count() == ((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes.Count)
                       )
                    {
                        foreach (EquipeSegmentacao item in ((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes)
                        {
                            item.SomenteUsuario = ((EquipeSegmentacao)((CheckBox)sender).DataContext).SomenteUsuario;
                        }
                    }
                    else
                    {
                        if (((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes.Where(x => x.SomenteUsuario).Count() != 0
                            && ((EquipeSegmentacao)((CheckBox)sender).DataContext).SomenteUsuario)
                        {
                            foreach (EquipeSegmentacao itemIntegrante in ((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes)
                            {
                                itemIntegrante.SomenteUsuario = ((EquipeSegmentacao)((CheckBox)sender).DataContext).SomenteUsuario;
                            }
                        }
                    }
                }
                ckTudo.Checked += ckSomenteUsuarioTudo_Checked;
                ckTudo.Unchecked += ckSomenteUsuarioTudo_Checked;

            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Follows the same parent, header and member syncing as ckCustomizado_Checked, for the
        /// SomenteEquipe column.
        /// </summary>
        private void ckSomenteEquipe_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (((EquipeSegmentacao)((CheckBox)sender).DataContext).SomenteEquipe)
                {
                    ((EquipeSegmentacao)((CheckBox)sender).DataContext).Customizado = false;
                }

                // Ticking SomenteEquipe also ticks SomenteUsuario, which keeps the rule that
                // SomenteEquipe is never set without SomenteUsuario.
                if (((CheckBox)sender).IsChecked == true)
                {
                    ((EquipeSegmentacao)((CheckBox)sender).DataContext).SomenteUsuario = true;
                }
                if (atualizandoColuna) return;

                CheckBox ckTudo = ObjetoVisualHelper.FindChild(this, "ckSomenteEquipeTudo", typeof(CheckBox)) as CheckBox;
                ckTudo.Checked -= ckSomenteEquipeTudo_Checked;
                ckTudo.Unchecked -= ckSomenteEquipeTudo_Checked;
                if (((EquipeSegmentacao)((CheckBox)sender).DataContext).EquipePai != null && !((EquipeSegmentacao)((CheckBox)sender).DataContext).SomenteEquipe)
                {
                    // BuscarEquipe searches top-level rows and their Integrantes; a parent that is
                    // absent there gives null and lands in the catch.
                    BuscarEquipe(Parametros.Equipes, ((EquipeSegmentacao)((CheckBox)sender).DataContext).EquipePai).SomenteEquipe = false;
                }
                // As in the other columns, the header is ticked only when no top-level row is left
                // unticked.
                if (Parametros.Equipes.Where(x => !x.SomenteEquipe).Count() == 0)
                {
                    ckTudo.IsChecked = true;
                }
                else
                {
                    ckTudo.IsChecked = false;
                }
                if (((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes.Count != 0)
                {
                    if (((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes.Where(x => x.SomenteEquipe).Count() == ((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes.Count
                        || ((
                        (EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes.Where(x => !x.SomenteEquipe).Count() == ((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes.Count)
                       )
                    {
                        foreach (EquipeSegmentacao item in ((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes)
                        {
                            item.SomenteEquipe = ((EquipeSegmentacao)((CheckBox)sender).DataContext).SomenteEquipe;
                        }
                    }
                    else
                    {
                        if (((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes.Where(x => x.SomenteEquipe).Count() != 0
                            && ((EquipeSegmentacao)((CheckBox)sender).DataContext).SomenteEquipe)
                        {
                            foreach (EquipeSegmentacao itemIntegrante in ((EquipeSegmentacao)((CheckBox)sender).DataContext).Integrantes)
                            {
                                itemIntegrante.SomenteEquipe = ((EquipeSegmentacao)((CheckBox)sender).DataContext).SomenteEquipe;
                            }
                        }
                    }
                }
                ckTudo.Checked += ckSomenteEquipeTudo_Checked;
                ckTudo.Unchecked += ckSomenteEquipeTudo_Checked;
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Toggles the flag of the clicked cell's column on the selected row, so clicking anywhere
        /// in the cell acts like clicking its checkbox.
        /// </summary>
        private void tgEquipes_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (tgEquipes.SelectedItem == null || tgEquipes.CurrentColumn == null) return;

                var item = tgEquipes.SelectedItem as EquipeSegmentacao;

                // The column headers must be exactly these strings; any other column falls through
                // and nothing changes.
                switch (tgEquipes.CurrentColumn.HeaderText)    // faz o checkbox da coluna ser clicada junto com o click da celula
                {

                    case "Customizado":
                        item.Customizado = !item.Customizado;
                        break;
                    case "SomenteUsuario":
                        item.SomenteUsuario = !item.SomenteUsuario;
                        break;
                    case "SomenteEquipe":
                        item.SomenteEquipe = !item.SomenteEquipe;
                        break;

                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }

    public class ParametrosSegmentacaoWorkflow
    {
        /// <summary>
        /// Top-level rows; starts empty, never null, so the window can bind and loop over it at
        /// once.
        /// </summary>
        public ObservableCollection<EquipeSegmentacao> Equipes { get; set; } = new ObservableCollection<EquipeSegmentacao>();
    }

    /// <summary>
    /// One grid row, either a team or a member. The three flags raise PropertyChanged, and the
    /// other properties are plain data without notification.
    /// </summary>
    public class EquipeSegmentacao : INotifyPropertyChanged
    {
        public int EquipeID { get; set; }
        /// <summary>
        /// Holds the EquipeID of the parent row, or null for a top-level row. The handlers look the
        /// parent up in Parametros.Equipes and their Integrantes by this id.
        /// </summary>
        public int? EquipePai { get; set; }
        public string NomeEquipe { get; set; }
        public DateTime DataCriacao { get; set; }
        public int UsuarioIDCriacao { get; set; }
        public DateTime? DataAlteracao { get; set; }
        public int? UsuarioIDAlteracao { get; set; }

        private bool _somenteEquipe;
        public bool SomenteEquipe
        {
            get { return _somenteEquipe; }
            // Notifies on every assignment, even when the value does not change.
            set
            {
                _somenteEquipe = value;
                NotifyPropertyChanged("SomenteEquipe");
            }
        }

        private bool _somenteUsuario;
        public bool SomenteUsuario
        {
            get { return _somenteUsuario; }
            set
            {
                _somenteUsuario = value;
                NotifyPropertyChanged("SomenteUsuario");
            }
        }

        private bool _customizado;
        public bool Customizado
        {
            get { return _customizado; }
            set
            {
                _customizado = value;
                NotifyPropertyChanged("Customizado");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check covers the case where nothing has subscribed yet. The names passed in
        /// must match the property names for bindings to refresh.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Child rows shown under this one. The list starts empty, and the row handlers test its
        /// Count before applying the member rules.
        /// </summary>
        public ObservableCollection<EquipeSegmentacao> Integrantes { get; set; } = new ObservableCollection<EquipeSegmentacao>();
    }
}
