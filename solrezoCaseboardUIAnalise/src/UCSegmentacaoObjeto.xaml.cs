/*
 * Shows a grid of user groups, each with three restriction flags that are toggled by clicking
 * cells. A header checkbox is kept in step with the "not remove" flag of the rows. In the offline
 * edition the grid is hidden and a splash is shown instead. Two methods turn every group with at
 * least one flag into a Segmentacao record, skipping group IDs that are already present; one of
 * them also saves the records through SegmentacaoBO.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCSegmentacaoObjeto : UserControl
    {
        #region ATRIBUTOS
        private bool atualizandoColuna;
        public ParametrosCheckin Parametros { get; set; }
        public ObservableCollection<Grupo> GruposdeUsuarios { get; set; } = new ObservableCollection<Grupo>();
        public ObservableCollection<GrupoSegmentacao> GruposSegmentacao { get; set; } = new ObservableCollection<GrupoSegmentacao>();
        #endregion

        #region CONSTRUTORES
        public UCSegmentacaoObjeto()
        {
            InitializeComponent();
            AlternarVisibilidadeSegmentacao();
        }
        #endregion

        #region METODOS
        private void AlternarVisibilidadeSegmentacao()
        {
            if (App.VerificaVersaoOfflineCaseboard())
            {
                tgGrupos.Visibility = Visibility.Collapsed;
                ucSplashSecmentacao.Visibility = Visibility.Visible;
            }
            else
            {
                tgGrupos.Visibility = Visibility.Visible;
                ucSplashSecmentacao.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        #region EVENTOS
        private void tgGrupos_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (tgGrupos.SelectedItem == null || tgGrupos.CurrentColumn == null)
            {
                return;
            }

            var item = tgGrupos.SelectedItem as GrupoSegmentacao;
            // Cells are identified by header text, and clicks in any other column change nothing;
            // each click flips the flag, so a second click restores it.
            var coluna = tgGrupos.CurrentColumn.HeaderText;
            switch (coluna)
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

        private void ckNaoRemover_Checked(object sender, RoutedEventArgs e)
        {
            if (atualizandoColuna)
            {
                return;
            }
            // The header box is looked up by name among this control's visual descendants rather
            // than through a field.
            var ckNaoRemoverTudo = ObjetoVisualHelper.FindChild(this, "ckNaoRemoverTudo", typeof(CheckBox)) as CheckBox;
            // Its handlers are detached while IsChecked is set; otherwise that change would push
            // the header value back onto every group and undo the row edit.
            ckNaoRemoverTudo.Checked -= ckNaoRemoverTudo_Checked;
            ckNaoRemoverTudo.Unchecked -= ckNaoRemoverTudo_Checked;
            // With 3 groups of which 2 have NaoRemover set, the count is 1 and the header
            // unchecks; an empty list counts 0, so the header checks.
            if (GruposSegmentacao.Count(x => x.NaoRemover == false) == 0)
            {
                ckNaoRemoverTudo.IsChecked = true;
            }
            else
            {
                ckNaoRemoverTudo.IsChecked = false;
            }
            ckNaoRemoverTudo.Checked += ckNaoRemoverTudo_Checked;
            ckNaoRemoverTudo.Unchecked += ckNaoRemoverTudo_Checked;
        }

        private void ckNaoRemoverTudo_Checked(object sender, RoutedEventArgs e)
        {
            // The header box sets every group's remove restriction; atualizandoColuna keeps the
            // row boxes' handler from recomputing the header for each row.
            atualizandoColuna = true;
            foreach (var grupo in GruposSegmentacao)
                grupo.NaoRemover = (sender as CheckBox).IsChecked == true;
            atualizandoColuna = false;
        }
        #endregion

        #region METODOS PUBLICOS
        internal void CarregarListaDeSegmentacao(ParametrosCheckin parametros, ObservableCollection<GrupoSegmentacao> gruposUsuarios)
        {
            // The reference is stored, not copied, so grid edits change the caller's group
            // objects.
            GruposSegmentacao = gruposUsuarios;
            tgGrupos.ItemsSource = GruposSegmentacao;
        }
        internal void AplicarSegmentacaoConfigurada(Entidade entidade)
        {
            // Parametros is created on first use, and its Segmentacoes list keeps growing across
            // calls.
            if (Parametros == null)
            {
                Parametros = new ParametrosCheckin();
            }

            //Configura as segmentações no parâmetro
            foreach (var seg in GruposSegmentacao.Where(seg => seg.NaoAlterar || seg.NaoRemover || seg.NaoVisualizar))
            {
                // Each record is stamped with the logged-in user's creation ID and the current
                // time.
                var segmentacao = new Segmentacao()
                {
                    GrupoID = seg.GrupoID,
                    GrupoNome = seg.GrupoNome,
                    UsuarioIDCriacao = App.UsuarioLogado.UsuarioIDCriacao,
                    DataCriacao = DateTime.Now,
                    NaoAlterar = seg.NaoAlterar,
                    NaoRemover = seg.NaoRemover,
                    NaoVisualizar = seg.NaoVisualizar
                };

                // A group whose GrupoID is already listed is skipped, so its earlier flags stay
                // even if the grid has changed them since.
                if (Parametros.Segmentacoes.Where(item => item.GrupoID == segmentacao.GrupoID).FirstOrDefault() == null)
                {
                    Parametros.Segmentacoes.Add(segmentacao);
                } 
            }
            try
            {
                // Every accumulated record is sent, not only the ones added in this call; a
                // failure is shown to the user with the exception text and is not rethrown.
                SegmentacaoBO.Inserir(Parametros.Segmentacoes, entidade, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(Lang.Message("Inserido_Erro_na_segmentação_Erro_P0", ex.Message));
            }
        }
        internal void SetSegmentacoesCheckin(ParametrosCheckin parametros)
        {
            if (GruposSegmentacao == null)
            {
                return;
            }

            // Same conversion and GrupoID check as AplicarSegmentacaoConfigurada, but the records
            // go into the caller's parameters and nothing is saved.
            foreach (var seg in GruposSegmentacao.Where(seg => seg.NaoAlterar || seg.NaoRemover || seg.NaoVisualizar))
            {
                var segmentacao = new Segmentacao()
                {
                    GrupoID = seg.GrupoID,
                    GrupoNome = seg.GrupoNome,
                    UsuarioIDCriacao = App.UsuarioLogado.UsuarioIDCriacao,
                    DataCriacao = DateTime.Now,
                    NaoAlterar = seg.NaoAlterar,
                    NaoRemover = seg.NaoRemover,
                    NaoVisualizar = seg.NaoVisualizar
                };
                if (parametros.Segmentacoes.Where(item => item.GrupoID == segmentacao.GrupoID).FirstOrDefault() == null)
                {
                    parametros.Segmentacoes.Add(segmentacao);
                }
            }
        }
        #endregion
    }
}
