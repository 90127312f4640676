/*
 * Lets the user set the NaoVisualizar, NaoAlterar and NaoRemover flags for each group row in the
 * tgGrupos tree grid, then turns flagged groups into Segmentacao records. Rows come from
 * CarregarListaDeSegmentacao, and flags change by clicking a cell, by row check boxes or by column
 * header check boxes. Header boxes rewrite every row and row boxes recompute the header, so the
 * shared atualizandoColuna flag and the detaching of header handlers stop one from re-triggering
 * the other. SetSegmentacoesCheckin only fills a given parameter object, while
 * AplicarSegmentacaoConfigurada also saves the list through SegmentacaoBO.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.TreeGrid;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCSegmentacaoTelefones.xaml
    /// </summary>
    public partial class UCSegmentacaoTelefones : UserControl
    {
        public ParametrosCheckin Parametros { get; set; }

        public ObservableCollection<Grupo> GruposdeUsuarios { get; set; } = new ObservableCollection<Grupo>();

        public ObservableCollection<GrupoSegmentacao> GruposSegmentacao { get; set; } = new ObservableCollection<GrupoSegmentacao>();

        public UCSegmentacaoTelefones()
        {
            InitializeComponent();
        }

        private void tgGrupos_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (tgGrupos.SelectedItem == null || tgGrupos.CurrentColumn == null)
                return;

            // The column header text picks which flag of the selected row is flipped; a click on
            // any other column changes nothing.
            GrupoSegmentacao rowItem = tgGrupos.SelectedItem as GrupoSegmentacao;

            switch (tgGrupos.CurrentColumn.HeaderText)
            {
                case "NaoVisualizar":
                    {
                        rowItem.NaoVisualizar = !rowItem.NaoVisualizar;

                        break;
                    }
                case "NaoAlterar":
                    {
                        rowItem.NaoAlterar = !rowItem.NaoAlterar;

                        break;
                    }
                case "NaoRemover":
                    {
                        rowItem.NaoRemover = !rowItem.NaoRemover;

                        break;
                    }
            }           
        }

        internal void AplicarSegmentacaoConfigurada(Entidade entidadeCaso)
        {
            // Created here so the loop below has a parameter object to fill when none was
            // assigned.
            if (Parametros == null)
                Parametros = new ParametrosCheckin();

            // Only groups with at least one flag set become records; a group with all three flags
            // off is skipped.
            foreach (GrupoSegmentacao gruposegmentacao in GruposSegmentacao.Where(seg => seg.NaoAlterar || seg.NaoRemover || seg.NaoVisualizar))
            {
                var seg = new Segmentacao()
                {
                    GrupoID = gruposegmentacao.GrupoID,
                    GrupoNome = gruposegmentacao.GrupoNome,
                    UsuarioIDCriacao = App.UsuarioLogado.UsuarioIDCriacao,
                    DataCriacao = DateTime.Now,
                    NaoAlterar = gruposegmentacao.NaoAlterar,
                    NaoRemover = gruposegmentacao.NaoRemover,
                    NaoVisualizar = gruposegmentacao.NaoVisualizar
                };

                // A group already in Segmentacoes, matched by GrupoID, is left as it is, so its
                // earlier flags win over the grid; e.g. an existing record for group 5 with
                // NaoAlterar keeps it even if the grid now shows only NaoRemover.
                if ((from item in Parametros.Segmentacoes where item.GrupoID == seg.GrupoID select item).FirstOrDefault() == null)
                    Parametros.Segmentacoes.Add(seg);
            }

            try
            {
                // The whole Segmentacoes list is passed, including entries present before this
                // call; a failure is shown to the user and not rethrown.
                _solrezo.Caseboard.BLL.SegmentacaoBO.Inserir(Parametros.Segmentacoes, entidadeCaso, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(_solrezo.Languages.Lang.Message("Inserido_Erro_na_segmentação_Erro_P0", new object[] { ex.Message }));
            }
        }

        /// <summary>
        /// True while MarcarTodos rewrites every row, so the row check box handlers skip
        /// recomputing a header during the bulk change.
        /// </summary>
        private bool atualizandoColuna = false;

        private void ckNaoRemover_Checked(object sender, RoutedEventArgs e)
        {
            if (atualizandoColuna)
                return;

            // The header check box lives inside the grid's visual tree, so it is looked up by name
            // rather than held as a field.
            var ckNaoRemoverTudo = ObjetoVisualHelper.FindChild(this, "ckNaoRemoverTudo", typeof(CheckBox)) as CheckBox;

            // Detached so that setting IsChecked below does not run the header handler, which
            // would overwrite the NaoRemover flag of every row.
            ckNaoRemoverTudo.Checked -= ckNaoRemoverTudo_Checked;
            ckNaoRemoverTudo.Unchecked -= ckNaoRemoverTudo_Checked;

            // The header is checked only when no row lacks the flag; e.g. rows true, true, false
            // give a count of 1 and an unchecked header, and an empty collection gives 0 and a
            // checked one.
            if (GruposSegmentacao.Count(x => x.NaoRemover == false) == 0)
                ckNaoRemoverTudo.IsChecked = true;
            else
                ckNaoRemoverTudo.IsChecked = false;

            ckNaoRemoverTudo.Checked += ckNaoRemoverTudo_Checked;
            ckNaoRemoverTudo.Unchecked += ckNaoRemoverTudo_Checked;
        }

        internal void CarregarListaDeSegmentacao(ParametrosCheckin parametros, ObservableCollection<GrupoSegmentacao> gruposUsuarios)
        {
            // Replaces the collection reference itself, so later reads of GruposSegmentacao see
            // the caller's collection and any edits to it.
            GruposSegmentacao = gruposUsuarios;
            tgGrupos.ItemsSource = this.GruposSegmentacao;
        }

        internal void SetSegmentacoesCheckin(ParametrosCheckin parametros)
        {
            // Same selection and GrupoID de-duplication as AplicarSegmentacaoConfigurada, but
            // applied to the given parameters and with nothing saved.
            foreach (GrupoSegmentacao grupoSegmentacao in GruposSegmentacao.Where(seg => seg.NaoAlterar || seg.NaoRemover || seg.NaoVisualizar))
            {
                var seg = new Segmentacao()
                {
                    GrupoID = grupoSegmentacao.GrupoID,
                    GrupoNome = grupoSegmentacao.GrupoNome,
                    UsuarioIDCriacao = App.UsuarioLogado.UsuarioIDCriacao,
                    DataCriacao = DateTime.Now,
                    NaoAlterar = grupoSegmentacao.NaoAlterar,
                    NaoRemover = grupoSegmentacao.NaoRemover,
                    NaoVisualizar = grupoSegmentacao.NaoVisualizar
                };

                if ((from item in parametros.Segmentacoes where item.GrupoID == seg.GrupoID select item).FirstOrDefault() == null)
                    parametros.Segmentacoes.Add(seg);

            }
            
        }

        // Header boxes: every row takes the header's state for that column.
        private void ckNaoVisualizarTudo_Checked(object sender, RoutedEventArgs e) => MarcarTodos(g => g.NaoVisualizar = ((CheckBox)sender).IsChecked == true);

        private void ckNaoAlterarTudo_Checked(object sender, RoutedEventArgs e) => MarcarTodos(g => g.NaoAlterar = ((CheckBox)sender).IsChecked == true);

        private void ckNaoRemoverTudo_Checked(object sender, RoutedEventArgs e) => MarcarTodos(g => g.NaoRemover = ((CheckBox)sender).IsChecked == true);

        private void MarcarTodos(Action<GrupoSegmentacao> marcar)
        {
            atualizandoColuna = true;
            foreach (GrupoSegmentacao grupo in GruposSegmentacao)
                marcar(grupo);
            // Clearing and reassigning ItemsSource makes the grid rebuild its rows so the new flag
            // values are displayed.
            tgGrupos.ItemsSource = null;
            tgGrupos.ItemsSource = GruposSegmentacao;
            atualizandoColuna = false;
        }

        // Row boxes: the header shows checked only while every row has the flag, as ckNaoRemover_Checked does.
        private void ckNaoVisualizar_Checked(object sender, RoutedEventArgs e) => SincronizarCabecalho("ckNaoVisualizarTudo", g => g.NaoVisualizar, ckNaoVisualizarTudo_Checked);

        private void ckNaoAlterar_Checked(object sender, RoutedEventArgs e) => SincronizarCabecalho("ckNaoAlterarTudo", g => g.NaoAlterar, ckNaoAlterarTudo_Checked);

        private void SincronizarCabecalho(string nomeCabecalho, Func<GrupoSegmentacao, bool> marcado, RoutedEventHandler handlerCabecalho)
        {
            // Skips the sync during a bulk change or when the named header box is not found in the
            // visual tree.
            if (atualizandoColuna || !(ObjetoVisualHelper.FindChild(this, nomeCabecalho, typeof(CheckBox)) is CheckBox ckTudo))
                return;
            ckTudo.Checked -= handlerCabecalho;
            ckTudo.Unchecked -= handlerCabecalho;
            // All returns true for an empty collection, so with no rows the header shows checked.
            ckTudo.IsChecked = GruposSegmentacao.All(marcado);
            ckTudo.Checked += handlerCabecalho;
            ckTudo.Unchecked += handlerCabecalho;
        }
    }
}
