/*
 * Lets the user pick which model entity and link types to look for inside a map rectangle and
 * which data sources to search, then runs the search and collects deduplicated results. On load,
 * two trees are filled: one of entity and link types with checkboxes, and one of connections whose
 * checkboxes write straight into the shared App settings (App.PesquisarBaseCaseboard and each
 * temporary base's SelecionadoSessaoCaseboard). On confirm, the window checks that some source is
 * selected and collects the checked types. It then queries the Caseboard base and every selected
 * temporary base with the rectangle corners. Everything found is merged into the two public result
 * lists before the dialog closes with true.
 */
using GMap.NET;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Shared;
using _solrezo.Languages;
using _solrezo.Caseboard.BLL;
using System.Windows.Media.Animation;
using Grid = System.Windows.Controls.Grid;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class PesquisaEmArea : ChromelessWindow
    {
        #region Propriedades

        /// <summary>
        /// Map rectangle given by the constructor; only its top-left and bottom-right corners are
        /// used when searching.
        /// </summary>
        public RectLatLng AreaSelecionada;
        public TreeViewItem TviEntidade { get; set; } = new TreeViewItem();
        public TreeViewItem TviLigacao { get; set; } = new TreeViewItem();
        /// <summary>
        /// Accumulated across every searched source and filled only through
        /// ValidarEntidadeDuplicada, so each HashDiscriminadores appears once and the first source
        /// to return it wins.
        /// </summary>
        public List<Entidade> entidadesResultadoBusca = new List<Entidade>();
        /// <summary>
        /// Filled only through ValidarLigacaoDuplicada, which is called only in the temporary-base
        /// loop of btnConfirmar_Click.
        /// </summary>
        public List<Ligacao> ligacoesResultadoBusca = new List<Ligacao>();
        #endregion

        #region Construtor

        public PesquisaEmArea(RectLatLng areaSelecionada)
        {
            InitializeComponent();
            AreaSelecionada = areaSelecionada;
        }

        #endregion

        #region Eventos

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            TviEntidade.Header = new UCTreeViewItem(Lang.Label("Entidade"), "Entidade");
            TviLigacao.Header = new UCTreeViewItem(Lang.Label("Ligacao"), "Ligacao");
            // The type tree is built before the connection tree; the two do not depend on each
            // other.
            PopularTreeview();
            CarregarTreeViewFontesDeDados();
        }

        private void CarregarTreeViewFontesDeDados()
        {
            AdicionarConexaoCaseboard();
            AdicionarConexaoBancosTemporarios();
            AdicionarConexaoInteligenciaCompartilhada();
        }

        private void AdicionarConexaoCaseboard()
        {
            // The Tag holds the Ferramenta value that identifies the source kind of this group
            // node.
            var bancoCaseboard = new TreeViewItem() { Header = new UCTreeViewItem(Lang.Label("Base_de_Inteligencia"), "PesquisaVisual_Cor"), IsExpanded = true, Tag = Ferramenta.BancoDeInteligencia };
            tvConexoes.Items.Add(bancoCaseboard);

            UCTreeViewItemCheckBox conexCaseboard;
            // Uses the model's name as the label, falling back to the literal "Caseboard" when the
            // name is null or empty.
            if (!string.IsNullOrEmpty(App.Modelo.Nome))
            {
                conexCaseboard = new UCTreeViewItemCheckBox(App.Modelo.Nome, true, null);
            }
            else
            {
                conexCaseboard = new UCTreeViewItemCheckBox("Caseboard", true, null);
            }

            // The checkbox starts from the shared flag. Checked and Unchecked go to one handler,
            // which rewrites the flag from IsChecked, so the flag and the box stay in step.
            conexCaseboard.ckSelecionar.IsChecked = App.PesquisarBaseCaseboard;
            conexCaseboard.ckSelecionar.Checked += CkSelecionarConexaoCaseboard_Checked;
            conexCaseboard.ckSelecionar.Unchecked += CkSelecionarConexaoCaseboard_Checked;
            bancoCaseboard.Items.Add(conexCaseboard);
        }

        private void AdicionarConexaoBancosTemporarios()
        {
            var bancoTemporario = new TreeViewItem() { Header = new UCTreeViewItem(Lang.Label("Bases_Temporarias"), "BancoTemporario_Cor"), IsExpanded = true, Tag = Ferramenta.BancoTemporario };
            tvConexoes.Items.Add(bancoTemporario);

            foreach (var itemBancoTemporario in App.ConfiguracaoCaseboard.BancosTemporarios)
            {
                // The base's ID is passed so the check handler can find this base again by
                // matching the item's Tag.
                var conexBancoTemporario = new UCTreeViewItemCheckBox(itemBancoTemporario.Nome, itemBancoTemporario.SelecionadoSessaoCaseboard, itemBancoTemporario.ID);
                conexBancoTemporario.ckSelecionar.Checked += CkSelecionarConexaoBancoTemporario_Checked;
                conexBancoTemporario.ckSelecionar.Unchecked += CkSelecionarConexaoBancoTemporario_Checked;
                bancoTemporario.Items.Add(conexBancoTemporario);
            }
        }

        private void AdicionarConexaoInteligenciaCompartilhada()
        {
            // Only the group header is added here, with no checkable children, so this source
            // never takes part in ValidarConexoesSelecionadas or the search.
            var bancoInteligenciaCompartilhada = new TreeViewItem() { Header = new UCTreeViewItem(Lang.Label("Inteligencia_Compartilhada"), "BaseDeInteligenciaCompartilhada_Cor"), IsExpanded = true, Tag = Ferramenta.Colab };
            tvConexoes.Items.Add(bancoInteligenciaCompartilhada);
        }

        private void CkSelecionarConexaoCaseboard_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // IsChecked is nullable; only an explicit true sets the flag, and false or null
                // (indeterminate) clears it.
                if ((sender as CheckBox).IsChecked == true)
                {
                    App.PesquisarBaseCaseboard = true;
                }
                else
                {
                    App.PesquisarBaseCaseboard = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void CkSelecionarConexaoBancoTemporario_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The checkbox's Parent is taken as the tree item, and its Tag is cast to int to
                // find the matching temporary base by ID.
                var tviBancoTemporario = (sender as CheckBox).Parent as UCTreeViewItemCheckBox;

                var bancoTemporario = App.ConfiguracaoCaseboard.BancosTemporarios.FirstOrDefault(ban => ban.ID == (int)tviBancoTemporario.Tag);

                // The selection is written onto the shared configuration object, so it lasts
                // beyond this window and is what the search loop filters on.
                if (tviBancoTemporario.ckSelecionar.IsChecked == true)
                {
                    bancoTemporario.SelecionadoSessaoCaseboard = true;
                }
                else
                {
                    bancoTemporario.SelecionadoSessaoCaseboard = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void PopularTreeview()
        {
            try
            {
                // Entity types are listed sorted by display name, and each item carries its model
                // object for btnConfirmar_Click to read back. Every item starts checked.
                foreach (var Obj in App.Modelo.Entidades.OrderBy(x => x.NomeExibicao))
                {
                    TviEntidade.Items.Add(new TreeViewItem { Header = new UCTreeViewItemCheckBox(Obj.NomeExibicao, true, Obj) });
                }
                tvEntidadesLigacoes.Items.Add(TviEntidade);
                // Link types keep the model's order.
                foreach (LigacaoModelo Obj in App.Modelo.Ligacoes)
                {
                    TviLigacao.Items.Add(new TreeViewItem { Header = new UCTreeViewItemCheckBox(Obj.NomeExibicao, true, Obj) });
                }
                // The generic link is always appended last, after the model's own link types.
                TviLigacao.Items.Add(new TreeViewItem { Header = new UCTreeViewItemCheckBox(App.Modelo.LigacaoGenerica.NomeExibicao, true, App.Modelo.LigacaoGenerica) });
                tvEntidadesLigacoes.Items.Add(TviLigacao);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Validates the sources, collects the checked types, searches each selected source, and
        /// closes with true. On any exception, the message is shown and the window stays open with
        /// whatever results were already merged.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops here when no source is selected; the check itself has already shown the
                // warning.
                if (VerificarConformidadesDaPesquisa() == false)
                    return;

                var entidadesSelecionadas = new List<EntidadeModelo>();
                var ligacoesSelecionadas = new List<LigacaoModelo>();

                foreach (TreeViewItem tviEntidade in TviEntidade.Items)
                {
                    if ((tviEntidade.Header as UCTreeViewItemCheckBox).ckSelecionar.IsChecked == true)
                        entidadesSelecionadas.Add((tviEntidade.Header as UCTreeViewItemCheckBox).ckSelecionar.Tag as EntidadeModelo);
                }

                foreach (TreeViewItem tviLigacao in TviLigacao.Items)
                {
                    if ((tviLigacao.Header as UCTreeViewItemCheckBox).ckSelecionar.IsChecked == true)
                        ligacoesSelecionadas.Add((tviLigacao.Header as UCTreeViewItemCheckBox).ckSelecionar.Tag as LigacaoModelo);
                }

                // At least one entity or link type must be checked; otherwise an error is shown
                // and the dialog stays open.
                if (entidadesSelecionadas.Count > 0 || ligacoesSelecionadas.Count > 0)
                {
                    // Point.X holds latitude and Point.Y holds longitude. The same pair is passed
                    // to every search as upper-left and lower-right.
                    var pontoUpperLeft = new Point
                    {
                        X = AreaSelecionada.LocationTopLeft.Lat,
                        Y = AreaSelecionada.LocationTopLeft.Lng
                    };
                    var pontoLowerRigth = new Point
                    {
                        X = AreaSelecionada.LocationRightBottom.Lat,
                        Y = AreaSelecionada.LocationRightBottom.Lng
                    };

                    #region Pesquisar na base do Caseboard
                    // The Caseboard base is searched only when its flag is set, through
                    // App.ConfiguracaoCaseboard.Conexao.
                    if (App.PesquisarBaseCaseboard == true)
                    {
                        var entidadesRetorno = new List<Entidade>();
                        var ligacoesRetorno = new List<Ligacao>();

                        if (entidadesSelecionadas.Count > 0)
                        {
                            entidadesRetorno = EntidadeBO.RecuperarEntidadesPeloNomeDaTabelaELatitudeELongitude(entidadesSelecionadas, App.ConfiguracaoCaseboard.Conexao, App.UsuarioLogado, pontoUpperLeft, pontoLowerRigth);
                            ValidarEntidadeDuplicada(entidadesRetorno);
                        }

                        if (ligacoesSelecionadas.Count > 0)
                        {
                            ligacoesRetorno = LigacaoBO.RecuperarLigacoesPeloNomeDaTabelaELatitudeELongitude(ligacoesSelecionadas, App.ConfiguracaoCaseboard.Conexao, App.UsuarioLogado, pontoUpperLeft, pontoLowerRigth, App.Modelo);
                            var entidadesLigacoesRetorno = new List<Entidade>();
                            // Both endpoints of each returned link are gathered as entities. The
                            // merge runs after every link, but its hash check means an entity
                            // already merged is skipped, so each one is added once.
                            foreach (var ligacao in ligacoesRetorno)
                            {
                                entidadesLigacoesRetorno.Add(ligacao.EntidadeA);
                                entidadesLigacoesRetorno.Add(ligacao.EntidadeB);
                                ValidarEntidadeDuplicada(entidadesLigacoesRetorno);
                            }
                        }
                    }
                    #endregion

                    #region Pesquisar em todos os bancos temporarios selecionados
                    // Each temporary base checked in the connection tree is searched with the same
                    // type selections and rectangle. Its results are merged so that an item found
                    // in several bases is kept once.
                    foreach (var bancoTemporario in App.ConfiguracaoCaseboard.BancosTemporarios.Where(ban => ban.SelecionadoSessaoCaseboard == true))
                    {
                        var entidadesRetorno = new List<Entidade>();
                        var ligacoesRetorno = new List<Ligacao>();

                        if (entidadesSelecionadas.Count > 0)
                        {
                            entidadesRetorno = BancoTemporarioBO.RecuperarEntidadesPeloNomeDaTabelaELatitudeELongitude(entidadesSelecionadas, App.UsuarioLogado, bancoTemporario, pontoUpperLeft, pontoLowerRigth);
                            ValidarEntidadeDuplicada(entidadesRetorno);
                        }

                        if (ligacoesSelecionadas.Count > 0)
                        {
                            ligacoesRetorno = BancoTemporarioBO.RecuperarLigacoesPeloNomeDaTabelaELatitudeELongitude(ligacoesSelecionadas, App.UsuarioLogado, bancoTemporario, pontoUpperLeft, pontoLowerRigth, App.Modelo);
                            ValidarLigacaoDuplicada(ligacoesRetorno);
                        }
                    }
                    #endregion
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_Entidade_ou_Ligacao"), MessageBoxImagem.Erro);
                    return;
                }

                // Setting DialogResult to true also closes a window shown with ShowDialog, and it
                // signals that the result lists are ready.
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void ValidarLigacaoDuplicada(List<Ligacao> ligacoesRetorno)
        {
            // Scans the result list once for each incoming link. For example, with H1 already
            // stored and [H1, H2, H2] incoming, only the first H2 is added.
            foreach (var ligacao in ligacoesRetorno)
            {
                if (ligacoesResultadoBusca.FirstOrDefault(y => y.HashDiscriminadores == ligacao.HashDiscriminadores) == null)
                {
                    ligacoesResultadoBusca.Add(ligacao);
                }
            }
        }

        private void ValidarEntidadeDuplicada(List<Entidade> entidadesRetorno)
        {
            // Adds entities in Etiqueta order, skipping any whose HashDiscriminadores is already
            // stored. The same example applies: stored H1 plus incoming [H1, H2, H2] adds a single
            // H2.
            foreach (var entidade in entidadesRetorno.OrderBy(x => x.Etiqueta))
            {
                if (entidadesResultadoBusca.FirstOrDefault(y => y.HashDiscriminadores == entidade.HashDiscriminadores) == null)
                {
                    entidadesResultadoBusca.Add(entidade);
                }
            }
        }

        /// <summary>
        /// Checking the Entidade header box checks every entity type item; the handlers below work
        /// the same way for unchecking and for links.
        /// </summary>
        private void CheckBoxEntidade_Checked(object sender, RoutedEventArgs e)
        {
            if (TviEntidade.Items.Count > 0)
                foreach (var tviEntidade in TviEntidade.Items)
                {
                    ((tviEntidade as TreeViewItem).Header as UCTreeViewItemCheckBox).ckSelecionar.IsChecked = true;
                }
        }

        private void CheckBoxEntidade_Unchecked(object sender, RoutedEventArgs e)
        {
            if (TviEntidade.Items.Count > 0)
                foreach (var tviEntidade in TviEntidade.Items)
                {
                    ((tviEntidade as TreeViewItem).Header as UCTreeViewItemCheckBox).ckSelecionar.IsChecked = false;
                }
        }

        private void CheckBoxLigacao_Checked(object sender, RoutedEventArgs e)
        {
            if (TviLigacao.Items.Count > 0)
                foreach (var tviLigacao in TviLigacao.Items)
                {
                    ((tviLigacao as TreeViewItem).Header as UCTreeViewItemCheckBox).ckSelecionar.IsChecked = true;
                }
        }

        private void CheckBoxLigacao_Unchecked(object sender, RoutedEventArgs e)
        {
            if (TviLigacao.Items.Count > 0)
                foreach (var tviLigacao in TviLigacao.Items)
                {
                    ((tviLigacao as TreeViewItem).Header as UCTreeViewItemCheckBox).ckSelecionar.IsChecked = false;
                }
        }
        #endregion

        #region Métodos
        private bool VerificarConformidadesDaPesquisa()
        {
            if (ValidarConexoesSelecionadas() == false)
                return false;

            return true;
        }

        /// <summary>
        /// Passes if the Caseboard base or any temporary base is selected. Otherwise it shows a
        /// warning titled with the map label and returns false.
        /// </summary>
        private bool ValidarConexoesSelecionadas()
        {
            if (App.PesquisarBaseCaseboard)
                return true;

            if (App.ConfiguracaoCaseboard.BancosTemporarios.Any(con => con.SelecionadoSessaoCaseboard))
                return true;

            CbMessageBox.Show(Lang.Message("Nao_ha_nenhuma_conexao_selecionada_Selecione_pelo_menos_uma_conexao_antes_de_pesquisar"),
                                Lang.Label("Mapa"),
                                MessageBoxBotao.OK,
                                MessageBoxImagem.Aviso);
            return false;
        }
        #endregion
    }
}
