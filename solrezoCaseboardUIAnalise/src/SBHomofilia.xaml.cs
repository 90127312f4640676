/*
 * Groups the board's entities or links of one chosen model type by the value of one attribute,
 * shows each group as a row in dgGruposValores with a palette color, and then restyles the diagram
 * so that each group's members stand out in that color. The constructor takes the entity and link
 * lists from the board, fills the pickers and the default palette, and serializes every object's
 * formatting so later restyling can be undone. Choosing a type sets TipoDeObjetoSelecionado and
 * the refresh flag and fills cbAtributos. Choosing an attribute runs GetValoresAtributos, which
 * builds Homofilia rows whose per-row editors write back into each row. Aplicar first restores the
 * saved formatting and then styles the active rows, Restaurar only restores, and the selection
 * buttons push row members into the board selection.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for SBHomofilia.xaml
    /// </summary>
    public partial class SBHomofilia : UserControl
    {
        /// <summary>
        /// Host analysis whose Board is used for selection and zoom, and whose ColarFormatacao
        /// pastes saved formatting back.
        /// </summary>
        private AnaliseDeVinculos AnaliseDeVinculos { get; set; }
        private Board Board { get; set; }
        /// <summary>
        /// Filled once in the constructor from the board and not refreshed afterwards, so the
        /// grouping, dimming and restore work on that set of objects.
        /// </summary>
        private List<EntidadeVisual> EntidadesVisuais { get; set; }
        private List<LigacaoVisual> LigacoesVisuais { get; set; }
        /// <summary>
        /// Entities whose model display name matches the chosen type. A refresh for a link type
        /// clears this list, so after a refresh at most one of the two selection lists holds items.
        /// </summary>
        private List<EntidadeVisual> EntidadesVisuaisSelecionadas { get; set; } = new List<EntidadeVisual>();
        /// <summary>
        /// Links whose model display name matches the chosen type. A refresh for an entity type
        /// clears this list.
        /// </summary>
        private List<LigacaoVisual> LigacoesVisuaisSelecionadas { get; set; } = new List<LigacaoVisual>();
        /// <summary>
        /// Tag of the chosen type item. It stays null until the first type selection, and while it
        /// is null GetValoresAtributos does nothing.
        /// </summary>
        private TipoDeObjeto TipoDeObjetoSelecionado { get; set; }
        /// <summary>
        /// Set on every type change and cleared once the selection lists have been recomputed, so
        /// changing only the attribute reuses the filtered lists.
        /// </summary>
        private bool AtualizarObjetosVisuaisSelecionados { get; set; }
        /// <summary>
        /// Brushes given to groups by position. Indexes 0 to 19 are read, so the palette must hold
        /// at least 20 brushes.
        /// </summary>
        private List<Brush> PaletaDeCores { get; set; }
        /// <summary>
        /// One entry per built-in Syncfusion palette except Custom and None, with colors kept as
        /// text.
        /// </summary>
        private List<GraficoPaletaPersonalizada> PaletasSyncfusion = new List<GraficoPaletaPersonalizada>();
        /// <summary>
        /// Maps each entity visual to its serialized formatting, captured before this control
        /// changes anything.
        /// </summary>
        private Hashtable FormatacoesOriginaisEntidades = new Hashtable();
        /// <summary>
        /// Maps each link visual to its serialized visual properties, used the same way as the
        /// entity map.
        /// </summary>
        private Hashtable FormatacoesOriginaisLigacoes = new Hashtable();
        /// <summary>
        /// Rows currently built for the grid, replaced by a new collection on each grouping run.
        /// </summary>
        private ObservableCollection<Homofilia> gruposHomofilia = new ObservableCollection<Homofilia>();
        /// <summary>
        /// Named controls are set by InitializeComponent, so it must run before the loaders. The
        /// formatting snapshot is taken after the lists are read and before any styling, so
        /// Restaurar returns objects to their state when the control was created.
        /// </summary>
        public SBHomofilia(AnaliseDeVinculos analiseDeVinculos)
        {
            InitializeComponent ();

            AnaliseDeVinculos = analiseDeVinculos;
            Board = analiseDeVinculos.Board;
            EntidadesVisuais = Board.GetEntidadesVisuais();
            LigacoesVisuais = Board.GetLigacoesVisuais();           

            CarregarDestaques();
            CarregarFormas();

            CarregarComboBoxEntidadesLigacoes();

            // The CustomColor application resource must be a ChartColorModel, otherwise the cast
            // yields null and the call throws. Its Custom brushes become the starting palette.
            PaletaDeCores = (Application.Current.Resources["CustomColor"] as ChartColorModel).GetBrushes(ChartColorPalette.Custom);

            // Snapshot of every entity and link. Both Aplicar and Restaurar paste this back.
            GetFormatacoesOriginais();

            // Fills PaletasSyncfusion with the library's built-in palettes.
            GetPaletasSyncfusion();
        }

        /// <summary>
        /// Builds one item per distinct model display name found on the board, with entities first
        /// and then links, each sorted alphabetically. For example, entities named Pessoa, Empresa
        /// and Pessoa give the items Empresa and Pessoa.
        /// </summary>
        private void CarregarComboBoxEntidadesLigacoes()
        {
            // Grouping by display name removes duplicates, so each entity type appears once
            // however many entities it has.
            var entidades = (from ent in EntidadesVisuais
                             group ent by ent.Entidade.EntidadeModelo.NomeExibicao into gro
                             select gro.Key).OrderBy(ent => ent).ToList();

            // Same deduplication for link types. A link type that shares a name with an entity
            // type still gets its own item, because the Tag records the kind.
            var ligacoes = (from lig in LigacoesVisuais
                            group lig by lig.Ligacao.LigacaoModelo.NomeExibicao into gro
                            select gro.Key).OrderBy(lig => lig).ToList();

            var listaObjetos = new List<StackPanel>();
            entidades.ForEach(ent => 
                listaObjetos.Add(CriarBotao("EntidadeAzul", ent, TipoObjeto.Entidade)));

            ligacoes.ForEach(lig =>
                listaObjetos.Add(CriarBotao("LigacaoAzul", lig, TipoObjeto.Ligacao)));

            // The items are panels, and the type handler reads their Tag back by casting
            // SelectedItem to StackPanel.
            cbTipoDeEntidade.ItemsSource = listaObjetos;
        }

        /// <summary>
        /// Creates a horizontal icon-plus-text panel whose Tag carries the name and kind that later
        /// filter the board objects. nomeIcone is an application resource key; a resource that is
        /// not an ImageSource leaves the image empty.
        /// </summary>
        private StackPanel CriarBotao(string nomeIcone, string nomeObjeto, TipoObjeto tipoObjeto)
        {
            var panelMostrarEscondarAtributos = new StackPanel()
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(0, 0, 5, 0),
                Tag = new TipoDeObjeto
                {
                    NomeObjeto = nomeObjeto,
                    TipoObjeto = tipoObjeto
                }
            };

            var imgMostrarEscondarAtributos = new Image
            {
                Height = 20,
                Width = 20,
                Source = Application.Current.Resources[nomeIcone] as ImageSource
            };
            var txtblMostrarEscondarAtributos = new TextBlock()
            {
                Text = nomeObjeto,
                FontSize = 12,
                FontWeight = FontWeights.Normal,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(5, 0, 0, 0),
                TextAlignment = TextAlignment.Left
            };

            panelMostrarEscondarAtributos.Children.Add(imgMostrarEscondarAtributos);
            panelMostrarEscondarAtributos.Children.Add(txtblMostrarEscondarAtributos);

            return panelMostrarEscondarAtributos;
        }

        /// <summary>
        /// Dispatches grouping for the chosen type and attribute. The selection lists are
        /// recomputed only when the type changed since the last run, and then grouping runs for
        /// entities or for links.
        /// </summary>
        private void GetValoresAtributos(string nomeAtributo)
        {
            if (TipoDeObjetoSelecionado == null)
                return;


            // Filtering by model display name happens here and not in the type handler, so it runs
            // once per type change even when several attributes are tried.
            if (AtualizarObjetosVisuaisSelecionados)
            {
                if (TipoDeObjetoSelecionado.TipoObjeto == TipoObjeto.Entidade)
                {
                    EntidadesVisuaisSelecionadas = EntidadesVisuais.Where(ent => ent.Entidade.EntidadeModelo.NomeExibicao == TipoDeObjetoSelecionado.NomeObjeto).ToList();
                    if (LigacoesVisuaisSelecionadas != null)
                    {
                        LigacoesVisuaisSelecionadas.Clear();
                    }
                }
                else if (TipoDeObjetoSelecionado.TipoObjeto == TipoObjeto.Ligacao)
                {
                    LigacoesVisuaisSelecionadas = LigacoesVisuais.Where(lig => lig.Ligacao.LigacaoModelo.NomeExibicao == TipoDeObjetoSelecionado.NomeObjeto).ToList();
                    if (EntidadesVisuaisSelecionadas != null)
                    {
                        EntidadesVisuaisSelecionadas.Clear();
                    }
                }
                // Clearing the flag keeps later attribute changes from filtering again until the
                // user picks another type.
                AtualizarObjetosVisuaisSelecionados = false;
            }

            // With no matching objects the grid is left as it was, because neither grouping method
            // is called.
            if (!EntidadesVisuaisSelecionadas.Any() && !LigacoesVisuaisSelecionadas.Any())
                return;
            

            if (TipoDeObjetoSelecionado.TipoObjeto == TipoObjeto.Entidade)
            {
                CriarGruposHomofiliaEntidade(nomeAtributo);
            }
            else if (TipoDeObjetoSelecionado.TipoObjeto == TipoObjeto.Ligacao)
            {
                CriarGruposHomofiliaLigacao(nomeAtributo);
            }
        }


        /// <summary>
        /// Groups the selected entities by the text value of one attribute and binds one colored
        /// Homofilia row per distinct value. For example, 5 entities with value A, 3 with B and 1
        /// blank give the rows A, B and Em_Branco, with palette colors 0, 1 and 2.
        /// </summary>
        private void CriarGruposHomofiliaEntidade(string nomeAtributo)
        {
            // All selected entities share the same model display name, so the first entity's model
            // provides the attribute definition. A name that is not found leaves the grid
            // unchanged.
            var atributoModelo = EntidadesVisuaisSelecionadas.First().Entidade.EntidadeModelo
                                                                .Atributos.FirstOrDefault(atr => atr.NomeExibicao == nomeAtributo);
            if (atributoModelo == null)
                return;

            // The value is asked for masked and as a string, so values that look the same once
            // formatted fall into one group.
            var atributoHelperGetParametros = new AtributoHelperGetParametros()
            {
                AplicarMascara = true,
                RetornarComoString = true,
                NomeObjeto = TipoDeObjetoSelecionado.NomeObjeto,
                AtributoModelo = atributoModelo
            };
            gruposHomofilia = new ObservableCollection<Homofilia>();

            // The query is deferred, so Count() below and the loop each run the grouping and
            // GetValorAtributo again. Groups come largest first.
            var valoresDistintos = from ent in EntidadesVisuaisSelecionadas
                                   group ent by EntidadeHelper.GetValorAtributo(ent.Entidade, atributoHelperGetParametros) into gru
                                   orderby gru.ToList().Count() descending
                                   select gru;


            // Above 20 distinct values the palette starts repeating, so the user is asked to
            // confirm. Answering No empties the grid.
            if (valoresDistintos.Count() > 20)
            {
                var dr = CbMessageBox.Show(Lang.Message("Foram_encontrados_p0_valores_distintos_para_a_selecao_atual_e_isso_pode_tornar_o_processo_a_partir_daqui_um_pouco_lento_Deseja_continuar_assim_mesmo", valoresDistintos.Count()), Lang.Label("Homofilia"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                if (dr == MessageBoxResult.No)
                {
                    dgGruposValores.ItemsSource = null;
                    return;
                }
            }


            // The counter wraps at 20, so with 23 groups the colors used are 0 to 19 and then 0, 1
            // and 2 again.
            int corContador = 0;
            foreach (var gru in valoresDistintos)
            {
                if (corContador == 20)
                {
                    corContador = 0;
                }

                gruposHomofilia.Add(new Homofilia()
                    {
                        EntidadesVisuais = gru.ToList(),
                        Valor = string.IsNullOrEmpty(gru.Key.ToString()) ? Lang.Label("Em_Branco") : gru.Key.ToString(),
                        Cor = PaletaDeCores[corContador]
                    });
                corContador++;
            }

            // Clearing ItemsSource first makes the grid drop its current rows before it binds the
            // new collection.
            dgGruposValores.ItemsSource = null;
            dgGruposValores.ItemsSource = gruposHomofilia;
        }

        /// <summary>
        /// Link counterpart of the entity grouping: the same lookup, confirmation, ordering and
        /// color wrap, but each row carries LigacoesVisuais instead of entities.
        /// </summary>
        private void CriarGruposHomofiliaLigacao(string nomeAtributo)
        {
            // All selected links share one model display name, so the first link's model provides
            // the attribute definition.
            var atributoModelo = LigacoesVisuaisSelecionadas.First().Ligacao.LigacaoModelo
                                                                .Atributos.FirstOrDefault(atr => atr.NomeExibicao == nomeAtributo);
            if (atributoModelo == null)
                return;

            var atributoHelperGetParametros = new AtributoHelperGetParametros()
            {
                AplicarMascara = true,
                RetornarComoString = true,
                NomeObjeto = TipoDeObjetoSelecionado.NomeObjeto,
                AtributoModelo = atributoModelo
            };
            gruposHomofilia = new ObservableCollection<Homofilia>();

            // Deferred like the entity query, so each use runs LigacaoHelper.GetValorAtributo
            // again. Groups come largest first.
            var valoresDistintos = from lig in LigacoesVisuaisSelecionadas
                                   group lig by LigacaoHelper.GetValorAtributo(lig.Ligacao, atributoHelperGetParametros) into gru
                                   orderby gru.ToList().Count() descending
                                   select gru;


            if (valoresDistintos.Count() > 20)
            {
                var dr = CbMessageBox.Show(Lang.Message("Foram_encontrados_p0_valores_distintos_para_a_selecao_atual_e_isso_pode_tornar_o_processo_a_partir_daqui_um_pouco_lento_Deseja_continuar_assim_mesmo", valoresDistintos.Count()), Lang.Label("Homofilia"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                if (dr == MessageBoxResult.No)
                {
                    dgGruposValores.ItemsSource = null;
                    return;
                }
            }


            // The color index wraps after 20 groups, as in the entity version.
            int corContador = 0;
            foreach (var gru in valoresDistintos)
            {
                if (corContador == 20)
                {
                    corContador = 0;
                }

                gruposHomofilia.Add(new Homofilia()
                {
                    LigacoesVisuais = gru.ToList(),
                    Valor = string.IsNullOrEmpty(gru.Key.ToString()) ? Lang.Label("Em_Branco") : gru.Key.ToString(),
                    Cor = PaletaDeCores[corContador]
                });
                corContador++;
            }

            dgGruposValores.ItemsSource = null;
            dgGruposValores.ItemsSource = gruposHomofilia;
        }

        /// <summary>
        /// Fills the highlight picker with eight choices and selects the first. Aplicar reads the
        /// chosen item's destaque value, so the order of the list does not affect the result. Any
        /// exception is shown in a message box instead of stopping construction.
        /// </summary>
        private void CarregarDestaques()
        {
            try
            {
                var listaDestaques = new ObservableCollection<DestaquesCBB>();
                listaDestaques.Add(new DestaquesCBB() { Nome = Lang.Label("Alvo"), destaque = DestaquesPadrao.Alvo, Icone = Application.Current.Resources["Destaque_Alvo_cbb"] as ImageSource });
                listaDestaques.Add(new DestaquesCBB() { Nome = Lang.Label("Brasao"), destaque = DestaquesPadrao.Brasao, Icone = Application.Current.Resources["Destaque_Brasao_cbb"] as ImageSource });
                listaDestaques.Add(new DestaquesCBB() { Nome = Lang.Label("Circulo"), destaque = DestaquesPadrao.Circulo, Icone = Application.Current.Resources["Destaque_Circulo_cbb"] as ImageSource });
                listaDestaques.Add(new DestaquesCBB() { Nome = Lang.Label("Engrenagem"), destaque = DestaquesPadrao.Engrenagem, Icone = Application.Current.Resources["Destaque_Engrenagem_cbb"] as ImageSource });
                listaDestaques.Add(new DestaquesCBB() { Nome = Lang.Label("Escudo"), destaque = DestaquesPadrao.Escudo, Icone = Application.Current.Resources["Destaque_Escudo_cbb"] as ImageSource });
                listaDestaques.Add(new DestaquesCBB() { Nome = Lang.Label("Estrela"), destaque = DestaquesPadrao.Estrela, Icone = Application.Current.Resources["Destaque_Estrela_cbb"] as ImageSource });
                listaDestaques.Add(new DestaquesCBB() { Nome = Lang.Label("Poligono"), destaque = DestaquesPadrao.Poligono, Icone = Application.Current.Resources["Destaque_Poligono_cbb"] as ImageSource });
                listaDestaques.Add(new DestaquesCBB() { Nome = Lang.Label("Quadrado"), destaque = DestaquesPadrao.Quadrado, Icone = Application.Current.Resources["Destaque_Quadrado_cbb"] as ImageSource });

                cbFormasDestaques.ItemsSource = null;
                cbFormasDestaques.ItemsSource = listaDestaques;
                cbFormasDestaques.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Fills the shape picker. Aplicar maps SelectedIndex 0, 1 and 2 to Circulo, Quadrado and
        /// Triangulo, so this order must match that switch.
        /// </summary>
        private void CarregarFormas()
        {
            var listaDestaques = new ObservableCollection<DestaquesCBB>();
            listaDestaques.Add(new DestaquesCBB() { Nome = Lang.Label("Circulo"), destaque = DestaquesPadrao.Circulo, Icone = Application.Current.Resources["Circulo"] as ImageSource });
            listaDestaques.Add(new DestaquesCBB() { Nome = Lang.Label("Quadrado"), destaque = DestaquesPadrao.Quadrado, Icone = Application.Current.Resources["Quadrado"] as ImageSource });
            listaDestaques.Add(new DestaquesCBB() { Nome = Lang.Label("Triangulo"), destaque = DestaquesPadrao.Triangulo, Icone = Application.Current.Resources["Triangulo"] as ImageSource });

            cbFormasGeometricas.ItemsSource = null;
            cbFormasGeometricas.ItemsSource = listaDestaques;
            cbFormasGeometricas.SelectedIndex = 0;
        }
       
        /// <summary>
        /// Walks every ChartColorPalette value except Custom and None and records each palette's
        /// name and colors as text. No entry is marked Default.
        /// </summary>
        private void GetPaletasSyncfusion()
        {
            var chartColorModel = new ChartColorModel();
            foreach (ChartColorPalette chartColorPalette in Enum.GetValues(typeof(ChartColorPalette)))
            {
                switch (chartColorPalette)
                {
                    case ChartColorPalette.Custom:
                    case ChartColorPalette.None: continue;

                    default:
                        var brushesModel = new ChartColorModel(chartColorPalette);
                        var paleta = new GraficoPaletaPersonalizada();
                        paleta.Nome = chartColorPalette.ToString();
                        paleta.Cores = new List<string>();
                        paleta.Default = false;

                        foreach (var brush in brushesModel.GetBrushes(chartColorPalette).OfType<Brush>())
                        {

                            // Solid brushes give their own color, and linear gradients give the
                            // color of their first stop. Color.ToString gives the #AARRGGBB form.
                            paleta.Cores.Add(brush is SolidColorBrush ? ((SolidColorBrush)brush).Color.ToString() : (brush as LinearGradientBrush).GradientStops.First().Color.ToString());
                        }
                        PaletasSyncfusion.Add(paleta);
                        break;
                }
            }
        }

        /// <summary>
        /// Serializes each entity and link once, keyed by the visual object itself. A later call
        /// overwrites the entries for the same objects.
        /// </summary>
        private void GetFormatacoesOriginais()
        {
            foreach (var entVis in EntidadesVisuais)
            {
                FormatacoesOriginaisEntidades[entVis] = Serializador.SerializarEntidadeVisual(entVis);
            }
            foreach (var ligVis in LigacoesVisuais)
            {
                FormatacoesOriginaisLigacoes[ligVis] = Serializador.SerializarLigacaoPropriedadesVisuais(ligVis);
            }
        }

        /// <summary>
        /// Pastes the saved formatting back onto every object captured at construction and sets
        /// each one fully opaque. Opacity is reset here because Aplicar dims objects through
        /// Opacity. The stored values are expected to be JObject instances.
        /// </summary>
        public void SetFormatacoesOriginais()
        {
            foreach (DictionaryEntry entVis in FormatacoesOriginaisEntidades)
            {
                AnaliseDeVinculos.ColarFormatacao((EntidadeVisual)entVis.Key, (Newtonsoft.Json.Linq.JObject)entVis.Value);
                ((EntidadeVisual)entVis.Key).Opacity = 1;
            }
            foreach (DictionaryEntry ligVis in FormatacoesOriginaisLigacoes)
            {
                AnaliseDeVinculos.ColarFormatacao((LigacaoVisual)ligVis.Key, (Newtonsoft.Json.Linq.JObject)ligVis.Value);
                ((LigacaoVisual)ligVis.Key).Opacity = 1;
            }
        }

        #region EVENTOS

        /// <summary>
        /// Rebuilds the groups when the attribute changes, but only when both a type and an
        /// attribute are chosen. SelectedItem is the attribute display name, because the type
        /// handler binds a projection of names. Errors are shown instead of propagated.
        /// </summary>
        private void cbAtributos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cbTipoDeEntidade.SelectedIndex < 0 || cbAtributos.SelectedIndex < 0)
                {
                    return;
                } 

                using (new WaitCursor())
                {
                    GetValoresAtributos(cbAtributos.SelectedItem.ToString());
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Switches the palette and recolors the rows already in the grid, in grid order and with
        /// the same wrap at 20. Colors picked row by row are overwritten. The ComboBoxItem Tag
        /// names an application resource that must be a ChartColorModel.
        /// </summary>
        private void cbPaletaDeCores_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cbPaletaDeCores.SelectedIndex < 0)
                {
                    return;
                }
                PaletaDeCores = (Application.Current.Resources[((cbPaletaDeCores.SelectedItem as ComboBoxItem).Tag).ToString()] as ChartColorModel).GetBrushes(ChartColorPalette.Custom);

                // The handler can fire while the XAML is still loading, before the grid exists. In
                // that case only the palette is stored.
                if (dgGruposValores == null)
                    return;

                if (dgGruposValores.ItemsSource == null)
                    return;

                if (!(dgGruposValores.ItemsSource is ObservableCollection<Homofilia>))
                    return;

                int corContador = 0;
                var gruposHomofilias = dgGruposValores.ItemsSource as ObservableCollection<Homofilia>;
                foreach (var grupoHomofilia in gruposHomofilias)
                {
                    if (corContador == 20)
                    {
                        corContador = 0;
                    }

                    grupoHomofilia.Cor = PaletaDeCores[corContador];
                    corContador++;
                }

                // The same collection is bound again after being cleared, so the grid redraws rows
                // showing the new colors.
                dgGruposValores.ItemsSource = null;
                dgGruposValores.ItemsSource = gruposHomofilias;

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Records the chosen type, marks the selection lists for refresh, and fills cbAtributos
        /// from the application model. If the model has no entry of that name the attribute list
        /// keeps its previous contents.
        /// </summary>
        private void cbTipoDeEntidade_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cbTipoDeEntidade.SelectedIndex < 0)
                    return;

                var tipoDeObjetoSelecioando = ((StackPanel)cbTipoDeEntidade.SelectedItem).Tag as TipoDeObjeto;

                TipoDeObjetoSelecionado = tipoDeObjetoSelecioando;
                AtualizarObjetosVisuaisSelecionados = true;
                if (tipoDeObjetoSelecioando.TipoObjeto == TipoObjeto.Entidade)
                {
                    var entidadeModelo = App.Modelo.Entidades.FirstOrDefault(ent => ent.NomeExibicao == tipoDeObjetoSelecioando.NomeObjeto);
                    if (entidadeModelo == null)
                    {
                        return;
                    }

                    cbAtributos.ItemsSource = null;
                    // Binary, photo, identifier, date, time, date-time and Valor attributes are
                    // left out, so only these remaining types can be grouped.
                    cbAtributos.ItemsSource = entidadeModelo.Atributos.Where(atr =>
                                                                     atr.Tipo != TipoDeDado.Binario &&
                                                                     atr.Tipo != TipoDeDado.FotoIdentificacao &&
                                                                     atr.Tipo != TipoDeDado.Identificador &&
                                                                     atr.Tipo != TipoDeDado.Data &&
                                                                     atr.Tipo != TipoDeDado.Hora &&
                                                                     atr.Tipo != TipoDeDado.DataHora &&
                                                                     atr.Tipo != TipoDeDado.Valor).Select(atr => atr.NomeExibicao);

                    // Going through -1 makes the next assignment raise SelectionChanged even when
                    // index 0 was already selected, so groups rebuild for the new type.
                    cbAtributos.SelectedIndex = -1;
                    cbAtributos.SelectedIndex = 0;
                }
                else
                {
                    var ligacaoModelo = App.Modelo.Ligacoes.FirstOrDefault(lig => lig.NomeExibicao == tipoDeObjetoSelecioando.NomeObjeto);

                    if (ligacaoModelo == null)
                    {
                        return;
                    }

                    cbAtributos.ItemsSource = null;
                    // The same type filter applies to link attributes.
                    cbAtributos.ItemsSource = ligacaoModelo.Atributos.Where(atr =>
                                                                    atr.Tipo != TipoDeDado.Binario &&
                                                                    atr.Tipo != TipoDeDado.FotoIdentificacao &&
                                                                    atr.Tipo != TipoDeDado.Identificador &&
                                                                    atr.Tipo != TipoDeDado.Data &&
                                                                    atr.Tipo != TipoDeDado.Hora &&
                                                                    atr.Tipo != TipoDeDado.DataHora &&
                                                                    atr.Tipo != TipoDeDado.Valor).Select(atr => atr.NomeExibicao);

                    // Forces the attribute handler to run for the first link attribute.
                    cbAtributos.SelectedIndex = -1;
                    cbAtributos.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Stores the checkbox state on its row. Aplicar styles only rows whose Ativo equals true,
        /// so a null state counts as off.
        /// </summary>
        private void cbAtivo_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                (((CheckBox)sender).DataContext as Homofilia).Ativo = ((CheckBox)sender).IsChecked;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Replaces the row's color with the brush picked in its cell. The new color takes effect
        /// on the next Aplicar.
        /// </summary>
        private void cppCorItem_ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                (((ColorPickerPalette)d).DataContext as Homofilia).Cor = ((ColorPickerPalette)d).SelectedBrush;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Stores the chosen scale as text. Aplicar turns commas into dots and parses it
        /// invariantly, so "1,5" becomes 1.5.
        /// </summary>
        private void cbProporcao_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                (((ComboBox)sender).DataContext as Homofilia).Proporcao = ((ComboBox)sender).SelectedItem.ToString();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The thickness items must be boxed ints for this cast. The value is applied to the
        /// group's links by Aplicar.
        /// </summary>
        private void cbEspessura_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                (((ComboBox)sender).DataContext as Homofilia).Espessura = (int)((ComboBox)sender).SelectedItem;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Replaces the board selection with the members of every selected row and then zooms to
        /// them. Entity and link lists are each added only when they hold items.
        /// </summary>
        private void btnMostrarNoDiagrama_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AnaliseDeVinculos.Board.RetirarSelecaoTodos(true, true);

                var homofiliaSeleciodas = dgGruposValores.SelectedItems;

                foreach (Homofilia homofilia in homofiliaSeleciodas)
                {
                    if (homofilia.EntidadesVisuais.Any())
                        AnaliseDeVinculos.Board.AdicionarASelecao(homofilia.EntidadesVisuais);

                    if (homofilia.LigacoesVisuais.Any())
                        AnaliseDeVinculos.Board.AdicionarASelecao(homofilia.LigacoesVisuais);
                }

                AnaliseDeVinculos.Board.ZoomNosSelecionados();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same replacement of the board selection as above, without the zoom.
        /// </summary>
        private void btnSelecionar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AnaliseDeVinculos.Board.RetirarSelecaoTodos(true, true);

                var homofiliaSeleciodas = dgGruposValores.SelectedItems;

                foreach (Homofilia homofilia in homofiliaSeleciodas)
                {
                    if (homofilia.EntidadesVisuais.Any())
                        AnaliseDeVinculos.Board.AdicionarASelecao(homofilia.EntidadesVisuais);

                    if (homofilia.LigacoesVisuais.Any())
                        AnaliseDeVinculos.Board.AdicionarASelecao(homofilia.LigacoesVisuais);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Adds the selected rows' members to the current board selection without clearing it
        /// first.
        /// </summary>
        private void btnAdicionarASelecao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var homofiliaSeleciodas = dgGruposValores.SelectedItems;

                foreach (Homofilia homofilia in homofiliaSeleciodas)
                {
                    if (homofilia.EntidadesVisuais.Any())
                        AnaliseDeVinculos.Board.AdicionarASelecao(homofilia.EntidadesVisuais);

                    if (homofilia.LigacoesVisuais.Any())
                        AnaliseDeVinculos.Board.AdicionarASelecao(homofilia.LigacoesVisuais);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Takes the selected rows' members out of the board selection and leaves everything else
        /// selected.
        /// </summary>
        private void btnRemoverDaSelecao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var homofiliaSeleciodas = dgGruposValores.SelectedItems;

                foreach (Homofilia homofilia in homofiliaSeleciodas)
                {
                    if (homofilia.EntidadesVisuais.Any())
                        AnaliseDeVinculos.Board.RemoverDaSelecao(homofilia.EntidadesVisuais);

                    if (homofilia.LigacoesVisuais.Any())
                        AnaliseDeVinculos.Board.RemoverDaSelecao(homofilia.LigacoesVisuais);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Turns on the options that style the entities at the ends of links. Entity groups are
        /// styled by Aplicar whether or not this is checked.
        /// </summary>
        private void cbDestacarEntidades_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                cbDestacarPor.IsEnabled = true;
                cbFormasDestaques.IsEnabled = true;
                cbFormasGeometricas.IsEnabled = true;
                cbColorirInteriorDaForma.IsEnabled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Turns those options off. Aplicar then recolors the links of link groups but leaves their
        /// end entities as restored.
        /// </summary>
        private void cbDestacarEntidades_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                cbDestacarPor.IsEnabled = false;
                cbFormasDestaques.IsEnabled = false;
                cbFormasGeometricas.IsEnabled = false;
                cbColorirInteriorDaForma.IsEnabled = false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Shows only the sub-options that fit the chosen style, matching on the localized item
        /// text. Any other choice, the icon styles, hides both sub-pickers. Aplicar relies on index
        /// order instead: 0 shape, 1 highlight, 2 and 3 icon styles.
        /// </summary>
        private void cbDestacarPor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The handler can fire during XAML loading before the other pickers exist.
                if (cbDestacarPor == null || cbFormasDestaques == null || cbFormasGeometricas == null)
                {
                    return;
                }

                if (cbDestacarPor.SelectedItem == null)
                    return;

                if (((ComboBoxItem)cbDestacarPor.SelectedItem).Content.ToString() == Lang.Label("Forma_Geometrica"))
                {
                    cbFormasDestaques.Visibility = Visibility.Collapsed;
                    cbFormasGeometricas.Visibility = Visibility.Visible;
                    cbColorirInteriorDaForma.Visibility = Visibility.Visible;
                }
                else if (((ComboBoxItem)cbDestacarPor.SelectedItem).Content.ToString() == Lang.Label("Destaque_da_Entidade"))
                {
                    cbFormasDestaques.Visibility = Visibility.Visible;
                    cbFormasGeometricas.Visibility = Visibility.Collapsed;
                    cbColorirInteriorDaForma.Visibility = Visibility.Collapsed;
                }
                else
                {
                    cbFormasDestaques.Visibility = Visibility.Collapsed;
                    cbFormasGeometricas.Visibility = Visibility.Collapsed;
                    cbColorirInteriorDaForma.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Puts every object back to its captured formatting and full opacity without touching the
        /// groups in the grid.
        /// </summary>
        private void btnRestaurar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (new WaitCursor())
                {
                    SetFormatacoesOriginais();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Restores the saved formatting, optionally dims everything, and then restyles the members
        /// of each active row at full opacity in that row's color. Entities take the chosen style.
        /// Links take the row's color and thickness, and their ends are styled too when entity
        /// highlighting is on.
        /// </summary>
        private void btnAplicar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgGruposValores == null)
                    return;

                if (dgGruposValores.ItemsSource == null)
                    return;

                if (!(dgGruposValores.ItemsSource is ObservableCollection<Homofilia>))
                    return;

                using (new WaitCursor())
                {
                    // Restoring first means a previous Aplicar or another attribute's colors never
                    // stack with this one.
                    SetFormatacoesOriginais();

                    var gruposHomofilias = dgGruposValores.ItemsSource as ObservableCollection<Homofilia>;

                    if (cbAtenuarNaoselecionados.IsChecked == true)
                    {
                        // 0.3 opacity for every object. Group members are set back to 1 below, so
                        // only they stand out.
                        EntidadesVisuais.ForEach(ent => ent.Opacity = 0.3d);
                        LigacoesVisuais.ForEach(lig => lig.Opacity = 0.3d);
                    }

                    foreach (var grupoHomofilia in gruposHomofilias.Where(hom => hom.Ativo == true))
                    {
                        // A blank row is recognized by its localized label, so a real value whose
                        // text equals that label is skipped in the same way.
                        if (grupoHomofilia.Valor == Lang.Label("Em_Branco"))
                        {
                            if (cbIgnorarValoresEmBranco.IsChecked == true)
                                continue;
                        }

                        // Parsing is culture-independent after the comma swap. Text that does not
                        // parse throws, and the handler below shows the error, leaving earlier
                        // groups already styled.
                        double proporcao = Convert.ToDouble(grupoHomofilia.Proporcao.Replace(',', '.'), CultureInfo.InvariantCulture);
                        foreach (EntidadeVisual entVis in grupoHomofilia.EntidadesVisuais)
                        {
                            entVis.Opacity = 1;
                            entVis.ProporcaoImagemExibicao = proporcao;

                            // The index follows the item order of cbDestacarPor: 0 shape, 1
                            // highlight, 2 monochrome icon, 3 outline icon.
                            switch (cbDestacarPor.SelectedIndex)
                            {
                                case 0: //Forma geometrica
                                    entVis.TipoDeEntidade = TipoEntidade.FormaGeometrica;
                                    // Index order matches CarregarFormas: circle, square,
                                    // triangle.
                                    switch (cbFormasGeometricas.SelectedIndex)
                                    {
                                        case 0:
                                            entVis.FormaGeometrica = FormaSimplificada.Circulo;
                                            break;
                                        case 1:
                                            entVis.FormaGeometrica = FormaSimplificada.Quadrado;
                                            break;
                                        case 2:
                                            entVis.FormaGeometrica = FormaSimplificada.Triangulo;
                                            break;
                                    }

                                    // Checked fills the shape with the group color; otherwise only
                                    // the outline is colored and the inside is white.
                                    if (cbColorirInteriorDaForma.IsChecked == true)
                                    {
                                        entVis.CorContornoFormaGeometrica = grupoHomofilia.Cor;
                                        entVis.CorCentroFormaGeometrica = grupoHomofilia.Cor;
                                    }
                                    else
                                    {
                                        entVis.CorContornoFormaGeometrica = grupoHomofilia.Cor;
                                        entVis.CorCentroFormaGeometrica = Brushes.White;
                                    }

                                    // Clearing the highlight keeps a shape from also showing a
                                    // highlight that was restored from the saved formatting.
                                    entVis.Destacado = false;
                                    break;

                                case 1: //Destaque
                                    entVis.Destacado = true;
                                    // The highlight name is "Destaque_" followed by the enum
                                    // value's name, for example "Destaque_Estrela".
                                    entVis.NomeDestaque = "Destaque_" + ((DestaquesCBB)cbFormasDestaques.SelectedItem).destaque;
                                    entVis.CorDestaque = grupoHomofilia.Cor;
                                    break;

                                // Shapes are turned back into icons, and the entity's icon is
                                // swapped for its monochrome variant so the group color can tint
                                // it.
                                case 2:
                                    if (entVis.TipoDeEntidade == TipoEntidade.FormaGeometrica)
                                    {
                                        entVis.TipoDeEntidade = TipoEntidade.Icone;
                                    }

                                    entVis.EstiloDeIcone = EstiloIcone.Monocromatico;
                                    entVis.Entidade.Icone = IconeHelper.GetIconeDeOutroEstilo(entVis.Entidade.Icone, entVis.EstiloDeIcone);
                                    entVis.CorIcone = grupoHomofilia.Cor;
                                    entVis.Destacado = false;
                                    break;

                                // Same as the monochrome case but with the outline icon variant.
                                case 3:
                                    if (entVis.TipoDeEntidade == TipoEntidade.FormaGeometrica)
                                    {
                                        entVis.TipoDeEntidade = TipoEntidade.Icone;
                                    }

                                    entVis.EstiloDeIcone = EstiloIcone.Outline;
                                    entVis.Entidade.Icone = IconeHelper.GetIconeDeOutroEstilo(entVis.Entidade.Icone, entVis.EstiloDeIcone);
                                    entVis.CorIcone = grupoHomofilia.Cor;
                                    entVis.Destacado = false;
                                    break;
                            }

                            // The visual is rebuilt from the changed properties and then redrawn.
                            entVis.IniciarVisual();
                            entVis.Desenhar(-1, -1);

                            // Colors a link only when both of its ends belong to this group. With
                            // a group of P1 and P2, the link P1–P2 is colored at thickness 3,
                            // while P1–P3 is left as it was.
                            if (cbDestacarLigacoesHomofilicas.IsChecked == true)
                            {
                                foreach (var ligVis in entVis.LigacoesVisuais)
                                {
                                    // Skips the link unless this entity is end A and end B is in
                                    // the group, or this entity is end B and end A is in the
                                    // group. Ends are compared by Guid.
                                    if (!(ligVis.EntidadeVisualA.Entidade.Guid == entVis.Entidade.Guid &&
                                          grupoHomofilia.EntidadesVisuais.Select(ent => ent.Entidade.Guid).Any(ent => ent == ligVis.EntidadeVisualB.Entidade.Guid)) &&
                                        !(ligVis.EntidadeVisualB.Entidade.Guid == entVis.Entidade.Guid &&
                                          grupoHomofilia.EntidadesVisuais.Select(ent => ent.Entidade.Guid).Any(ent => ent == ligVis.EntidadeVisualA.Entidade.Guid)))
                                    {
                                        continue;
                                    }

                                    ligVis.Ligacao.Cor = grupoHomofilia.Cor;
                                    ligVis.Ligacao.CorContornoSetas = grupoHomofilia.Cor;
                                    ligVis.Ligacao.CorPreenchimentoSetas = grupoHomofilia.Cor;
                                    ligVis.Ligacao.Espessura = 3;
                                    ligVis.Opacity = 1;
                                }
                            }

                            // Every link touching the entity is redrawn so it follows the entity's
                            // new size and shape, including links that were not recolored.
                            entVis.LigacoesVisuais.ForEach(lig => lig.Desenhar(false));
                        }

                        // Link groups use the row's own thickness and color for the line and both
                        // arrow colors.
                        foreach (LigacaoVisual ligVis in grupoHomofilia.LigacoesVisuais)
                        {
                            ligVis.Opacity = 1;
                            ligVis.Ligacao.Espessura = grupoHomofilia.Espessura;
                            ligVis.Ligacao.Cor = grupoHomofilia.Cor;
                            ligVis.Ligacao.CorContornoSetas = grupoHomofilia.Cor;
                            ligVis.Ligacao.CorPreenchimentoSetas = grupoHomofilia.Cor;

                            // An entity at the end of links from several groups keeps the style of
                            // the last group processed.
                            if (cbDestacarEntidades.IsChecked == true)
                            {
                                switch (cbDestacarPor.SelectedIndex)
                                {
                                    case 0: //Forma geometrica
                                        ligVis.EntidadeVisualA.TipoDeEntidade = TipoEntidade.FormaGeometrica;
                                        ligVis.EntidadeVisualB.TipoDeEntidade = TipoEntidade.FormaGeometrica;

                                        switch (cbFormasGeometricas.SelectedIndex)
                                        {
                                            case 0:
                                                ligVis.EntidadeVisualA.FormaGeometrica = FormaSimplificada.Circulo;
                                                ligVis.EntidadeVisualB.FormaGeometrica = FormaSimplificada.Circulo;
                                                break;
                                            case 1:
                                                ligVis.EntidadeVisualA.FormaGeometrica = FormaSimplificada.Quadrado;
                                                ligVis.EntidadeVisualB.FormaGeometrica = FormaSimplificada.Quadrado;
                                                break;
                                            case 2:
                                                ligVis.EntidadeVisualA.FormaGeometrica = FormaSimplificada.Triangulo;
                                                ligVis.EntidadeVisualB.FormaGeometrica = FormaSimplificada.Triangulo;
                                                break;
                                        }

                                        if (cbColorirInteriorDaForma.IsChecked == true)
                                        {
                                            ligVis.EntidadeVisualA.CorContornoFormaGeometrica = grupoHomofilia.Cor;
                                            ligVis.EntidadeVisualB.CorContornoFormaGeometrica = grupoHomofilia.Cor;
                                            ligVis.EntidadeVisualA.CorCentroFormaGeometrica = grupoHomofilia.Cor;
                                            ligVis.EntidadeVisualB.CorCentroFormaGeometrica = grupoHomofilia.Cor;
                                        }
                                        else
                                        {
                                            ligVis.EntidadeVisualA.CorContornoFormaGeometrica = grupoHomofilia.Cor;
                                            ligVis.EntidadeVisualB.CorContornoFormaGeometrica = grupoHomofilia.Cor;
                                            ligVis.EntidadeVisualA.CorCentroFormaGeometrica = Brushes.White;
                                            ligVis.EntidadeVisualB.CorCentroFormaGeometrica = Brushes.White;
                                        }

                                        ligVis.EntidadeVisualA.Destacado = false;
                                        ligVis.EntidadeVisualB.Destacado = false;
                                        break;

                                    case 1: //Destaque
                                        ligVis.EntidadeVisualA.Destacado = true;
                                        ligVis.EntidadeVisualB.Destacado = true;
                                        ligVis.EntidadeVisualA.NomeDestaque = "Destaque_" + (((DestaquesCBB)cbFormasDestaques.SelectedItem).destaque);
                                        ligVis.EntidadeVisualB.NomeDestaque = "Destaque_" + (((DestaquesCBB)cbFormasDestaques.SelectedItem).destaque);
                                        ligVis.EntidadeVisualA.CorDestaque = grupoHomofilia.Cor;
                                        ligVis.EntidadeVisualB.CorDestaque = grupoHomofilia.Cor;
                                        break;

                                    case 2:
                                        if (ligVis.EntidadeVisualA.TipoDeEntidade == TipoEntidade.FormaGeometrica)
                                        {
                                            ligVis.EntidadeVisualA.TipoDeEntidade = TipoEntidade.Icone;
                                        }
                                        if (ligVis.EntidadeVisualB.TipoDeEntidade == TipoEntidade.FormaGeometrica)
                                        {
                                            ligVis.EntidadeVisualB.TipoDeEntidade = TipoEntidade.Icone;
                                        }

                                        ligVis.EntidadeVisualA.EstiloDeIcone = EstiloIcone.Monocromatico;
                                        ligVis.EntidadeVisualB.EstiloDeIcone = EstiloIcone.Monocromatico;

                                        ligVis.EntidadeVisualA.Entidade.Icone = IconeHelper.GetIconeDeOutroEstilo(ligVis.EntidadeVisualA.Entidade.Icone, ligVis.EntidadeVisualA.EstiloDeIcone);
                                        ligVis.EntidadeVisualB.Entidade.Icone = IconeHelper.GetIconeDeOutroEstilo(ligVis.EntidadeVisualB.Entidade.Icone, ligVis.EntidadeVisualB.EstiloDeIcone);

                                        ligVis.EntidadeVisualA.CorIcone = grupoHomofilia.Cor;
                                        ligVis.EntidadeVisualB.CorIcone = grupoHomofilia.Cor;

                                        ligVis.EntidadeVisualA.Destacado = false;
                                        ligVis.EntidadeVisualB.Destacado = false;
                                        break;

                                    case 3:
                                        if (ligVis.EntidadeVisualA.TipoDeEntidade == TipoEntidade.FormaGeometrica)
                                        {
                                            ligVis.EntidadeVisualA.TipoDeEntidade = TipoEntidade.Icone;
                                        }
                                        if (ligVis.EntidadeVisualB.TipoDeEntidade == TipoEntidade.FormaGeometrica)
                                        {
                                            ligVis.EntidadeVisualB.TipoDeEntidade = TipoEntidade.Icone;
                                        }

                                        ligVis.EntidadeVisualA.EstiloDeIcone = EstiloIcone.Outline;
                                        ligVis.EntidadeVisualB.EstiloDeIcone = EstiloIcone.Outline;

                                        ligVis.EntidadeVisualA.Entidade.Icone = IconeHelper.GetIconeDeOutroEstilo(ligVis.EntidadeVisualA.Entidade.Icone, ligVis.EntidadeVisualA.EstiloDeIcone);
                                        ligVis.EntidadeVisualB.Entidade.Icone = IconeHelper.GetIconeDeOutroEstilo(ligVis.EntidadeVisualB.Entidade.Icone, ligVis.EntidadeVisualB.EstiloDeIcone);

                                        ligVis.EntidadeVisualA.CorIcone = grupoHomofilia.Cor;
                                        ligVis.EntidadeVisualB.CorIcone = grupoHomofilia.Cor;

                                        ligVis.EntidadeVisualA.Destacado = false;
                                        ligVis.EntidadeVisualB.Destacado = false;
                                        break;
                                }

                                // Ends are made fully opaque so they stay visible when everything
                                // else was dimmed.
                                ligVis.EntidadeVisualA.Opacity = 1;
                                ligVis.EntidadeVisualB.Opacity = 1;

                                ligVis.EntidadeVisualA.IniciarVisual();
                                ligVis.EntidadeVisualB.IniciarVisual();

                                ligVis.EntidadeVisualA.Desenhar(-1, -1);
                                ligVis.EntidadeVisualB.Desenhar(-1, -1);

                                // Redraws all links of each end, because the end's shape or size
                                // may have changed.
                                ligVis.EntidadeVisualA.LigacoesVisuais.ForEach(lig => lig.Desenhar(false));
                                ligVis.EntidadeVisualB.LigacoesVisuais.ForEach(lig => lig.Desenhar(false));
                            }

                            // The group's link is redrawn last so it reflects its own new color
                            // and thickness.
                            ligVis.Desenhar(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An error stops the loop partway, and objects already restyled keep their new
                // look until Aplicar or Restaurar runs again.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion
    }
}
