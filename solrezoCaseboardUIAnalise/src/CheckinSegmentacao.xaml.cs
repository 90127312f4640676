/*
 * Lets the user set three restrictions (NaoAlterar, NaoRemover, NaoVisualizar) for each user group
 * and writes them back into Parametros.Segmentacoes. The constructor builds one GrupoSegmentacao
 * row per group through getGruposSegmentacao, then copies any saved flags onto the matching rows.
 * The Loaded handler binds those rows to tgGrupos. Row checkboxes and the header "all" checkboxes
 * keep each other in step, and the shared atualizandoColuna flag stops a bulk header change from
 * feeding back into the header. Confirm merges the rows into Parametros.Segmentacoes in one of two
 * modes chosen by the button caption and sets DialogResult to true, while Cancel closes with the
 * list unchanged.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.TreeGrid;  
using Syncfusion.Windows.Shared;
using System.Windows.Input;
using _solrezo.UTILS;
using System.Windows.Controls.Primitives;
using _solrezo.Languages;
using System.Windows.Media.TextFormatting;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Grid row for one group: a Segmentacao that also carries the group's parent ID.
    /// getGruposSegmentacao sets GrupoPai but not Cor.
    /// </summary>
    public class GrupoSegmentacao : Segmentacao
    {
        public int? GrupoPai { get; set; }

        public Brush Cor { get; set; }
    }

    /// <summary>
    /// Interact logic for CheckinSegmentacao.xaml
    /// </summary>
    public partial class CheckinSegmentacao : ChromelessWindow
    {
        public ParametrosCheckin Parametros { get; set; }
        public ObservableCollection<Grupo> GruposdeUsuarios { get; set; } = new ObservableCollection<Grupo>();
        public ObservableCollection<GrupoSegmentacao> GruposSegmentacao { get; set; } =new ObservableCollection<GrupoSegmentacao>();
        /// <summary>
        /// True while MarcarColuna writes a whole column. The row handlers return early then, so a
        /// header change does not re-evaluate and reset the header once for every row.
        /// </summary>
        bool atualizandoColuna;
        public CheckinSegmentacao(ParametrosCheckin parametros, ObservableCollection<Grupo> guposUsuarios)
        {
            InitializeComponent();

            this.Parametros = parametros;

            RegistroServidorLicencaHelper registroServidorLicencaHelper = new RegistroServidorLicencaHelper();

            GruposdeUsuarios = guposUsuarios;
            // Returns an empty list when the group list is null or empty.
            GruposSegmentacao = getGruposSegmentacao();
         
            // Only the three flags are copied from saved entries. A saved entry whose GrupoID has
            // no row is ignored here and stays in the list, and a null Segmentacoes is skipped by
            // the ?. check.
            if (Parametros.Segmentacoes?.Count()>0)
            {
                foreach (var segmentacao in Parametros.Segmentacoes)
                {
                    var grupoSegmentacao = GruposSegmentacao.FirstOrDefault(gr => gr.GrupoID == segmentacao.GrupoID);
                    if (grupoSegmentacao != null)
                    {
                        grupoSegmentacao.NaoAlterar = segmentacao.NaoAlterar;
                        grupoSegmentacao.NaoRemover = segmentacao.NaoRemover;
                        grupoSegmentacao.NaoVisualizar = segmentacao.NaoVisualizar;
                    }        
                }
            }  
           
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception raised while binding is shown in a message box and the window
                // stays open.
                tgGrupos.ItemsSource = GruposSegmentacao;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            // The button caption chooses the mode. When it equals the localized "Aplicar" label,
            // saved entries are updated with alteration user and time; otherwise the create branch
            // below rebuilds them with creation user and time. Content must be a TextBlock, or the
            // cast throws.
            if (((TextBlock)(btnConfirmar.Content)).Text==Lang.Label("Aplicar"))
            {
                foreach (var grupoSegmentacao in GruposSegmentacao)
                {
                    Segmentacao newSegmentacao = new Segmentacao()
                    {
                        GrupoID = grupoSegmentacao.GrupoID,
                        GrupoNome = grupoSegmentacao.GrupoNome,
                        UsuarioIDAlteracao = App.UsuarioLogado.UsuarioID,
                        DataAlteracao = DateTime.Now,
                        NaoAlterar = grupoSegmentacao.NaoAlterar,
                        NaoRemover = grupoSegmentacao.NaoRemover,
                        NaoVisualizar = grupoSegmentacao.NaoVisualizar,

                    };

                    // When the group already has a saved entry and any flag differs, the old entry
                    // is replaced by the new one, which is appended at the end of the list. For
                    // example, a saved NaoRemover=false that was turned on in the grid becomes a
                    // new entry with NaoRemover=true, the current user and the current time.
                    if (Parametros.Segmentacoes.Where(item => item.GrupoID == newSegmentacao.GrupoID).FirstOrDefault() != null)
                    {
                        Segmentacao SegmentacaoAntiga = Parametros.Segmentacoes.Where(item => item.GrupoID == newSegmentacao.GrupoID).FirstOrDefault();
                        if (newSegmentacao.NaoAlterar != SegmentacaoAntiga.NaoAlterar
                                || newSegmentacao.NaoRemover != SegmentacaoAntiga.NaoRemover
                                || newSegmentacao.NaoVisualizar != SegmentacaoAntiga.NaoVisualizar)
                        {
                            Parametros.Segmentacoes.Remove(SegmentacaoAntiga);
                            Parametros.Segmentacoes.Add(newSegmentacao);
                        }
                        else
                        {
                            Parametros.Segmentacoes.Remove(SegmentacaoAntiga);
                        }
                    }
                    else
                    {
                        // When the group has no saved entry, a new one is added only if at least
                        // one flag is set, so a group left all-false adds nothing.
                        if (newSegmentacao.NaoAlterar
                                || newSegmentacao.NaoRemover
                                || newSegmentacao.NaoVisualizar)
                        {
                            Parametros.Segmentacoes.Add(newSegmentacao);
                        }
                    }

                }
                // Setting DialogResult needs the window to have been opened with ShowDialog; true
                // tells that caller Parametros.Segmentacoes may have changed.
                DialogResult = true;
                this.Close();
                return;
            }

            // Create mode keeps only groups with at least one flag set. The rows were loaded with
            // the listed groups' saved flags, so those groups' entries are replaced by the rows;
            // entries of groups not in the list stay.
            Parametros.Segmentacoes.RemoveAll(item => GruposSegmentacao.Any(gr => gr.GrupoID == item.GrupoID));
            foreach (GrupoSegmentacao grupoSegmentacao in GruposSegmentacao.Where(seg=>seg.NaoAlterar || seg.NaoRemover ||seg.NaoVisualizar))
            {
                Segmentacao newSegmentacao = new Segmentacao()
                {
                    GrupoID = grupoSegmentacao.GrupoID,
                    GrupoNome = grupoSegmentacao.GrupoNome,
                    UsuarioIDCriacao = App.UsuarioLogado.UsuarioID,
                    DataCriacao = DateTime.Now,
                    NaoAlterar = grupoSegmentacao.NaoAlterar,
                    NaoRemover = grupoSegmentacao.NaoRemover,
                    NaoVisualizar = grupoSegmentacao.NaoVisualizar,
                };

                // After the RemoveAll above, this check only skips a second row with the same
                // GrupoID: the first such row is added and later ones are not.
                if (Parametros.Segmentacoes.Where(item => item.GrupoID == newSegmentacao.GrupoID).FirstOrDefault() == null)
                {
                    Parametros.Segmentacoes.Add(newSegmentacao);
                }
            }
            DialogResult = true;
            this.Close();


        }

        /// <summary>
        /// Clicking a cell in one of the three flag columns flips that flag on the selected row,
        /// and clicks in other columns change nothing. The column is recognised only by its exact
        /// header text, so a header named differently in the XAML is never toggled.
        /// </summary>
        private void tgGrupos_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (tgGrupos.SelectedItem == null || tgGrupos.CurrentColumn == null)
                return;

            var item = tgGrupos.SelectedItem as GrupoSegmentacao;

            switch (tgGrupos.CurrentColumn.HeaderText)
            {
                case "NaoVisualizar":
                    item.NaoVisualizar = !item.NaoVisualizar;
                    break;
                case "NaoAlterar":
                    item.NaoAlterar = !item.NaoAlterar;
                    break;
                case "NaoRemover":
                    item.NaoRemover = !item.NaoRemover;
                    break;
            }
        }

        /// <summary>
        /// Keeps the NaoRemover header box in step with the rows: it is checked only when every row
        /// has NaoRemover set, which also holds when there are no rows. Its handlers are detached
        /// while IsChecked is set, because otherwise ckNaoRemoverTudo_Checked would run and write
        /// the header value onto every row. For example, unchecking one of three rows would uncheck
        /// the header and then clear the other two.
        /// </summary>
        private void ckNaoRemover_Checked(object sender, RoutedEventArgs e)
        {
            if (atualizandoColuna)
                return;

            // FindChild searches the visual tree by name. The header box must exist when this
            // runs, or the next line throws on null.
            var ckTodos = ObjetoVisualHelper.FindChild(this, "ckNaoRemoverTudo", typeof(CheckBox)) as CheckBox;
            ckTodos.Checked -= ckNaoRemoverTudo_Checked;
            ckTodos.Unchecked -= ckNaoRemoverTudo_Checked;


            if (GruposSegmentacao.Count(x => !x.NaoRemover) == 0)
            {
                ckTodos.IsChecked = true;
            }
            else
            {
                ckTodos.IsChecked = false;
            }


            ckTodos.Checked += ckNaoRemoverTudo_Checked;
            ckTodos.Unchecked += ckNaoRemoverTudo_Checked;
        }

        /// <summary>
        /// The header "all" boxes: each sets its flag on every row to the header's value; the rows' own handlers are
        /// held off meanwhile (atualizandoColuna).
        /// </summary>
        private void ckNaoVisualizarTudo_Checked(object sender, RoutedEventArgs e) => MarcarColuna(sender, (g, v) => g.NaoVisualizar = v);
        private void ckNaoAlterarTudo_Checked(object sender, RoutedEventArgs e) => MarcarColuna(sender, (g, v) => g.NaoAlterar = v);
        private void ckNaoRemoverTudo_Checked(object sender, RoutedEventArgs e) => MarcarColuna(sender, (g, v) => g.NaoRemover = v);

        /// <summary>
        /// Writes the header's state onto every row through the given setter, and an indeterminate
        /// (null) IsChecked counts as false. The flag is raised first, so the row handlers fired by
        /// each change return without touching the header.
        /// </summary>
        private void MarcarColuna(object sender, Action<GrupoSegmentacao, bool> marcar)
        {
            atualizandoColuna = true;
            foreach (GrupoSegmentacao grupo in GruposSegmentacao)
                marcar(grupo, (sender as CheckBox).IsChecked == true);
            atualizandoColuna = false;
        }

        /// <summary>As ckNaoRemover_Checked, for the NaoVisualizar and NaoAlterar columns.</summary>
        private void ckNaoVisualizar_Checked(object sender, RoutedEventArgs e) => AtualizarCabecalho("ckNaoVisualizarTudo", ckNaoVisualizarTudo_Checked, GruposSegmentacao.All(x => x.NaoVisualizar));
        private void ckNaoAlterar_Checked(object sender, RoutedEventArgs e) => AtualizarCabecalho("ckNaoAlterarTudo", ckNaoAlterarTudo_Checked, GruposSegmentacao.All(x => x.NaoAlterar));

        private void AtualizarCabecalho(string nomeCabecalho, RoutedEventHandler handler, bool todos)
        {
            if (atualizandoColuna)
                return;
            var ckTodos = ObjetoVisualHelper.FindChild(this, nomeCabecalho, typeof(CheckBox)) as CheckBox;
            ckTodos.Checked -= handler;
            ckTodos.Unchecked -= handler;
            ckTodos.IsChecked = todos;
            ckTodos.Checked += handler;
            ckTodos.Unchecked += handler;
        }

        /// <summary>
        /// Builds one unflagged row per group, ordered by parent ID and then group ID, so groups
        /// with the same parent sit together. For example, groups (5, parent 1), (2, parent 1) and
        /// (7, parent 0) come out as 7, 2, 5. Only identity and audit fields are copied; the flags
        /// start false and the constructor fills in saved ones afterwards.
        /// </summary>
        private ObservableCollection<GrupoSegmentacao> getGruposSegmentacao()
        {
            ObservableCollection<GrupoSegmentacao> listaGrupos = new ObservableCollection<GrupoSegmentacao>();
            
            if (GruposdeUsuarios == null || GruposdeUsuarios?.Count==0)
                return listaGrupos;

            var grupos  =GruposdeUsuarios.OrderBy(gr=>gr.IDGrupoPai).ThenBy(gr=>gr.GrupoID);            
            foreach (var group in grupos)
            {
                listaGrupos.Add(new GrupoSegmentacao()
                                { 
                                    GrupoID = group.GrupoID
                                , GrupoNome = group.Nome
                                , GrupoPai = group.IDGrupoPai
                                , DataCriacao = group.DataCriacao
                                , UsuarioIDCriacao = group.UsuarioIDCriacao
                                , DataAlteracao = group.DataAlteracao
                                , UsuarioIDAlteracao = group.UsuarioIDAlteracao
                                }
                                );

            }
            return listaGrupos;


        }
    }


}
