/*
 * Selects or deselects board entities and links according to how many links each origin entity
 * has. The constructor fills the name filter lists, and the button handler drives the rest. It
 * checks the options, then builds the origin entities, the destination entities and the origin
 * entities' links from the filter combo boxes. It passes them with the entered counts to one of
 * three counting filters and applies the returned entities, linked entities and links to the
 * board's selection. The Board given to the constructor is the state the handler reads and
 * changes, and the two key handlers at the end limit what can be typed into their text boxes.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class SBSelecaoComParametrosDeEntidade : UserControl
    {
        /// <summary>
        /// Board whose entities are read and whose selection is changed; it is assigned once in the
        /// constructor and used by the click handler and the two entity getters, so a null board
        /// only fails when the button is clicked, inside its catch.
        /// </summary>
        private Board Board;

        private TipoEntidade TipoEntidade { get; set; }

        /// <summary>
        /// Either name list may be null, in which case its combo boxes are not filled here; the
        /// lists are loaded before the board is stored because loading touches only the combo
        /// boxes.
        /// </summary>
        public SBSelecaoComParametrosDeEntidade(Board board, List<string> nomesEntidades, List<string> nomesLigacoes)
        {
            // Must run first: it creates the combo boxes that the two loaders below clear and
            // fill.
            InitializeComponent();

            if (nomesEntidades != null)
                AtualizarListaCheckBoxesEntidades(nomesEntidades);

            if (nomesLigacoes != null)
                AtualizarListaCheckBoxesLigacoes(nomesLigacoes);

            this.Board = board;
        }

        /// <summary>
        /// Refills both the origin and destination entity name filters with the same names, one
        /// ticked CheckBox per name; ticked means kept, so a fresh load filters nothing, and
        /// duplicate names give duplicate boxes.
        /// </summary>
        public void AtualizarListaCheckBoxesEntidades(List<String> nomesEntidades)
        {
            // previn erro de inserção de elementos.
            cbFiltroDeEntidadesDeOrigem.Items.Clear();
            // Clearing first makes repeated calls replace the lists instead of appending: calling
            // twice with two names leaves two items per combo, not four.
            cbFiltroDeEntidadesDeDestino.Items.Clear();

            // Sorted with the default, culture-aware string comparer, so the shown order does not
            // follow the order of the given list.
            foreach (string nome in nomesEntidades.OrderBy(nom => nom))
            {
                // Content holds the raw name because the filters later compare Content.ToString()
                // with the model display names; the resource lookups use as, which gives a null
                // brush or style when the found value is of another type.
                System.Windows.Controls.CheckBox checkBox = new System.Windows.Controls.CheckBox() { Content = nome, Background = System.Windows.Application.Current.Resources["AzulEscuroCaseboard"] as System.Windows.Media.SolidColorBrush, IsChecked = true, Height = 20.0, Style = System.Windows.Application.Current.Resources["MaterialDesignDarkCheckBox"] as System.Windows.Style };

                // The filter reads depend on this wrapping: they take the ComboBoxItem entries and
                // look only at those whose Content is a CheckBox.
                ComboBoxItem cbMemEntidade = new ComboBoxItem() { Content = checkBox };
                cbFiltroDeEntidadesDeOrigem.Items.Add(cbMemEntidade);
            }

            // Separate boxes are built for the destination combo because a WPF element can have
            // only one parent, so origin and destination ticks are independent.
            foreach (string nome in nomesEntidades.OrderBy(nom => nom))
            {
                System.Windows.Controls.CheckBox checkBox = new System.Windows.Controls.CheckBox() { Content = nome, Background = System.Windows.Application.Current.Resources["AzulEscuroCaseboard"] as System.Windows.Media.SolidColorBrush, IsChecked = true, Height = 20.0, Style = System.Windows.Application.Current.Resources["MaterialDesignDarkCheckBox"] as System.Windows.Style };

                ComboBoxItem cbMemEntidade = new ComboBoxItem() { Content = checkBox };
                cbFiltroDeEntidadesDeDestino.Items.Add(cbMemEntidade);
            }
        }

        /// <summary>
        /// Same scheme for link names: one ticked box per name, compared later with each link
        /// model's display name in GetLigacoesVisuais.
        /// </summary>
        public void AtualizarListaCheckBoxesLigacoes(List<String> nomesLigacoes)
        {
            // previn erro de inserção de elementos.
            cbFiltroDeLigacoes.Items.Clear();

            foreach (string nome in nomesLigacoes.OrderBy(nom => nom))
            {
                System.Windows.Controls.CheckBox checkBox = new System.Windows.Controls.CheckBox() { Content = nome, Background = System.Windows.Application.Current.Resources["AzulEscuroCaseboard"] as System.Windows.Media.SolidColorBrush, IsChecked = true, Height = 20.0, Style = System.Windows.Application.Current.Resources["MaterialDesignDarkCheckBox"] as System.Windows.Style };

                ComboBoxItem cbMemLigacao = new ComboBoxItem() { Content = checkBox };
                cbFiltroDeLigacoes.Items.Add(cbMemLigacao);
            }
        }

        /// <summary>
        /// Runs the whole selection pass; any exception thrown here, such as a count that fails to
        /// parse, is caught below and its message shown.
        /// </summary>
        private void Button_click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // At least one of the three outputs (origin entities, links, linked entities) must
                // be chosen, or nothing would be applied; an indeterminate box is not false here
                // and so avoids the warning.
                if (cbEntidades.IsChecked == false && cbLigacoes.IsChecked == false && cbEntidadesLigadas.IsChecked == false)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_uma_das_opcoes_no_item_3_das_configuracoes_antes_de_continuar"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // At least one count is required because every filter treats an empty box as
                // absent, and with exact, minimum and maximum all -1 no count passes: the last
                // test would need count <= -1.
                if (string.IsNullOrEmpty(tbExato.Text) && string.IsNullOrEmpty(tbMinimo.Text) && string.IsNullOrEmpty(tbMaximo.Text))
                {
                    CbMessageBox.Show(Lang.Message("Preencha_um_dos_campos_no_item_4_das_copnfiguracoes_antes_de_continuar"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // Obtém o status de cada filtro, se tudo estiver desmarcado é para retirar as entidades da lista.
                // Filtro por nome
                bool filtrarPorNomeOrigem = cbFiltroDeEntidadesDeOrigem.Items.OfType<ComboBoxItem>().Where(cb => cb.Content is System.Windows.Controls.CheckBox).Select(cb => cb.Content as System.Windows.Controls.CheckBox).Any(cb => cb.IsChecked == false);

                // Filtro por Tipo de entidade.
                bool filtrarPorTipoOrigem = cbFiltroDeTipoDeEntidadeDeOrigem.Items.OfType<ComboBoxItem>().Where(cb => cb.Content is System.Windows.Controls.CheckBox).Select(cb => cb.Content as System.Windows.Controls.CheckBox).Any(cb => cb.IsChecked == false);

                // Filtro por nome
                bool filtrarPorNomeDestino = cbFiltroDeEntidadesDeDestino.Items.OfType<ComboBoxItem>().Where(cb => cb.Content is System.Windows.Controls.CheckBox).Select(cb => cb.Content as System.Windows.Controls.CheckBox).Any(cb => cb.IsChecked == false);

                // Filtro por Tipo de entidade.
                bool filtrarPorTipoDestino = cbFiltroDeTipoDeEntidadeDeDestino.Items.OfType<ComboBoxItem>().Where(cb => cb.Content is System.Windows.Controls.CheckBox).Select(cb => cb.Content as System.Windows.Controls.CheckBox).Any(cb => cb.IsChecked == false);

                // Each flag is true only when at least one box in its combo is unticked (IsChecked
                // == false); with every box ticked the matching pass is skipped and the full list
                // kept.
                bool filtrarPorLigacao = cbFiltroDeLigacoes.Items.OfType<ComboBoxItem>().Where(cb => cb.Content is System.Windows.Controls.CheckBox).Select(cb => cb.Content as System.Windows.Controls.CheckBox).Any(cb => cb.IsChecked == false);

                // Filtrar por direção de ligação.
                bool filtrarPorDirecaoDaLigacao = cbFiltroDeDirecaoDaLigacao.Items.OfType<ComboBoxItem>().Where(cb => cb.Content is System.Windows.Controls.CheckBox).Select(cb => cb.Content as System.Windows.Controls.CheckBox).Any(cb => cb.IsChecked == false);

                // Filtra as entidades de origem.
                List<EntidadeVisual> entidadesVisuaisDisponiveisOrigens = GetEntidadesOrigem(filtrarPorNomeOrigem, filtrarPorTipoOrigem);

                // Destinations always come from every entity on the board, whatever the source
                // option, while origins may be limited to the current selection.
                List<EntidadeVisual> entidadesVisuaisDisponiveisDestino = GetEntidadesDestino(filtrarPorNomeDestino, filtrarPorTipoDestino);

                // Filtra as ligacoes visuais disponíveis.
                List<LigacaoVisual> ligacoesVisuaisDisponiveis = GetLigacoesVisuais(entidadesVisuaisDisponiveisOrigens, filtrarPorLigacao, filtrarPorDirecaoDaLigacao);

                // -1 marks an empty box; the filters test < 0 or >= 0 to tell an absent bound from
                // a given one. Text such as "abc" raises FormatException and "99999999999" raises
                // OverflowException, both shown by the catch below.
                int valorExato = !string.IsNullOrEmpty(tbExato.Text) ? Convert.ToInt32(tbExato.Text) : -1;
                int valorMinimo = !string.IsNullOrEmpty(tbMinimo.Text) ? Convert.ToInt32(tbMinimo.Text) : -1;
                int valorMaximo = !string.IsNullOrEmpty(tbMaximo.Text) ? Convert.ToInt32(tbMaximo.Text) : -1;

                // Operação de filtragem.
                (List<EntidadeVisual> listaEntidadesVisuaisFiltradas, List<EntidadeVisual> listaEntidadesLigadasVisuais, List<LigacaoVisual> listaLigacoesVisuaisFiltradas) result;
                // Index 0 counts an origin's qualifying links, index 1 counts links per
                // neighbouring entity, and any other index, including -1 for no selection, counts
                // distinct neighbouring entities.
                if (cbTipoDeFiltro.SelectedIndex == 0)
                {
                    result = FiltrarPorLigacoes(valorExato, valorMinimo, valorMaximo, entidadesVisuaisDisponiveisOrigens, entidadesVisuaisDisponiveisDestino, ligacoesVisuaisDisponiveis);
                }
                else if (cbTipoDeFiltro.SelectedIndex == 1)
                {
                    result = FiltrarPorLigacoesComAMesmaEntidade(valorExato, valorMinimo, valorMaximo, entidadesVisuaisDisponiveisOrigens, entidadesVisuaisDisponiveisDestino, ligacoesVisuaisDisponiveis);
                }
                else
                {
                    result = FiltrarPorEntidadesLigadas(valorExato, valorMinimo, valorMaximo, entidadesVisuaisDisponiveisOrigens, entidadesVisuaisDisponiveisDestino, ligacoesVisuaisDisponiveis);
                }

                // Acao de retirar as entidades.
                if (cbAcao.SelectedIndex == 0)
                {
                    // Action 0 replaces the selection: it is cleared here and the results added
                    // below. The origin list was already copied from the old selection by ToList
                    // and all results computed, so clearing now does not change them.
                    this.Board.RetirarSelecaoTodos(true, true);
                }

                // Ver se tem entidades para colocar ou retirar.
                if (cbEntidades.IsChecked == true)
                {
                    if (cbAcao.SelectedIndex == 0)
                    {
                        // Actions 0 and 1 both add; only the clearing above tells them apart, and
                        // an index other than 0, 1 or 2 leaves the selection as it is.
                        this.Board.AdicionarASelecao(result.listaEntidadesVisuaisFiltradas); ;
                    }
                    else if (cbAcao.SelectedIndex == 1)
                    {
                        this.Board.AdicionarASelecao(result.listaEntidadesVisuaisFiltradas);
                    }
                    else if (cbAcao.SelectedIndex == 2)
                    {
                        this.Board.RemoverDaSelecao(result.listaEntidadesVisuaisFiltradas);
                    }
                }

                // Links actually sent to the board: hidden filtered links are swapped for visible
                // links between the same pair of entities, so something visible is selected when
                // only a hidden link matched.
                List<LigacaoVisual> ligacoesParaAdicionarRetirar = new();

                // Verificação para ajudar o usuário a identificar que existem ligações para serem exibidas, mas só acontece com ligação multipla
                foreach (LigacaoVisual ligacao in result.listaLigacoesVisuaisFiltradas)
                {
                    // Visible filtered links go straight into the list; hidden ones are
                    // represented only by the visible counterparts found below.
                    if (ligacao.Visivel == false)
                    {
                        // Searches the links of the hidden link's A end for visible links with the
                        // same direction whose A or B end carries the Guid of the hidden link's B
                        // entity. Example: a hidden A–B link and a visible A–B link with the same
                        // direction yield the visible one; with no such link nothing replaces the
                        // hidden one.
                        List<LigacaoVisual> ligacoesHabilitadas = ligacao.EntidadeVisualA.LigacoesVisuais.Where(lig => (lig.EntidadeVisualA.Entidade.Guid == ligacao.EntidadeVisualB.Entidade.Guid ||
                                                                                                                       lig.EntidadeVisualB.Entidade.Guid == ligacao.EntidadeVisualB.Entidade.Guid) &&
                                                                                                                       lig.Ligacao.Direcao == ligacao.Ligacao.Direcao &&
                                                                                                                       lig.Visivel == true).ToList();

                        if (ligacoesHabilitadas.Any() == true)
                        {
                            foreach (LigacaoVisual ligacaoVisualVisivel in ligacoesHabilitadas)
                            {
                                // Replacements are added once per Ligacao.Guid, since several
                                // hidden links between the same pair find the same visible links.
                                if (ligacoesParaAdicionarRetirar.Any(lig => lig.Ligacao.Guid == ligacaoVisualVisivel.Ligacao.Guid) == false)
                                {
                                    ligacoesParaAdicionarRetirar.Add(ligacaoVisualVisivel);
                                }
                            }
                        }
                    }
                    else
                    {
                        ligacoesParaAdicionarRetirar.Add(ligacao);
                    }
                }

                // Ver se tem ligações para colocar ou retirar.
                if (cbLigacoes.IsChecked == true)
                {
                    // Links follow the same action mapping as the entities above: 0 and 1 add to
                    // the selection, 2 removes.
                    if (cbAcao.SelectedIndex == 0)
                    {
                        this.Board.AdicionarASelecao(ligacoesParaAdicionarRetirar);
                    }
                    else if (cbAcao.SelectedIndex == 1)
                    {
                        this.Board.AdicionarASelecao(ligacoesParaAdicionarRetirar);
                    }
                    else if (cbAcao.SelectedIndex == 2)
                    {
                        this.Board.RemoverDaSelecao(ligacoesParaAdicionarRetirar);
                    }
                }

                // Ver se tem entidades ligadas para colocar ou retirar.
                if (cbEntidadesLigadas.IsChecked == true)
                {
                    // The linked entities are the far ends gathered by the chosen mode, applied
                    // with the same action mapping.
                    if (cbAcao.SelectedIndex == 0)
                    {
                        this.Board.AdicionarASelecao(result.listaEntidadesLigadasVisuais); ;
                    }
                    else if (cbAcao.SelectedIndex == 1)
                    {
                        this.Board.AdicionarASelecao(result.listaEntidadesLigadasVisuais);
                    }
                    else if (cbAcao.SelectedIndex == 2)
                    {
                        this.Board.RemoverDaSelecao(result.listaEntidadesLigadasVisuais);
                    }
                }
            }
            catch (Exception exception)
            {
                // Only the message is shown; selection changes made before the exception stay, and
                // the steps after it are not run.
                CbMessageBox.Show(exception.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Origin entities: the chosen source, then the type pass, then the name pass, each keeping
        /// only entities not excluded by an unticked box; every pass builds a new list, so the
        /// board's own collections are not altered here.
        /// </summary>
        private List<EntidadeVisual> GetEntidadesOrigem(bool filtrarNome, bool filtrarTipo)
        {
            // cbFonte index 0 takes every board entity; any other index, including -1, takes only
            // the selected ones.
            List<EntidadeVisual> entidadesVisuaisDisponiveis;

            // Vai buscar todas as entidades existentes.
            if (cbFonte.SelectedIndex == 0)
            {
                entidadesVisuaisDisponiveis = this.Board.GetEntidadesVisuais().ToList();
            }
            // Busca só as entidades selecionadas.
            else
            {
                entidadesVisuaisDisponiveis = this.Board.GetEntidadesVisuaisSelecionadas().ToList();
            }

            // Both passes only remove items, so running the type pass before the name pass does
            // not change the result.
            if (filtrarTipo == true)
            {
                // Filtra pelo tipo de entidade.
                foreach (var item in cbFiltroDeTipoDeEntidadeDeOrigem.Items.OfType<ComboBoxItem>().Where(cb => cb.Content is System.Windows.Controls.CheckBox).Select(cb => cb.Content as System.Windows.Controls.CheckBox))
                {
                    // Only boxes whose Tag holds a TipoEntidade take part; a box with any other
                    // Tag, or none, gives null and is ignored.
                    TipoEntidade? tipoEntidade = item.Tag as TipoEntidade?;
                    if (tipoEntidade.HasValue)
                    {
                        switch (tipoEntidade.Value)
                        {
                            case TipoEntidade.Icone:
                                // An unticked type box drops every entity of that type, a ticked
                                // one leaves the list as is; types outside these four cases are
                                // not removed by this pass.
                                entidadesVisuaisDisponiveis = item.IsChecked == false ? entidadesVisuaisDisponiveis.Where(ent => ent.TipoDeEntidade != TipoEntidade.Icone).ToList() : entidadesVisuaisDisponiveis;
                                break;

                            case TipoEntidade.LinhaDeTema:
                                entidadesVisuaisDisponiveis = item.IsChecked == false ? entidadesVisuaisDisponiveis.Where(ent => ent.TipoDeEntidade != TipoEntidade.LinhaDeTema).ToList() : entidadesVisuaisDisponiveis;
                                break;

                            case TipoEntidade.CaixaDeEvento:
                                entidadesVisuaisDisponiveis = item.IsChecked == false ? entidadesVisuaisDisponiveis.Where(ent => ent.TipoDeEntidade != TipoEntidade.CaixaDeEvento).ToList() : entidadesVisuaisDisponiveis;
                                break;

                            case TipoEntidade.FormaGeometrica:
                                entidadesVisuaisDisponiveis = item.IsChecked == false ? entidadesVisuaisDisponiveis.Where(ent => ent.TipoDeEntidade != TipoEntidade.FormaGeometrica).ToList() : entidadesVisuaisDisponiveis;
                                break;
                        }
                    }
                }
            }

            // Filtra primeiro os CheckBox que estão marcados para serem filtrados.
            if (filtrarNome == true)
            {
                // Each unticked name removes its entities in its own pass: with names A and B
                // unticked, two successive Where passes run.
                foreach (var cbEntidadeOrigem in cbFiltroDeEntidadesDeOrigem.Items.OfType<ComboBoxItem>().Where(cb => cb.Content is System.Windows.Controls.CheckBox).Select(cb => cb.Content as System.Windows.Controls.CheckBox))
                {
                    // Tested with != true, so an indeterminate box also excludes its name, but
                    // only when the flag is set, and the flag is set only by a box that is
                    // IsChecked == false.
                    if (cbEntidadeOrigem.IsChecked != true)
                    {
                        // Names are matched on the display name of the entity's model, and every
                        // entity with that display name is removed.
                        entidadesVisuaisDisponiveis = entidadesVisuaisDisponiveis.Where(ent => ent.Entidade.EntidadeModelo.NomeExibicao != cbEntidadeOrigem.Content.ToString()).ToList();
                    }
                }
            }

            return entidadesVisuaisDisponiveis;
        }

        /// <summary>
        /// The links of the origin entities, less those whose link name or direction is unticked in
        /// the link filters (a direction box carries its direction in Tag, or else as its text).
        /// </summary>
        private List<LigacaoVisual> GetLigacoesVisuais(List<EntidadeVisual> entidadesOrigem, bool filtrarLigacao, bool filtrarDirecao)
        {
            // A link between two origin entities appears in both entities' lists; Distinct keeps
            // it once, using the link type's equality.
            List<LigacaoVisual> ligacoesVisuais = entidadesOrigem.SelectMany(ent => ent.LigacoesVisuais).Distinct().ToList();
            // Local helper returning the boxes of a filter combo that are not ticked;
            // indeterminate counts as not ticked, and items whose Content is not a CheckBox are
            // skipped.
            IEnumerable<System.Windows.Controls.CheckBox> Desmarcados(ComboBox filtro) => filtro.Items.OfType<ComboBoxItem>()
                .Select(cb => cb.Content as System.Windows.Controls.CheckBox).Where(cb => cb != null && cb.IsChecked != true);
            if (filtrarLigacao)
            {
                List<string> nomes = Desmarcados(cbFiltroDeLigacoes).Select(cb => cb.Content.ToString()).ToList();
                ligacoesVisuais = ligacoesVisuais.Where(lig => !nomes.Contains(lig.Ligacao.LigacaoModelo.NomeExibicao)).ToList();
            }
            if (filtrarDirecao)
            {
                // Directions are compared as strings with Contains, so the box value must equal
                // the link's Direcao exactly, case included.
                List<string> direcoes = Desmarcados(cbFiltroDeDirecaoDaLigacao).Select(cb => (cb.Tag ?? cb.Content).ToString()).ToList();
                ligacoesVisuais = ligacoesVisuais.Where(lig => !direcoes.Contains(lig.Ligacao.Direcao)).ToList();
            }
            return ligacoesVisuais;
        }

        /// <summary>
        /// Same type and name passes as GetEntidadesOrigem but on the destination combos, starting
        /// from every board entity.
        /// </summary>
        private List<EntidadeVisual> GetEntidadesDestino(bool filtrarNome, bool filtrarTipo)
        {
            // ToList copies the board's enumeration so the Where passes below work on a list of
            // their own.
            List<EntidadeVisual> entidadesVisuaisDisponiveis = this.Board.GetEntidadesVisuais().ToList();

            if (filtrarTipo == true)
            {
                // Filtra pelo tipo de entidade.
                foreach (var item in cbFiltroDeTipoDeEntidadeDeDestino.Items.OfType<ComboBoxItem>().Where(cb => cb.Content is System.Windows.Controls.CheckBox).Select(cb => cb.Content as System.Windows.Controls.CheckBox))
                {
                    // Same Tag rule as the origin pass: only boxes tagged with a TipoEntidade are
                    // read.
                    TipoEntidade? tipoEntidade = item.Tag as TipoEntidade?;
                    if (tipoEntidade.HasValue)
                    {
                        switch (tipoEntidade.Value)
                        {
                            case TipoEntidade.Icone:
                                entidadesVisuaisDisponiveis = item.IsChecked == false ? entidadesVisuaisDisponiveis.Where(ent => ent.TipoDeEntidade != TipoEntidade.Icone).ToList() : entidadesVisuaisDisponiveis;
                                break;

                            case TipoEntidade.LinhaDeTema:
                                entidadesVisuaisDisponiveis = item.IsChecked == false ? entidadesVisuaisDisponiveis.Where(ent => ent.TipoDeEntidade != TipoEntidade.LinhaDeTema).ToList() : entidadesVisuaisDisponiveis;
                                break;

                            case TipoEntidade.CaixaDeEvento:
                                entidadesVisuaisDisponiveis = item.IsChecked == false ? entidadesVisuaisDisponiveis.Where(ent => ent.TipoDeEntidade != TipoEntidade.CaixaDeEvento).ToList() : entidadesVisuaisDisponiveis;
                                break;

                            case TipoEntidade.FormaGeometrica:
                                entidadesVisuaisDisponiveis = item.IsChecked == false ? entidadesVisuaisDisponiveis.Where(ent => ent.TipoDeEntidade != TipoEntidade.FormaGeometrica).ToList() : entidadesVisuaisDisponiveis;
                                break;
                        }
                    }
                }
            }

            // Filtra primeiro os CheckBox que estão marcados para serem filtrados.
            if (filtrarNome == true)
            {
                foreach (var cbEntidadeDestino in cbFiltroDeEntidadesDeDestino.Items.OfType<ComboBoxItem>().Where(cb => cb.Content is System.Windows.Controls.CheckBox).Select(cb => cb.Content as System.Windows.Controls.CheckBox))
                {
                    // Matched against the model display name as in the origin filter, so unticking
                    // one name removes every destination entity sharing it.
                    if (cbEntidadeDestino.IsChecked != true)
                    {
                        entidadesVisuaisDisponiveis = entidadesVisuaisDisponiveis.Where(ent => ent.Entidade.EntidadeModelo.NomeExibicao != cbEntidadeDestino.Content.ToString()).ToList();
                    }
                }
            }

            return entidadesVisuaisDisponiveis;
        }

        /// <summary>
        /// Mode 0 counts, for each origin, its links that are available and lead to a destination
        /// entity, and keeps the origin when that count meets the exact or minimum/maximum bounds.
        /// It returns kept origins, the entities at the far ends of their counted links, and those
        /// links, each list without repeats.
        /// </summary>
        private (List<EntidadeVisual>, List<EntidadeVisual>, List<LigacaoVisual>) FiltrarPorLigacoes(int valorExato, int valorMinimo, int valorMaximo, List<EntidadeVisual> entidadesVisuaisOrigem, List<EntidadeVisual> entidadesVisuaisDestino, List<LigacaoVisual> ligacoesVisuaisDisponiveis)
        {
            // Result lists start empty, so an empty origin list returns three empty lists and the
            // click then changes nothing beyond the optional clearing.
            List<EntidadeVisual> listaEntidadesVisuaisFiltradas = new();
            List<EntidadeVisual> listaEntidadesLigadasVisuais = new();
            List<LigacaoVisual> listaLigacoesVisuaisFiltradas = new();

            // Start Primeiro filtro
            foreach (EntidadeVisual entidadeVisualOrigem in entidadesVisuaisOrigem)
            {
                // Pruning on the origin's total link count: counted links are a subset of them, so
                // with minimum 3 an origin with 2 links is skipped before any link is examined;
                // the exact value is pruned the same way.
                if (valorMinimo < 0 || entidadeVisualOrigem.LigacoesVisuais.Count >= valorMinimo)
                {
                    if (valorExato < 0 || entidadeVisualOrigem.LigacoesVisuais.Count >= valorExato)
                    {
                        // Rebuilt for each origin; it holds only that origin's counted links.
                        List<LigacaoVisual> ligacoesDisponiveis = new();

                        // Faz a filtragem das possíveis ligações.
                        foreach (LigacaoVisual ligacaoVisual in entidadeVisualOrigem.LigacoesVisuais)
                        {
                            // A link counts when it is in the available list and its other end is
                            // a destination: B when the origin is the A end, otherwise A.
                            if (ligacoesVisuaisDisponiveis.Contains(ligacaoVisual) == true &&
                                ((entidadeVisualOrigem == ligacaoVisual.EntidadeVisualA && entidadesVisuaisDestino.Contains(ligacaoVisual.EntidadeVisualB)) || (entidadeVisualOrigem != ligacaoVisual.EntidadeVisualA && entidadesVisuaisDestino.Contains(ligacaoVisual.EntidadeVisualA))))
                            {
                                ligacoesDisponiveis.Add(ligacaoVisual);
                            }
                        }

                        // Verifica se a presença de ligações.
                        if (ligacoesDisponiveis.Count != 0)
                        {
                            // Verifica as condições do filtro.
                            bool ConditionsSucess = false;

                            // Exact wins when it matches, otherwise the bounds decide: exact 2
                            // with 2 counted links passes; exact 2 with 3 fails, since min and max
                            // are -1 and the last test needs 3 <= -1; exact 3 with min 1 and 5
                            // links passes through the minimum-only branch.
                            if (valorExato >= 0 && ligacoesDisponiveis.Count == valorExato)
                            {
                                ConditionsSucess = true;
                            }
                            else if (valorMinimo >= 0 && valorMaximo < 0 && ligacoesDisponiveis.Count >= valorMinimo)
                            {
                                ConditionsSucess = true;
                            }
                            else if (valorMinimo < 0 && valorMaximo >= 0 && ligacoesDisponiveis.Count <= valorMaximo)
                            {
                                ConditionsSucess = true;
                            }
                            else if (ligacoesDisponiveis.Count >= valorMinimo && ligacoesDisponiveis.Count <= valorMaximo)
                            {
                                // Reached with both bounds set or when an earlier branch failed:
                                // min 2, max 5 and 4 links passes, while 6 links fails.
                                ConditionsSucess = true;
                            }

                            if (ConditionsSucess == true)
                            {
                                listaEntidadesVisuaisFiltradas.Add(entidadeVisualOrigem);

                                foreach (LigacaoVisual ligacaoVisualFiltrada in ligacoesDisponiveis)
                                {
                                    // A link between two kept origins is met twice; this check
                                    // records it and its far end only the first time.
                                    if (listaLigacoesVisuaisFiltradas.Contains(ligacaoVisualFiltrada) == false)
                                    {
                                        listaLigacoesVisuaisFiltradas.Add(ligacaoVisualFiltrada);

                                        // The linked entity is the link's end opposite the origin,
                                        // added once however many links reach it.
                                        if (entidadeVisualOrigem == ligacaoVisualFiltrada.EntidadeVisualA)
                                        {
                                            if (listaEntidadesLigadasVisuais.Contains(ligacaoVisualFiltrada.EntidadeVisualB) == false)
                                            {
                                                listaEntidadesLigadasVisuais.Add(ligacaoVisualFiltrada.EntidadeVisualB);
                                            }
                                        }
                                        else
                                        {
                                            if (listaEntidadesLigadasVisuais.Contains(ligacaoVisualFiltrada.EntidadeVisualA) == false)
                                            {
                                                listaEntidadesLigadasVisuais.Add(ligacaoVisualFiltrada.EntidadeVisualA);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return (listaEntidadesVisuaisFiltradas, listaEntidadesLigadasVisuais, listaLigacoesVisuaisFiltradas);
        }

        /// <summary>
        /// Mode 1 works like mode 0 but, after counting, groups the counted links by the Guid of
        /// their other end and tests each group's size against the bounds. Example: origin X with
        /// three links to Y, one to Z and exact 3 keeps X, adds Y as a linked entity and records
        /// the three X–Y links; the Z group fails.
        /// </summary>
        private (List<EntidadeVisual>, List<EntidadeVisual>, List<LigacaoVisual>) FiltrarPorLigacoesComAMesmaEntidade(int valorExato, int valorMinimo, int valorMaximo, List<EntidadeVisual> entidadesVisuaisOrigem, List<EntidadeVisual> entidadesVisuaisDestino, List<LigacaoVisual> ligacoesVisuaisDisponiveis)
        {
            List<EntidadeVisual> listaEntidadesVisuaisFiltradas = new();
            List<EntidadeVisual> listaEntidadesLigadasVisuais = new();
            List<LigacaoVisual> listaLigacoesVisuaisFiltradas = new();

            // Start Primeiro filtro
            foreach (EntidadeVisual entidadeVisualOrigem in entidadesVisuaisOrigem)
            {
                if (valorMinimo < 0 || entidadeVisualOrigem.LigacoesVisuais.Count >= valorMinimo)
                {
                    if (valorExato < 0 || entidadeVisualOrigem.LigacoesVisuais.Count >= valorExato)
                    {
                        List<LigacaoVisual> ligacoesDisponiveis = new();

                        // Faz a filtragem das possíveis ligações.
                        foreach (LigacaoVisual ligacaoVisual in entidadeVisualOrigem.LigacoesVisuais)
                        {
                            if (ligacoesVisuaisDisponiveis.Contains(ligacaoVisual) == true &&
                                ((entidadeVisualOrigem == ligacaoVisual.EntidadeVisualA && entidadesVisuaisDestino.Contains(ligacaoVisual.EntidadeVisualB)) || (entidadeVisualOrigem != ligacaoVisual.EntidadeVisualA && entidadesVisuaisDestino.Contains(ligacaoVisual.EntidadeVisualA))))
                            {
                                ligacoesDisponiveis.Add(ligacaoVisual);
                            }
                        }

                        // Verifica se a presença de ligações.
                        if (ligacoesDisponiveis.Count != 0)
                        {
                            // Second pruning, now on the counted links: no group can hold more
                            // links than were counted.
                            if (valorMinimo < 0 || ligacoesDisponiveis.Count >= valorMinimo)
                            {
                                if (valorExato < 0 || ligacoesDisponiveis.Count >= valorExato)
                                {
                                    // Start Segundo filtro - Filtra pelo número de ligações com a mesma entidade de destino.
                                    Dictionary<string, List<LigacaoVisual>> entidadesLigadas = new();

                                    // Every counted link lands in a group, because the Contains
                                    // test here is the same one used when counting.
                                    foreach (LigacaoVisual ligacaoVisual in ligacoesDisponiveis)
                                    {
                                        if (entidadeVisualOrigem == ligacaoVisual.EntidadeVisualA)
                                        {
                                            if (entidadesVisuaisDestino.Contains(ligacaoVisual.EntidadeVisualB))
                                            {
                                                // Groups are keyed by the entity's Guid string, so
                                                // two visual entities with the same Guid share one
                                                // group.
                                                if (entidadesLigadas.ContainsKey(ligacaoVisual.EntidadeVisualB.Entidade.Guid))
                                                {
                                                    entidadesLigadas[ligacaoVisual.EntidadeVisualB.Entidade.Guid].Add(ligacaoVisual);
                                                }
                                                else
                                                {
                                                    entidadesLigadas.Add(ligacaoVisual.EntidadeVisualB.Entidade.Guid, new List<LigacaoVisual>() { ligacaoVisual });
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (entidadesVisuaisDestino.Contains(ligacaoVisual.EntidadeVisualA))
                                            {
                                                if (entidadesLigadas.ContainsKey(ligacaoVisual.EntidadeVisualA.Entidade.Guid))
                                                {
                                                    entidadesLigadas[ligacaoVisual.EntidadeVisualA.Entidade.Guid].Add(ligacaoVisual);
                                                }
                                                else
                                                {
                                                    entidadesLigadas.Add(ligacaoVisual.EntidadeVisualA.Entidade.Guid, new List<LigacaoVisual>() { ligacaoVisual });
                                                }
                                            }
                                        }
                                    }

                                    if (entidadesLigadas.Count != 0)
                                    {
                                        // Each neighbour group is tested on its own, so an origin
                                        // can pass for one neighbour and fail for another.
                                        foreach (KeyValuePair<string, List<LigacaoVisual>> entidadeLigada in entidadesLigadas)
                                        {
                                            // Verifica as condições do filtro.
                                            bool ConditionsSucess = false;

                                            // Vejo se a quantidade de Ligações com a mesma Entidade está dentro do número exato.
                                            if (valorExato >= 0 && entidadeLigada.Value.Count == valorExato)
                                            {
                                                ConditionsSucess = true;
                                            }
                                            // Vejo se a quantidade de Ligações com a mesma Entidade é maior ou igual a número minimo.
                                            else if (valorMinimo >= 0 && valorMaximo < 0 && entidadeLigada.Value.Count >= valorMinimo)
                                            {
                                                ConditionsSucess = true;
                                            }
                                            // Vejo se a quantidade de Ligações com a mesma Entidade é menor ou igual que o número máximo.
                                            else if (valorMinimo < 0 && valorMaximo >= 0 && entidadeLigada.Value.Count <= valorMaximo)
                                            {
                                                ConditionsSucess = true;
                                            }
                                            // Vejo se a quantidade de Ligações com a mesma Entidade está entre os números mínimo e máximo.
                                            else if (entidadeLigada.Value.Count >= valorMinimo && entidadeLigada.Value.Count <= valorMaximo)
                                            {
                                                ConditionsSucess = true;
                                            }

                                            if (ConditionsSucess == true)
                                            {
                                                // The origin is added once per passing group, so
                                                // with two passing neighbours it appears twice in
                                                // the returned list.
                                                listaEntidadesVisuaisFiltradas.Add(entidadeVisualOrigem);

                                                // The key is mapped back to a destination entity by
                                                // Guid; the first match is used, and when none is
                                                // found no linked entity is added though the group's
                                                // links still are.
                                                EntidadeVisual entidadeVisualEncontrada = entidadesVisuaisDestino.FirstOrDefault(ent => ent.Entidade.Guid == entidadeLigada.Key);

                                                if (entidadeVisualEncontrada != null)
                                                {
                                                    if (listaEntidadesLigadasVisuais.Contains(entidadeVisualEncontrada) == false)
                                                    {
                                                        listaEntidadesLigadasVisuais.Add(entidadeVisualEncontrada);
                                                    }
                                                }

                                                // Only the links of the passing group are recorded,
                                                // not every counted link of the origin.
                                                foreach (LigacaoVisual ligacaoVisualFiltrada in entidadeLigada.Value)
                                                {
                                                    if (listaLigacoesVisuaisFiltradas.Contains(ligacaoVisualFiltrada) == false)
                                                    {
                                                        listaLigacoesVisuaisFiltradas.Add(ligacaoVisualFiltrada);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return (listaEntidadesVisuaisFiltradas, listaEntidadesLigadasVisuais, listaLigacoesVisuaisFiltradas);
        }

        /// <summary>
        /// Mode 2 counts the distinct entities an origin reaches through its counted links instead
        /// of the links. Example: X with two links to Y and one to Z gives a count of 2; exact 2
        /// keeps X, adds Y and Z as linked entities and records all three links.
        /// </summary>
        private (List<EntidadeVisual>, List<EntidadeVisual>, List<LigacaoVisual>) FiltrarPorEntidadesLigadas(int valorExato, int valorMinimo, int valorMaximo, List<EntidadeVisual> entidadesVisuaisOrigem, List<EntidadeVisual> entidadesVisuaisDestino, List<LigacaoVisual> ligacoesVisuaisDisponiveis)
        {
            List<EntidadeVisual> listaEntidadesVisuaisFiltradas = new();
            List<EntidadeVisual> listaEntidadesLigadasVisuais = new();
            List<LigacaoVisual> listaLigacoesVisuaisFiltradas = new();

            // Start Primeiro filtro
            foreach (EntidadeVisual entidadeVisualOrigem in entidadesVisuaisOrigem)
            {
                if (valorMinimo < 0 || entidadeVisualOrigem.LigacoesVisuais.Count >= valorMinimo)
                {
                    if (valorExato < 0 || entidadeVisualOrigem.LigacoesVisuais.Count >= valorExato)
                    {
                        List<LigacaoVisual> ligacoesDisponiveis = new();

                        // Faz a filtragem das possíveis ligações.
                        foreach (LigacaoVisual ligacaoVisual in entidadeVisualOrigem.LigacoesVisuais)
                        {
                            if (ligacoesVisuaisDisponiveis.Contains(ligacaoVisual) == true &&
                                ((entidadeVisualOrigem == ligacaoVisual.EntidadeVisualA && entidadesVisuaisDestino.Contains(ligacaoVisual.EntidadeVisualB)) || (entidadeVisualOrigem != ligacaoVisual.EntidadeVisualA && entidadesVisuaisDestino.Contains(ligacaoVisual.EntidadeVisualA))))
                            {
                                ligacoesDisponiveis.Add(ligacaoVisual);
                            }
                        }

                        // Verifica se a presença de ligações.
                        if (ligacoesDisponiveis.Count != 0)
                        {
                            if (valorMinimo < 0 || ligacoesDisponiveis.Count >= valorMinimo)
                            {
                                if (valorExato < 0 || ligacoesDisponiveis.Count >= valorExato)
                                {
                                    // Neighbours are collected by reference with Contains, so an
                                    // entity reached by several links counts once.
                                    List<EntidadeVisual> entidadesDisponiveisVisuais = new();
                                    List<LigacaoVisual> ligacoesVisuaisParaFiltrar = new();
                                    // Collects both the counted links and their far ends; the
                                    // links are kept so that every link to a counted neighbour is
                                    // recorded when the origin passes.
                                    foreach (LigacaoVisual ligacaoVisual in ligacoesDisponiveis)
                                    {
                                        if (entidadeVisualOrigem == ligacaoVisual.EntidadeVisualA)
                                        {
                                            if (entidadesVisuaisDestino.Contains(ligacaoVisual.EntidadeVisualB))
                                            {
                                                if (ligacoesVisuaisParaFiltrar.Contains(ligacaoVisual) == false)
                                                {
                                                    ligacoesVisuaisParaFiltrar.Add(ligacaoVisual);
                                                }
                                                if (entidadesDisponiveisVisuais.Contains(ligacaoVisual.EntidadeVisualB) == false)
                                                {
                                                    entidadesDisponiveisVisuais.Add(ligacaoVisual.EntidadeVisualB);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (entidadesVisuaisDestino.Contains(ligacaoVisual.EntidadeVisualA))
                                            {
                                                if (ligacoesVisuaisParaFiltrar.Contains(ligacaoVisual) == false)
                                                {
                                                    ligacoesVisuaisParaFiltrar.Add(ligacaoVisual);
                                                }
                                                if (entidadesDisponiveisVisuais.Contains(ligacaoVisual.EntidadeVisualA) == false)
                                                {
                                                    entidadesDisponiveisVisuais.Add(ligacaoVisual.EntidadeVisualA);
                                                }
                                            }
                                        }
                                    }

                                    // Same exact-then-bounds order as the other modes, applied to
                                    // the number of distinct neighbours.
                                    if (entidadesDisponiveisVisuais.Count != 0)
                                    {
                                        bool ConditionsSucess = false;

                                        // Vejo se a quantidade de entidades é igual ao número exato.
                                        if (valorExato >= 0 && entidadesDisponiveisVisuais.Count == valorExato)
                                        {
                                            ConditionsSucess = true;
                                        }
                                        // Vejo se a quantidade de entidades é maior ou igual ao número mínimo.
                                        else if (valorMinimo >= 0 && valorMaximo < 0 && entidadesDisponiveisVisuais.Count >= valorMinimo)
                                        {
                                            ConditionsSucess = true;
                                        }
                                        // Vejo se a quantidade de entidades é menor ou igual ao número máximo.
                                        else if (valorMinimo < 0 && valorMaximo >= 0 && entidadesDisponiveisVisuais.Count <= valorMaximo)
                                        {
                                            ConditionsSucess = true;
                                        }
                                        // Vejo se a quantidade de entidades está entre o mínimo e máximo.
                                        else if (entidadesDisponiveisVisuais.Count >= valorMinimo && entidadesDisponiveisVisuais.Count <= valorMaximo)
                                        {
                                            ConditionsSucess = true;
                                        }

                                        if (ConditionsSucess == true)
                                        {
                                            // There is one test per origin here, so unlike mode 1
                                            // the origin is added at most once.
                                            listaEntidadesVisuaisFiltradas.Add(entidadeVisualOrigem);

                                            foreach (EntidadeVisual entidadeVisualFiltrada in entidadesDisponiveisVisuais)
                                            {
                                                if (listaEntidadesLigadasVisuais.Contains(entidadeVisualFiltrada) == false)
                                                {
                                                    listaEntidadesLigadasVisuais.Add(entidadeVisualFiltrada);
                                                }
                                            }

                                            // All counted links of a kept origin are recorded,
                                            // without repeats across origins.
                                            foreach (LigacaoVisual ligacaoVisualFiltrada in ligacoesVisuaisParaFiltrar)
                                            {
                                                if (listaLigacoesVisuaisFiltradas.Contains(ligacaoVisualFiltrada) == false)
                                                {
                                                    listaLigacoesVisuaisFiltradas.Add(ligacaoVisualFiltrada);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return (listaEntidadesVisuaisFiltradas, listaEntidadesLigadasVisuais, listaLigacoesVisuaisFiltradas);
        }

        #region Verificações nos TextBox
        /// <summary>
        /// Swallows the Space key so no space can be inserted into the text box; other typed
        /// characters are checked by the handler below.
        /// </summary>
        private void tbFiltrar_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true;
            }
        }

        private void tbFiltrar_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Marks the input handled, and so drops it, when the composed text is made only of
            // non-digits: "a" or "-" is blocked, "7" is let through; a new Regex is built on each
            // keystroke.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[^0-9]+$");
            e.Handled = regex.IsMatch(e.Text); ;
        }
        #endregion
    }
}
