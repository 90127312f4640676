/*
 * Lets the user edit the spacing and option values of every board layout and choose which
 * date/time attributes of each entity and link the date/time layouts use, then saves these
 * settings and can run a layout on the board. The constructor builds two trees: one of layout
 * nodes and one of entity and link nodes taken from App.Modelo. It then copies the current
 * App.ParametrosDistribuicao values into the controls and drops stale date/time entries. Selecting
 * a tree node hides every configuration tab and shows the matching one; for entities and links it
 * also builds radio buttons whose changes are written at once into DataHoraItens. Apply and
 * Confirm copy the control values back into App.ParametrosDistribuicao and write the configuration
 * file, and Apply then runs the selected layout on Board.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Tools.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para ConfigurarParametros.xaml
    /// </summary>
    public partial class ConfigurarParametros
    {
        /// <summary>
        /// Working list of date/time attribute choices, one entry per object name and attribute
        /// name. CarregarConfiguracoes assigns it the list reference held by
        /// App.ParametrosDistribuicao, or a new list when that is null. When the list came from
        /// App, the radio-button handlers change the app-wide list as soon as they run, not only
        /// when AplicarValoresDaTela assigns it back.
        /// </summary>
        public List<ParametrosDataHora> DataHoraItens;
        /// <summary>
        /// Board that btnAplicarLayout_Click lays out and then flags as edited.
        /// </summary>
        Board Board;

        /// <summary>
        /// InitializeComponent must run first because every named control used below is created by
        /// it. The trees are then built before the saved values are copied into the controls.
        /// </summary>
        public ConfigurarParametros(Board board)
        {
            InitializeComponent();
            Board = board;
            MontarTreeViews();
            CarregarConfiguracoes();
        }

        /// <summary>
        /// Fills tvLayouts with two group nodes and their layout nodes, and fills tvDataHora with
        /// one node per model entity and link. Each node's Name is the key that
        /// AtualizarPainelLayout, AtualizarPainelDataHora and btnAplicarLayout_Click switch on, so
        /// renaming a node here needs the same change in those switches. Group nodes have no
        /// matching case, so selecting them shows no panel and runs no layout.
        /// </summary>
        private void MontarTreeViews()
        {
            #region Layouts
            // First layout group. Its own Name matches no case in the switches, so it only holds
            // the layout nodes below it.
            TreeViewItem tviIcones = new TreeViewItem
                                         {
                                             Name = "tviIcones",
                                             Header = new UCTreeViewItem(Lang.Label("Icones"), "EntidadeAzul"),
                                             IsExpanded = true
                                         };
            tvLayouts.Items.Add(tviIcones);

            tviIcones.Items.Add(new TreeViewItem
            {
                Name = "tviLeque",
                Header = new UCTreeViewItem(Lang.Label("Leque"), "Leque"),
                IsExpanded = true,
                IsSelected = true
            });
            tviIcones.Items.Add(new TreeViewItem
            {
                Name = "tviLequeDelimitado",
                Header = new UCTreeViewItem(Lang.Label("Leque_Delimitado"), "Leque_Delimitado"),
                IsExpanded = true,
                IsSelected = true
            });
            tviIcones.Items.Add(new TreeViewItem
            {
                Name = "tviLequeCompacto",
                Header = new UCTreeViewItem(Lang.Label("Leque_Compacto"), "Leque_Compacto"),
                IsExpanded = true
            });
            tviIcones.Items.Add(new TreeViewItem
            {
                Name = "tviCircularCheio",
                Header = new UCTreeViewItem(Lang.Label("Circular_Cheio"), "Circular_Cheio"),
                IsExpanded = true
            });
            tviIcones.Items.Add(new TreeViewItem
            {
                Name = "tviCircularCheioPorGrupos",
                Header = new UCTreeViewItem(Lang.Label("Circular_Cheio_por_Grupos"), "Circular_Cheio_por_Grupos"),
                IsExpanded = true
            });
            tviIcones.Items.Add(new TreeViewItem
            {
                Name = "tviCircular",
                Header = new UCTreeViewItem(Lang.Label("Circular"), "Circular"),
                IsExpanded = true
            });
            tviIcones.Items.Add(new TreeViewItem
            {
                Name = "tviCircularPorGrupos",
                Header = new UCTreeViewItem(Lang.Label("Circular_por_Grupos"), "Circular_Por_Grupos"),
                IsExpanded = true
            });
            tviIcones.Items.Add(new TreeViewItem
            {
                Name = "tviCircularHierarquico",
                Header = new UCTreeViewItem(Lang.Label("Circular_Hierarquico"), "Circular_Hierarquico"),
                IsExpanded = true
            });
            tviIcones.Items.Add(new TreeViewItem
            {
                Name = "tviArvore",
                Header = new UCTreeViewItem(Lang.Label("Arvore"), "Arvore"),
                IsExpanded = true
            });
            tviIcones.Items.Add(new TreeViewItem
            {
                Name = "tviHierarquico",
                Header = new UCTreeViewItem(Lang.Label("Hierarquia"), "Hierarquico"),
                IsExpanded = true
            });
            tviIcones.Items.Add(new TreeViewItem
            {
                Name = "tviIdentado",
                Header = new UCTreeViewItem(Lang.Label("Identado"), "Identado"),
                IsExpanded = true
            });
            tviIcones.Items.Add(new TreeViewItem
            {
                Name = "tviMapaMental",
                Header = new UCTreeViewItem(Lang.Label("Mapa_Mental"), "Mapa_Mental"),
                IsExpanded = true
            });
            tviIcones.Items.Add(new TreeViewItem
            {
                Name = "tviBlocos",
                Header = new UCTreeViewItem(Lang.Label("Bloco"), "Blocos"),
                IsExpanded = true
            });
            tviIcones.Items.Add(new TreeViewItem
            {
                Name = "tviBlocoHorizontal",
                Header = new UCTreeViewItem(Lang.Label("Bloco_Horizontal"), "Bloco_Horizontal"),
                IsExpanded = true
            });
            tviIcones.Items.Add(new TreeViewItem
            {
                Name = "tviBlocoVertical",
                Header = new UCTreeViewItem(Lang.Label("Bloco_Vertical"), "Bloco_Vertical"),
                IsExpanded = true
            });

            // Second layout group, for the theme-line layouts. Like tviIcones, its Name matches no
            // switch case.
            TreeViewItem tviLinhasDeTema = new TreeViewItem
                                               {
                                                   Name = "tviLinhasDeTema",
                                                   Header = new UCTreeViewItem(Lang.Label("Linhas_de_Tema"), "Alinhar_a_Esquerda"),
                                                   IsExpanded = true
                                               };
            tvLayouts.Items.Add(tviLinhasDeTema);

            tviLinhasDeTema.Items.Add(new TreeViewItem
            {
                Name = "tviVertical",
                Header = new UCTreeViewItem(Lang.Label("Vertical"), "Vertical"),
                IsExpanded = true
            });
            tviLinhasDeTema.Items.Add(new TreeViewItem
            {
                Name = "tviVerticalPorGrupos",
                Header = new UCTreeViewItem(Lang.Label("Vertical_por_Grupos"), "Vertical_Grupo"),
                IsExpanded = true
            });
            tviLinhasDeTema.Items.Add(new TreeViewItem
            {
                Name = "tviHorizontal",
                Header = new UCTreeViewItem(Lang.Label("Horizontal"), "Horizontal"),
                IsExpanded = true
            });
            tviLinhasDeTema.Items.Add(new TreeViewItem
            {
                Name = "tviHorizontalPorDataEHora",
                Header = new UCTreeViewItem(Lang.Label("Horizontal_por_Data_e_Hora"), "Horizontal_Data_Hora"),
                IsExpanded = true
            });
            tviLinhasDeTema.Items.Add(new TreeViewItem
            {
                Name = "tviAgrupamentoTemporal",
                Header = new UCTreeViewItem(Lang.Label("Agrupamento_Temporal"), "Agrupamento_Temporal"),
                IsExpanded = true
            });
            #endregion
            
            #region Configuracoes Data e Hora
            // Group node for entities. It has no Tag, and RbDataHora_Checked relies on that to
            // tell group nodes from object nodes.
            TreeViewItem tviEntidades = new TreeViewItem
                                            {
                                                Name = "tviEntidades",
                                                Header = new UCTreeViewItem(Lang.Label("Entidades"), "EntidadeLaranja"),
                                                IsExpanded = true
                                            };
            tvDataHora.Items.Add(tviEntidades);

            // One child per model entity, sorted by display name. The Tag holds the model object
            // that the attribute panels and the sync code read back. The Name is "tviEnt" plus the
            // entity's Nome, and it must be a valid WPF element name, otherwise the Name setter
            // throws.
            foreach (var entidadeModelo in App.Modelo.Entidades.OrderBy(ent => ent.NomeExibicao))
            {
                tviEntidades.Items.Add(new TreeViewItem
                {
                    Name = String.Concat("tviEnt", entidadeModelo.Nome),
                    Header = new UCTreeViewItem(entidadeModelo.NomeExibicao, "EntidadeAzul"),
                    IsExpanded = true,
                    Tag = entidadeModelo
                });
            }

            // Group node for links. Like tviEntidades, it has no Tag.
            TreeViewItem tviLigacoes = new TreeViewItem
                                           {
                                               Name = "tviLigacoes",
                                               Header = new UCTreeViewItem(Lang.Label("Ligacoes"), "LigacaoLaranja"),
                                               IsExpanded = true
                                           };
            tvDataHora.Items.Add(tviLigacoes);

            // One child per model link, sorted by display name, with "tviLig" plus the link's Nome
            // as its Name and the LigacaoModelo in its Tag.
            foreach (var ligacaoModelo in App.Modelo.Ligacoes.OrderBy(lig => lig.NomeExibicao))
            {
                tviLigacoes.Items.Add(new TreeViewItem
                {
                    Name = String.Concat("tviLig", ligacaoModelo.Nome),
                    Header = new UCTreeViewItem(ligacaoModelo.NomeExibicao, "LigacaoAzul"),
                    IsExpanded = true,
                    Tag = ligacaoModelo
                });
            }
            #endregion
        }

        private void CarregarConfiguracoes()
        {
            txbDistILeque.Text = App.ParametrosDistribuicao.Leque.DistanciaItens.ToString();
            txbDistILequeDelimitado.Text = App.ParametrosDistribuicao.LequeDelimitado.DistanciaItens.ToString();
            txbLarguraILequeDelimitado.Text = App.ParametrosDistribuicao.LequeDelimitado.LarguraIdeal.ToString();
            txbAlturaILequeDelimitado.Text = App.ParametrosDistribuicao.LequeDelimitado.AlturaIdeal.ToString();
            txbDistILequeCompacto.Text = App.ParametrosDistribuicao.LequeCompacto.DistanciaItens.ToString();
            txbLarguraILequeCompacto.Text = App.ParametrosDistribuicao.LequeCompacto.LarguraIdeal.ToString();
            txbAlturaILequeCompacto.Text = App.ParametrosDistribuicao.LequeCompacto.AlturaIdeal.ToString();
            txbFatorMultLequeCompacto.Text = App.ParametrosDistribuicao.LequeCompacto.FatorMultiplicador.ToString();
            txbDistICircularCheio.Text = App.ParametrosDistribuicao.CircularCheio.DistanciaItens.ToString();
            txtDistICircularCheioGrupos.Text = App.ParametrosDistribuicao.CircularCheioPorGrupos.DistanciaItens.ToString();
            txtDistGCircularCheioGrupos.Text = App.ParametrosDistribuicao.CircularCheioPorGrupos.DistanciaGrupos.ToString();
            txbDistICircular.Text = App.ParametrosDistribuicao.Circular.DistanciaItens.ToString();
            txtDistICircularGrupos.Text = App.ParametrosDistribuicao.CircularPorGrupos.DistanciaItens.ToString();
            txtDistGCircularGrupos.Text = App.ParametrosDistribuicao.CircularPorGrupos.DistanciaGrupos.ToString();
            txbDistICircularHierarquico.Text = App.ParametrosDistribuicao.CircularHierarquico.DistanciaItens.ToString();
            txbDistGruposCircularHierarquico.Text = App.ParametrosDistribuicao.CircularHierarquico.DistanciaGrupos.ToString();
            txbFatorDistCircularHierarquico.Text = App.ParametrosDistribuicao.CircularHierarquico.FatorDistanciamentoAvancoNiveis.ToString();
            txtDistHArvore.Text = App.ParametrosDistribuicao.Arvore.DistanciaHorizontalItens.ToString();
            txtDistVArvore.Text = App.ParametrosDistribuicao.Arvore.DistanciaVerticalItens.ToString();
            txtDistGArvore.Text = App.ParametrosDistribuicao.Arvore.DistanciaGrupos.ToString();
            txtDistHHierarquico.Text = App.ParametrosDistribuicao.Hierarquia.DistanciaHorizontalItens.ToString();
            txtDistVHierarquico.Text = App.ParametrosDistribuicao.Hierarquia.DistanciaVerticalItens.ToString();
            txtDistGHierarquico.Text = App.ParametrosDistribuicao.Hierarquia.DistanciaGrupos.ToString();
            txtDistHIdentado.Text = App.ParametrosDistribuicao.Identado.DistanciaHorizontalItens.ToString();
            txtDistVIdentado.Text = App.ParametrosDistribuicao.Identado.DistanciaVerticalItens.ToString();
            txtDistGIdentado.Text = App.ParametrosDistribuicao.Identado.DistanciaGrupos.ToString();
            // The two direction radios are set from the single enum value. If Direcao is neither
            // of these two values, both stay unchecked, and AplicarValoresDaTela then leaves
            // Direcao unchanged.
            rbIdentarEsquerdaParaDireita.IsChecked = App.ParametrosDistribuicao.Identado.Direcao == Direcionamento.EsquerdaParaDireita;
            rbIdentarDireitaParaEsquerda.IsChecked = App.ParametrosDistribuicao.Identado.Direcao == Direcionamento.DireitaParaEsquerda;
            txtDistHMapaMental.Text = App.ParametrosDistribuicao.MapaMental.DistanciaHorizontalItens.ToString();
            txtDistVMapaMental.Text = App.ParametrosDistribuicao.MapaMental.DistanciaVerticalItens.ToString();
            txtDistGMapaMental.Text = App.ParametrosDistribuicao.MapaMental.DistanciaGrupos.ToString();
            txtDistHBloco.Text = App.ParametrosDistribuicao.Bloco.DistanciaHorizontalItens.ToString();
            txtDistVBloco.Text = App.ParametrosDistribuicao.Bloco.DistanciaVerticalItens.ToString();
            txtDistHBlocoHorizontal.Text = App.ParametrosDistribuicao.BlocoHorizontal.DistanciaHorizontalItens.ToString();
            txtDistVBlocoHorizontal.Text = App.ParametrosDistribuicao.BlocoHorizontal.DistanciaVerticalItens.ToString();
            txtAlturaBlocoHorizontal.Text = App.ParametrosDistribuicao.BlocoHorizontal.NumeroMaximoLinhas.ToString();
            txtDistHBlocoVertical.Text = App.ParametrosDistribuicao.BlocoVertical.DistanciaHorizontalItens.ToString();
            txtDistVBlocoVertical.Text = App.ParametrosDistribuicao.BlocoVertical.DistanciaVerticalItens.ToString();
            txtLarguraBlocoVertical.Text = App.ParametrosDistribuicao.BlocoVertical.NumeroMaximoColunas.ToString();
            txtDistIVertical.Text = App.ParametrosDistribuicao.Vertical.DistanciaItens.ToString();
            // The two spacing flags are loaded independently. If both are false, neither radio is
            // checked, and the guard in AplicarValoresDaTela then keeps the stored pair unchanged.
            rbVerticalPorLinha.IsChecked = App.ParametrosDistribuicao.Vertical.DistanciarPelasLinhas;
            rbVerticalPorIcone.IsChecked = App.ParametrosDistribuicao.Vertical.DistanciarPelasEntidades;
            txtDistVVerticalGrupos.Text = App.ParametrosDistribuicao.VerticalPorGrupos.DistanciaItens.ToString();
            txtDistGVerticalGrupos.Text = App.ParametrosDistribuicao.VerticalPorGrupos.DistanciaGrupos.ToString();
            rbVerticalPorGruposPorLinha.IsChecked = App.ParametrosDistribuicao.VerticalPorGrupos.DistanciarPelasLinhas;
            rbVerticalPorGruposPorIcone.IsChecked = App.ParametrosDistribuicao.VerticalPorGrupos.DistanciarPelasEntidades;
            txtDistIHorizontal.Text = App.ParametrosDistribuicao.Horizontal.DistanciaItens.ToString();
            txtDistIHorizontDataHora.Text = App.ParametrosDistribuicao.HorizontalDataHora.DistanciaItens.ToString();
            txtDistIAgrupTemp.Text = App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaItens.ToString();
            txtDistGAgrupTemp.Text = App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaGrupos.ToString();
            txtDistTAgrupTemp.Text = App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaTemporal.ToString();
            rbAbrangUAgrupTemp.IsChecked = App.ParametrosDistribuicao.AgrupamentoTemporal.AbrangenciaTemporalUnitaria;
            rbAbrangTAgrupTemp.IsChecked = App.ParametrosDistribuicao.AgrupamentoTemporal.AbrangenciaTemporalTotal;
            // Maps the stored unit name to the combo index 0 to 6. This order must match the combo
            // items and the reverse switch in AplicarValoresDaTela. An unrecognised name clears
            // the selection (-1), which AplicarValoresDaTela later saves as "Segundos".
            switch (App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaTemporalMedida)
            {
                case "Segundos":
                    cbDistTAgrupTemp.SelectedIndex = 0;
                    break;
                case "Minutos":
                    cbDistTAgrupTemp.SelectedIndex = 1;
                    break;
                case "Horas":
                    cbDistTAgrupTemp.SelectedIndex = 2;
                    break;
                case "Dias":
                    cbDistTAgrupTemp.SelectedIndex = 3;
                    break;
                case "Semanas":
                    cbDistTAgrupTemp.SelectedIndex = 4;
                    break;
                case "Meses":
                    cbDistTAgrupTemp.SelectedIndex = 5;
                    break;
                case "Anos":
                    cbDistTAgrupTemp.SelectedIndex = 6;
                    break;
                default:
                    cbDistTAgrupTemp.SelectedIndex = -1;
                    break;
            }

            // This is a reference assignment, not a copy. A null list is replaced by a new empty
            // one, which reaches App only through the assignment at the end of
            // AplicarValoresDaTela.
            DataHoraItens = App.ParametrosDistribuicao.DataHoraItens;
            
            if (DataHoraItens == null)
                DataHoraItens = new List<ParametrosDataHora>();

            // Pruning must run before any attribute panel is built, so that stale entries never
            // mark a radio as checked.
            AtualizarAtributosDataHoraItens();
        }

        /// <summary>
        /// Puts fixed default values into the controls only. App.ParametrosDistribuicao and
        /// DataHoraItens are untouched, so the defaults take effect only after Apply or Confirm.
        /// Combo index 0 is the "Segundos" unit.
        /// </summary>
        private void CarregarValoresPadrao()
        {
            txbDistILeque.Text = "100";
            txbDistILequeDelimitado.Text = "80";
            txbLarguraILequeDelimitado.Text = "900";
            txbAlturaILequeDelimitado.Text = "900";
            txbDistILequeCompacto.Text = "100";
            txbLarguraILequeCompacto.Text = "900";
            txbAlturaILequeCompacto.Text = "900";
            txbFatorMultLequeCompacto.Text = "5";
            txbDistICircularCheio.Text = "70";
            txtDistICircularCheioGrupos.Text = "70";
            txtDistGCircularCheioGrupos.Text = "150";
            txbDistICircular.Text = "30";
            txtDistICircularGrupos.Text = "30";
            txtDistGCircularGrupos.Text = "150";
            txbDistICircularHierarquico.Text = "200";
            txbDistGruposCircularHierarquico.Text = "100";
            txbFatorDistCircularHierarquico.Text = "10";
            txtDistHArvore.Text = "30";
            txtDistVArvore.Text = "100";
            txtDistGArvore.Text = "50";
            txtDistHHierarquico.Text = "50";
            txtDistVHierarquico.Text = "100";
            txtDistGHierarquico.Text = "150";
            txtDistHIdentado.Text = "150";
            txtDistVIdentado.Text = "50";
            txtDistGIdentado.Text = "170";
            rbIdentarEsquerdaParaDireita.IsChecked = true;
            rbIdentarDireitaParaEsquerda.IsChecked = false;
            txtDistHMapaMental.Text = "100";
            txtDistVMapaMental.Text = "60";
            txtDistGMapaMental.Text = "150";
            txtDistHBloco.Text = "60";
            txtDistVBloco.Text = "60";
            txtDistHBlocoHorizontal.Text = "60";
            txtDistVBlocoHorizontal.Text = "60";
            txtAlturaBlocoHorizontal.Text = "6";
            txtDistHBlocoVertical.Text = "60";
            txtDistVBlocoVertical.Text = "60";
            txtLarguraBlocoVertical.Text = "6";
            txtDistIVertical.Text = "80";
            rbVerticalPorLinha.IsChecked = true;
            rbVerticalPorIcone.IsChecked = false;
            txtDistVVerticalGrupos.Text = "80";
            txtDistGVerticalGrupos.Text = "150";
            rbVerticalPorGruposPorLinha.IsChecked = true;
            rbVerticalPorGruposPorIcone.IsChecked = false;
            txtDistIHorizontal.Text = "30";
            txtDistIHorizontDataHora.Text = "100";
            txtDistIAgrupTemp.Text = "30";
            txtDistGAgrupTemp.Text = "70";
            txtDistTAgrupTemp.Text = "10";
            rbAbrangUAgrupTemp.IsChecked = true;
            rbAbrangTAgrupTemp.IsChecked = false;
            cbDistTAgrupTemp.SelectedIndex = 0;
        }

        /// <summary>
        /// Removes entries whose object is no longer in App.Modelo, or whose attribute is gone from
        /// that object. Any Tipo other than "Entidade" is looked up among the links. After RemoveAt
        /// the index is stepped back so the entry that shifted into slot i is checked next. For
        /// example, with [stale, B] the stale entry at i = 0 is removed, i becomes -1, the loop
        /// raises it to 0, and B is then checked.
        /// </summary>
        private void AtualizarAtributosDataHoraItens()
        {
            for (int i = 0; i < DataHoraItens.Count; i++)
            {
                if (DataHoraItens[i].Tipo == "Entidade")
                {
                    var entidadeModelo = App.Modelo.Entidades.FirstOrDefault(ent => ent.Nome == DataHoraItens[i].NomeObjeto);

                    if (entidadeModelo == null)
                    {
                        DataHoraItens.RemoveAt(i);
                        i--;
                    }
                    else if (!entidadeModelo.Atributos.Any(atr => atr.Nome == DataHoraItens[i].NomeAtributo))
                    {
                        DataHoraItens.RemoveAt(i);
                        i--;
                    }
                }
                else
                {
                    var ligacaoModelo = App.Modelo.Ligacoes.FirstOrDefault(lig => lig.Nome == DataHoraItens[i].NomeObjeto);

                    if (ligacaoModelo == null)
                    {
                        DataHoraItens.RemoveAt(i);
                        i--;
                    }
                    else if (!ligacaoModelo.Atributos.Any(atr => atr.Nome == DataHoraItens[i].NomeAtributo))
                    {
                        DataHoraItens.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Collapses every configuration tab and clears the tab selection. Each selection handler
        /// calls this first, so that at most one panel is visible afterwards.
        /// </summary>
        private void EsconderPaineis()
        {
            tiLeque.Visibility = Visibility.Collapsed;
            tiLequeDelimitado.Visibility = Visibility.Collapsed;
            tiLequeCompacto.Visibility = Visibility.Collapsed;
            tiCircularCheio.Visibility = Visibility.Collapsed;
            tiCircularCheioPorGrupos.Visibility = Visibility.Collapsed;
            tiCircular.Visibility = Visibility.Collapsed;
            tiCircularPorGrupos.Visibility = Visibility.Collapsed;
            tiCircularHierarquico.Visibility = Visibility.Collapsed;
            tiArvore.Visibility = Visibility.Collapsed;
            tiHierarquico.Visibility = Visibility.Collapsed;
            tiIdentado.Visibility = Visibility.Collapsed;
            tiMapaMental.Visibility = Visibility.Collapsed;
            tiBlocos.Visibility = Visibility.Collapsed;
            tiBlocoHorizontal.Visibility = Visibility.Collapsed;
            tiBlocoVertical.Visibility = Visibility.Collapsed;
            tiVertical.Visibility = Visibility.Collapsed;
            tiVerticalPorGrupos.Visibility = Visibility.Collapsed;
            tiHorizontal.Visibility = Visibility.Collapsed;
            tiHorizontalPorDataEHora.Visibility = Visibility.Collapsed;
            tiAgrupamentoTemporal.Visibility = Visibility.Collapsed;
            tiAtributosDataEHora.Visibility = Visibility.Collapsed;

            tcPainelConfiguracoes.SelectedIndex = -1;
        }

        /// <summary>
        /// Shows the tab for the given layout node, selects it and focuses its first field. A Name
        /// with no case, such as a group node, leaves every panel hidden.
        /// </summary>
        private void AtualizarPainelLayout(TreeViewItem tviSelecionado)
        {
            switch (tviSelecionado.Name)
            {
                case "tviLeque":
                    tiLeque.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiLeque;
                    txbDistILeque.Focus();
                    break;
                
                case "tviLequeDelimitado":
                    tiLequeDelimitado.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiLequeDelimitado;
                    txbDistILequeDelimitado.Focus();
                    break;
                
                case "tviLequeCompacto":
                    tiLequeCompacto.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiLequeCompacto;
                    txbDistILequeCompacto.Focus();
                    break;
                
                case "tviCircular":
                    tiCircular.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiCircular;
                    txbDistICircular.Focus();
                    break;
                
                case "tviCircularPorGrupos":
                    tiCircularPorGrupos.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiCircularPorGrupos;
                    txtDistICircularGrupos.Focus();
                    break;
                
                case "tviCircularCheio":
                    tiCircularCheio.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiCircularCheio;
                    txbDistICircularCheio.Focus();
                    break;
                
                case "tviCircularCheioPorGrupos":
                    tiCircularCheioPorGrupos.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiCircularCheioPorGrupos;
                    txtDistICircularCheioGrupos.Focus();
                    break;

                case "tviCircularHierarquico":
                    tiCircularHierarquico.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiCircularHierarquico;
                    txbDistICircularHierarquico.Focus();
                    break;

                case "tviArvore":
                    tiArvore.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiArvore;
                    txtDistHArvore.Focus();
                    break;

                case "tviHierarquico":
                    tiHierarquico.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiHierarquico;
                    txtDistHHierarquico.Focus();
                    break;

                case "tviIdentado":
                    tiIdentado.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiIdentado;
                    txtDistHIdentado.Focus();
                    break;

                case "tviMapaMental":
                    tiMapaMental.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiMapaMental;
                    txtDistHMapaMental.Focus();
                    break;

                case "tviBlocos":
                    tiBlocos.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiBlocos;
                    txtDistHBloco.Focus();
                    break;

                case "tviBlocoHorizontal":
                    tiBlocoHorizontal.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiBlocoHorizontal;
                    txtDistHBlocoHorizontal.Focus();
                    break;

                case "tviBlocoVertical":
                    tiBlocoVertical.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiBlocoVertical;
                    txtDistHBlocoVertical.Focus();
                    break;

                case "tviVertical":
                    tiVertical.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiVertical;
                    txtDistIVertical.Focus();
                    break;
                
                case "tviVerticalPorGrupos":
                    tiVerticalPorGrupos.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiVerticalPorGrupos;
                    txtDistVVerticalGrupos.Focus();
                    break;
                
                case "tviHorizontal":
                    tiHorizontal.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiHorizontal;
                    txtDistIHorizontal.Focus();
                    break;
                
                case "tviHorizontalPorDataEHora":
                    tiHorizontalPorDataEHora.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiHorizontalPorDataEHora;
                    txtDistIHorizontDataHora.Focus();
                    break;
                
                case "tviAgrupamentoTemporal":
                    tiAgrupamentoTemporal.Visibility = Visibility.Visible;
                    tcPainelConfiguracoes.SelectedItem = tiAgrupamentoTemporal;
                    txtDistIAgrupTemp.Focus();
                    break;
            }
        }

        /// <summary>
        /// Shows the attribute tab for an entity or link node and fills it from the node's Tag.
        /// </summary>
        private void AtualizarPainelDataHora(TreeViewItem tviSelecionado)
        {
            // The group names also start with "tviEnt" and "tviLig", so they must be excluded
            // here. Otherwise the prefix tests below would treat a group node as an object and
            // pass a null Tag on.
            if (tviSelecionado.Name == "tviEntidades" || tviSelecionado.Name == "tviLigacoes")
                return;

            // Attributes are built before the tab's Tag is set to the model object.
            if (tviSelecionado.Name.StartsWith("tviEnt"))
            {
                tiAtributosDataEHora.Visibility = Visibility.Visible;
                tcPainelConfiguracoes.SelectedItem = tiAtributosDataEHora;
                MostrarAtributos(tviSelecionado.Tag as EntidadeModelo);
                tiAtributosDataEHora.Tag = tviSelecionado.Tag as EntidadeModelo;
            }
            else if (tviSelecionado.Name.StartsWith("tviLig"))
            {
                tiAtributosDataEHora.Visibility = Visibility.Visible;
                tcPainelConfiguracoes.SelectedItem = tiAtributosDataEHora;
                MostrarAtributos(tviSelecionado.Tag as LigacaoModelo);
                tiAtributosDataEHora.Tag = tviSelecionado.Tag as LigacaoModelo;
            }
        }

        /// <summary>
        /// Rebuilds the three attribute panels for one object: date-time, date and time attributes
        /// each go to their own panel, and attributes of any other type get no radio. The argument
        /// must be an EntidadeModelo or a LigacaoModelo, because anything that is not an entity is
        /// read as a link. Panels are cleared first so that radios of the previously selected
        /// object never remain.
        /// </summary>
        private void MostrarAtributos(object itemModelo)
        {
            spAtributosDataHora.Children.Clear();
            spAtributosData.Children.Clear();
            spAtributosHora.Children.Clear();

            List<AtributoModelo> atributos;
            string nomeObjeto;

            if (itemModelo is EntidadeModelo)
            {
                atributos = (itemModelo as EntidadeModelo).Atributos;
                nomeObjeto = (itemModelo as EntidadeModelo).Nome;
            }
            else
            {
                atributos = (itemModelo as LigacaoModelo).Atributos;
                nomeObjeto = (itemModelo as LigacaoModelo).Nome;
            }

            foreach (var atributoModelo in atributos)
            {
                if (atributoModelo.Tipo == TipoDeDado.DataHora)
                {
                    spAtributosDataHora.Children.Add(CriarRadioButtonAtributoDataHora(nomeObjeto, atributoModelo));
                }
                else if (atributoModelo.Tipo == TipoDeDado.Data)
                {
                    spAtributosData.Children.Add(CriarRadioButtonAtributoDataHora(nomeObjeto, atributoModelo));
                }
                else if (atributoModelo.Tipo == TipoDeDado.Hora)
                {
                    spAtributosHora.Children.Add(CriarRadioButtonAtributoDataHora(nomeObjeto, atributoModelo));
                }
            }
        }

        /// <summary>
        /// Creates one radio for an attribute, with the AtributoModelo in its Tag for the handler
        /// and sync code. No GroupName is set, so WPF makes radios in the same panel exclusive.
        /// Exclusivity across panels is handled in RbDataHora_Checked. IsChecked is set before the
        /// handlers are attached, so the initial state does not trigger a sync.
        /// </summary>
        private RadioButton CriarRadioButtonAtributoDataHora(string nomeObjeto, AtributoModelo atributoModelo)
        {
            RadioButton rbItemAtributo = new RadioButton
               {
                   Content = atributoModelo.NomeExibicao,
                   Tag = atributoModelo,
                   Margin = new Thickness(0, 0, 0, 5),
                   Style = Application.Current.Resources["MaterialDesignDarkRadioButton"] as Style
               };

            rbItemAtributo.IsChecked = AtributoEstaSelecionado(nomeObjeto, atributoModelo);
            rbItemAtributo.Checked += RbDataHora_Checked;
            rbItemAtributo.Unchecked += RbDataHora_Checked;
            return rbItemAtributo;
        }

        /// <summary>
        /// True only when DataHoraItens has an entry for this object name and attribute name with
        /// Selecionado set. The lookup compares names only; Tipo is not compared.
        /// </summary>
        private bool AtributoEstaSelecionado(string nomeObjeto, AtributoModelo atributoModelo)
        {
            var atributo = DataHoraItens.FirstOrDefault(atr => atr.NomeObjeto == nomeObjeto && atr.NomeAtributo == atributoModelo.Nome);
            return atributo != null && atributo.Selecionado;
        }

        /// <summary>
        /// Runs on both Checked and Unchecked. When a date-time radio is checked, every date and
        /// time radio is cleared; when a date or time radio is checked, every date-time radio is
        /// cleared. The result is either one date-time attribute alone, or at most one date plus at
        /// most one time. For example, with date A and time B checked, checking date-time C clears
        /// A and B, and the sync below stores C as true and A and B as false.
        /// </summary>
        private void RbDataHora_Checked(object sender, RoutedEventArgs e)
        {
            if ((sender as RadioButton).IsChecked == true)
            {
                if (((AtributoModelo) (sender as RadioButton).Tag).Tipo == TipoDeDado.DataHora)
                {
                    foreach (var rb in spAtributosData.Children.OfType<RadioButton>())
                    {
                        // The handlers are detached while the radio is cleared in code, so the
                        // cleared radio does not re-enter this method. They are reattached right
                        // after, so later user clicks are still tracked.
                        rb.Checked -= RbDataHora_Checked;
                        rb.Unchecked -= RbDataHora_Checked;
                        rb.IsChecked = false;
                        rb.Checked += RbDataHora_Checked;
                        rb.Unchecked += RbDataHora_Checked;
                    }
                    foreach (var rb in spAtributosHora.Children.OfType<RadioButton>())
                    {
                        rb.Checked -= RbDataHora_Checked;
                        rb.Unchecked -= RbDataHora_Checked;
                        rb.IsChecked = false;
                        rb.Checked += RbDataHora_Checked;
                        rb.Unchecked += RbDataHora_Checked;
                    }
                }
                else if (((AtributoModelo) (sender as RadioButton).Tag).Tipo == TipoDeDado.Data)
                {
                    foreach (var rb in spAtributosDataHora.Children.OfType<RadioButton>())
                    {
                        rb.Checked -= RbDataHora_Checked;
                        rb.Unchecked -= RbDataHora_Checked;
                        rb.IsChecked = false;
                        rb.Checked += RbDataHora_Checked;
                        rb.Unchecked += RbDataHora_Checked;
                    }
                }
                else if (((AtributoModelo) (sender as RadioButton).Tag).Tipo == TipoDeDado.Hora)
                {
                    foreach (var rb in spAtributosDataHora.Children.OfType<RadioButton>())
                    {
                        rb.Checked -= RbDataHora_Checked;
                        rb.Unchecked -= RbDataHora_Checked;
                        rb.IsChecked = false;
                        rb.Checked += RbDataHora_Checked;
                        rb.Unchecked += RbDataHora_Checked;
                    }
                }
            }
            
            // After any change, every radio shown is written to DataHoraItens for the object
            // selected in tvDataHora. Group nodes have a null Tag and are skipped.
            if (tvDataHora.SelectedItem is TreeViewItem && ((TreeViewItem)tvDataHora.SelectedItem).Tag != null)
            {
                if (((TreeViewItem)tvDataHora.SelectedItem).Tag is EntidadeModelo)
                {
                    AtualizarParametrosDataHora(((TreeViewItem)tvDataHora.SelectedItem).Tag as EntidadeModelo);
                }
                else if (((TreeViewItem)tvDataHora.SelectedItem).Tag is LigacaoModelo)
                {
                    AtualizarParametrosDataHora(((TreeViewItem)tvDataHora.SelectedItem).Tag as LigacaoModelo);
                }
            }
        }

        /// <summary>
        /// Writes the state of every radio in the three panels under Tipo "Entidade", the string
        /// that AtualizarAtributosDataHoraItens tests for.
        /// </summary>
        private void AtualizarParametrosDataHora(EntidadeModelo entidadeModelo)
        {
            foreach (var item in spAtributosDataHora.Children.OfType<RadioButton>())
            {
                AtualizarParametrosDataHora("Entidade", entidadeModelo.Nome, item);
            }

            foreach (var item in spAtributosData.Children.OfType<RadioButton>())
            {
                AtualizarParametrosDataHora("Entidade", entidadeModelo.Nome, item);
            }

            foreach (var item in spAtributosHora.Children.OfType<RadioButton>())
            {
                AtualizarParametrosDataHora("Entidade", entidadeModelo.Nome, item);
            }
        }

        /// <summary>
        /// Same pass for a link, stored with Tipo "Ligacao", which the pruning code treats as a
        /// link like any other non-"Entidade" value.
        /// </summary>
        private void AtualizarParametrosDataHora(LigacaoModelo ligacaoModelo)
        {
            foreach (var item in spAtributosDataHora.Children.OfType<RadioButton>())
            {
                AtualizarParametrosDataHora("Ligacao", ligacaoModelo.Nome, item);
            }

            foreach (var item in spAtributosData.Children.OfType<RadioButton>())
            {
                AtualizarParametrosDataHora("Ligacao", ligacaoModelo.Nome, item);
            }

            foreach (var item in spAtributosHora.Children.OfType<RadioButton>())
            {
                AtualizarParametrosDataHora("Ligacao", ligacaoModelo.Nome, item);
            }
        }

        /// <summary>
        /// Finds the entry by object name and attribute name and updates Selecionado, or adds a new
        /// entry when none exists. Unchecked radios also get entries, stored with Selecionado
        /// false. The nullable cast does not fail here because these radios are created with a bool
        /// value.
        /// </summary>
        private void AtualizarParametrosDataHora(string tipoObjeto, string nomeObjeto, RadioButton rbItem)
        {
            var atributoDataHora = DataHoraItens.FirstOrDefault(atr => atr.NomeObjeto == nomeObjeto && atr.NomeAtributo == ((AtributoModelo)rbItem.Tag).Nome);

            if (atributoDataHora == null)
            {
                atributoDataHora = new ParametrosDataHora
                                       {
                                           Tipo = tipoObjeto,
                                           NomeObjeto = nomeObjeto,
                                           NomeAtributo = ((AtributoModelo)rbItem.Tag).Nome,
                                           NomeExibicaoAtributo = ((AtributoModelo)rbItem.Tag).NomeExibicao,
                                           Selecionado = (bool)rbItem.IsChecked
                                       };
                DataHoraItens.Add(atributoDataHora);
            }
            else
            {
                atributoDataHora.Selecionado = (bool)rbItem.IsChecked;
            }
        }

        private void AplicarValoresDaTela()
        {
            if (!String.IsNullOrEmpty(txbDistILeque.Text))
                App.ParametrosDistribuicao.Leque.DistanciaItens = Convert.ToDouble(txbDistILeque.Text);

            if (!String.IsNullOrEmpty(txbDistILequeDelimitado.Text))
                App.ParametrosDistribuicao.LequeDelimitado.DistanciaItens = Convert.ToDouble(txbDistILequeDelimitado.Text);

            if (!String.IsNullOrEmpty(txbLarguraILequeDelimitado.Text))
                App.ParametrosDistribuicao.LequeDelimitado.LarguraIdeal = Convert.ToDouble(txbLarguraILequeDelimitado.Text);

            if (!String.IsNullOrEmpty(txbAlturaILequeDelimitado.Text))
                App.ParametrosDistribuicao.LequeDelimitado.AlturaIdeal = Convert.ToDouble(txbAlturaILequeDelimitado.Text);

            if (!String.IsNullOrEmpty(txbDistILequeCompacto.Text))
                App.ParametrosDistribuicao.LequeCompacto.DistanciaItens = Convert.ToDouble(txbDistILequeCompacto.Text);

            if (!String.IsNullOrEmpty(txbLarguraILequeCompacto.Text))
                App.ParametrosDistribuicao.LequeCompacto.LarguraIdeal = Convert.ToDouble(txbLarguraILequeCompacto.Text);

            if (!String.IsNullOrEmpty(txbAlturaILequeCompacto.Text))
                App.ParametrosDistribuicao.LequeCompacto.AlturaIdeal = Convert.ToDouble(txbAlturaILequeCompacto.Text);

            if (!String.IsNullOrEmpty(txbFatorMultLequeCompacto.Text))
                App.ParametrosDistribuicao.LequeCompacto.FatorMultiplicador = Convert.ToDouble(txbFatorMultLequeCompacto.Text);

            if (!String.IsNullOrEmpty(txbDistICircularCheio.Text))
                App.ParametrosDistribuicao.CircularCheio.DistanciaItens = Convert.ToDouble(txbDistICircularCheio.Text);

            if (!String.IsNullOrEmpty(txtDistICircularCheioGrupos.Text))
                App.ParametrosDistribuicao.CircularCheioPorGrupos.DistanciaItens = Convert.ToDouble(txtDistICircularCheioGrupos.Text);

            if (!String.IsNullOrEmpty(txtDistGCircularCheioGrupos.Text))
                App.ParametrosDistribuicao.CircularCheioPorGrupos.DistanciaGrupos = Convert.ToDouble(txtDistGCircularCheioGrupos.Text);

            if (!String.IsNullOrEmpty(txbDistICircular.Text))
                App.ParametrosDistribuicao.Circular.DistanciaItens = Convert.ToDouble(txbDistICircular.Text);

            if (!String.IsNullOrEmpty(txtDistICircularGrupos.Text))
                App.ParametrosDistribuicao.CircularPorGrupos.DistanciaItens = Convert.ToDouble(txtDistICircularGrupos.Text);

            if (!String.IsNullOrEmpty(txtDistGCircularGrupos.Text))
                App.ParametrosDistribuicao.CircularPorGrupos.DistanciaGrupos = Convert.ToDouble(txtDistGCircularGrupos.Text);

            if (!String.IsNullOrEmpty(txbDistICircularHierarquico.Text))
                App.ParametrosDistribuicao.CircularHierarquico.DistanciaItens = Convert.ToDouble(txbDistICircularHierarquico.Text);

            if (!String.IsNullOrEmpty(txbDistGruposCircularHierarquico.Text))
                App.ParametrosDistribuicao.CircularHierarquico.DistanciaGrupos = Convert.ToDouble(txbDistGruposCircularHierarquico.Text);

            if (!String.IsNullOrEmpty(txbFatorDistCircularHierarquico.Text))
                App.ParametrosDistribuicao.CircularHierarquico.FatorDistanciamentoAvancoNiveis = Convert.ToDouble(txbFatorDistCircularHierarquico.Text);

            if (!String.IsNullOrEmpty(txtDistHArvore.Text))
                App.ParametrosDistribuicao.Arvore.DistanciaHorizontalItens = Convert.ToDouble(txtDistHArvore.Text);

            if (!String.IsNullOrEmpty(txtDistVArvore.Text))
                App.ParametrosDistribuicao.Arvore.DistanciaVerticalItens = Convert.ToDouble(txtDistVArvore.Text);

            if (!String.IsNullOrEmpty(txtDistGArvore.Text))
                App.ParametrosDistribuicao.Arvore.DistanciaGrupos = Convert.ToDouble(txtDistGArvore.Text);

            if (!String.IsNullOrEmpty(txtDistHHierarquico.Text))
                App.ParametrosDistribuicao.Hierarquia.DistanciaHorizontalItens = Convert.ToDouble(txtDistHHierarquico.Text);

            if (!String.IsNullOrEmpty(txtDistVHierarquico.Text))
                App.ParametrosDistribuicao.Hierarquia.DistanciaVerticalItens = Convert.ToDouble(txtDistVHierarquico.Text);

            if (!String.IsNullOrEmpty(txtDistGHierarquico.Text))
                App.ParametrosDistribuicao.Hierarquia.DistanciaGrupos = Convert.ToDouble(txtDistGHierarquico.Text);

            if (!String.IsNullOrEmpty(txtDistHIdentado.Text))
                App.ParametrosDistribuicao.Identado.DistanciaHorizontalItens = Convert.ToDouble(txtDistHIdentado.Text);

            if (!String.IsNullOrEmpty(txtDistVIdentado.Text))
                App.ParametrosDistribuicao.Identado.DistanciaVerticalItens = Convert.ToDouble(txtDistVIdentado.Text);

            if (!String.IsNullOrEmpty(txtDistGIdentado.Text))
                App.ParametrosDistribuicao.Identado.DistanciaGrupos = Convert.ToDouble(txtDistGIdentado.Text);

            // The direction changes only when one of its radios is checked; with neither checked,
            // the stored direction stays.
            if (rbIdentarEsquerdaParaDireita.IsChecked == true)
                App.ParametrosDistribuicao.Identado.Direcao = Direcionamento.EsquerdaParaDireita;
            else if (rbIdentarDireitaParaEsquerda.IsChecked == true)
                App.ParametrosDistribuicao.Identado.Direcao = Direcionamento.DireitaParaEsquerda;

            if (!String.IsNullOrEmpty(txtDistHMapaMental.Text))
                App.ParametrosDistribuicao.MapaMental.DistanciaHorizontalItens = Convert.ToDouble(txtDistHMapaMental.Text);

            if (!String.IsNullOrEmpty(txtDistVMapaMental.Text))
                App.ParametrosDistribuicao.MapaMental.DistanciaVerticalItens = Convert.ToDouble(txtDistVMapaMental.Text);

            if (!String.IsNullOrEmpty(txtDistGMapaMental.Text))
                App.ParametrosDistribuicao.MapaMental.DistanciaGrupos = Convert.ToDouble(txtDistGMapaMental.Text);

            if (!String.IsNullOrEmpty(txtDistHBloco.Text))
                App.ParametrosDistribuicao.Bloco.DistanciaHorizontalItens = Convert.ToDouble(txtDistHBloco.Text);

            if (!String.IsNullOrEmpty(txtDistVBloco.Text))
                App.ParametrosDistribuicao.Bloco.DistanciaVerticalItens = Convert.ToDouble(txtDistVBloco.Text);

            if (!String.IsNullOrEmpty(txtDistHBlocoHorizontal.Text))
                App.ParametrosDistribuicao.BlocoHorizontal.DistanciaHorizontalItens = Convert.ToDouble(txtDistHBlocoHorizontal.Text);

            if (!String.IsNullOrEmpty(txtDistVBlocoHorizontal.Text))
                App.ParametrosDistribuicao.BlocoHorizontal.DistanciaVerticalItens = Convert.ToDouble(txtDistVBlocoHorizontal.Text);

            // The maximum-rows field is read as an integer, so a value such as "6.5" throws here,
            // unlike the double fields.
            if (!String.IsNullOrEmpty(txtAlturaBlocoHorizontal.Text))
                App.ParametrosDistribuicao.BlocoHorizontal.NumeroMaximoLinhas = Convert.ToInt32(txtAlturaBlocoHorizontal.Text);

            if (!String.IsNullOrEmpty(txtDistHBlocoVertical.Text))
                App.ParametrosDistribuicao.BlocoVertical.DistanciaHorizontalItens = Convert.ToDouble(txtDistHBlocoVertical.Text);

            if (!String.IsNullOrEmpty(txtDistVBlocoVertical.Text))
                App.ParametrosDistribuicao.BlocoVertical.DistanciaVerticalItens = Convert.ToDouble(txtDistVBlocoVertical.Text);

            if (!String.IsNullOrEmpty(txtLarguraBlocoVertical.Text))
                App.ParametrosDistribuicao.BlocoVertical.NumeroMaximoColunas = Convert.ToInt32(txtLarguraBlocoVertical.Text);

            if (!String.IsNullOrEmpty(txtDistIVertical.Text))
                App.ParametrosDistribuicao.Vertical.DistanciaItens = Convert.ToDouble(txtDistIVertical.Text);

            // Both flags are written only when one radio is checked. With both unchecked, the
            // previous pair is kept instead of being set to false, false.
            if (rbVerticalPorLinha.IsChecked == true || rbVerticalPorIcone.IsChecked == true)
            {
                App.ParametrosDistribuicao.Vertical.DistanciarPelasLinhas = (bool)rbVerticalPorLinha.IsChecked;
                App.ParametrosDistribuicao.Vertical.DistanciarPelasEntidades = (bool)rbVerticalPorIcone.IsChecked;   
            }

            if (!String.IsNullOrEmpty(txtDistVVerticalGrupos.Text))
                App.ParametrosDistribuicao.VerticalPorGrupos.DistanciaItens = Convert.ToDouble(txtDistVVerticalGrupos.Text);

            if (!String.IsNullOrEmpty(txtDistGVerticalGrupos.Text))
                App.ParametrosDistribuicao.VerticalPorGrupos.DistanciaGrupos = Convert.ToDouble(txtDistGVerticalGrupos.Text);

            if (rbVerticalPorGruposPorLinha.IsChecked == true || rbVerticalPorGruposPorIcone.IsChecked == true)
            {
                App.ParametrosDistribuicao.VerticalPorGrupos.DistanciarPelasLinhas = (bool)rbVerticalPorGruposPorLinha.IsChecked;
                App.ParametrosDistribuicao.VerticalPorGrupos.DistanciarPelasEntidades = (bool)rbVerticalPorGruposPorIcone.IsChecked;   
            }

            if (!String.IsNullOrEmpty(txtDistIHorizontal.Text))
                App.ParametrosDistribuicao.Horizontal.DistanciaItens = Convert.ToDouble(txtDistIHorizontal.Text);

            if (!String.IsNullOrEmpty(txtDistIHorizontDataHora.Text))
                App.ParametrosDistribuicao.HorizontalDataHora.DistanciaItens = Convert.ToDouble(txtDistIHorizontDataHora.Text);

            if (!String.IsNullOrEmpty(txtDistIAgrupTemp.Text))
                App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaItens = Convert.ToDouble(txtDistIAgrupTemp.Text);

            if (!String.IsNullOrEmpty(txtDistGAgrupTemp.Text))
                App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaGrupos = Convert.ToDouble(txtDistGAgrupTemp.Text);

            if (!String.IsNullOrEmpty(txtDistTAgrupTemp.Text))
                App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaTemporal = Convert.ToDouble(txtDistTAgrupTemp.Text);

            // Same rule for the two temporal-span flags: they are written only when either radio
            // is checked.
            if (rbAbrangUAgrupTemp.IsChecked == true || rbAbrangTAgrupTemp.IsChecked == true)
            {
                App.ParametrosDistribuicao.AgrupamentoTemporal.AbrangenciaTemporalUnitaria = (bool) rbAbrangUAgrupTemp.IsChecked;
                App.ParametrosDistribuicao.AgrupamentoTemporal.AbrangenciaTemporalTotal = (bool) rbAbrangTAgrupTemp.IsChecked;
            }

            // Reverse of the mapping in CarregarConfiguracoes. Index -1 (no selection) falls into
            // default and is saved as "Segundos", the same as index 0.
            switch (cbDistTAgrupTemp.SelectedIndex)
            {
                case 0:
                default:
                    App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaTemporalMedida = "Segundos";
                    break;
                case 1:
                    App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaTemporalMedida = "Minutos";
                    break;
                case 2:
                    App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaTemporalMedida = "Horas";
                    break;
                case 3:
                    App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaTemporalMedida = "Dias";
                    break;
                case 4:
                    App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaTemporalMedida = "Semanas";
                    break;
                case 5:
                    App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaTemporalMedida = "Meses";
                    break;
                case 6:
                    App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaTemporalMedida = "Anos";
                    break;
            }
            
            // When the list was loaded from App, this assigns the same list back. Otherwise it
            // publishes the list created during loading.
            App.ParametrosDistribuicao.DataHoraItens = DataHoraItens;
        }

        /// <summary>
        /// Runs the layout chosen in tvLayouts on the board. Every value on screen, not only the
        /// chosen layout's, is stored and the file is written before the layout runs. A group node
        /// matches no case, so nothing is laid out, yet the values are still saved and Board is
        /// still marked edited.
        /// </summary>
        private void btnAplicarLayout_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a selected TreeViewItem nothing is stored or saved.
                if (tvLayouts.SelectedItem == null)
                    return;

                if (!(tvLayouts.SelectedItem is TreeViewItem))
                    return;

                AplicarValoresDaTela();
                App.ParametrosDistribuicao.GravarArquivoDeConfiguracoes();

                switch (((TreeViewItem)tvLayouts.SelectedItem).Name)
                {
                    case "tviLeque":
                        OrganizarItens.OrganizarLeque(Board);
                        break;
                    case "tviLequeDelimitado":
                        OrganizarItens.OrganizarLequeDelimitado(Board);
                        break;
                    case "tviLequeCompacto":
                        OrganizarItens.OrganizarLequeCompacto(Board);
                        break;
                    case "tviCircularCheio":
                        OrganizarItens.OrganizarCircularCheio(Board);
                        break;
                    case "tviCircularCheioPorGrupos":
                        OrganizarItens.OrganizarCircularCheioPorGrupos(Board);
                        break;
                    case "tviCircular":
                        OrganizarItens.OrganizarCircular(Board);
                        break;
                    case "tviCircularPorGrupos":
                        OrganizarItens.OrganizarCircularGrupos(Board);
                        break;
                    case "tviCircularHierarquico":
                        OrganizarItens.OrganizarCircularHierarquico(Board);
                        break;
                    case "tviArvore":
                        OrganizarItens.OrganizarArvore(Board);
                        break;
                    case "tviHierarquico":
                        OrganizarItens.OrganizarHierarquia(Board);
                        break;
                    case "tviIdentado":
                        OrganizarItens.OrganizarIdentado(Board);
                        break;
                    case "tviMapaMental":
                        OrganizarItens.OrganizarMapaMental(Board);
                        break;
                    case "tviBlocos":
                        OrganizarItens.OrganizarBloco(Board);
                        break;
                    case "tviBlocoHorizontal":
                        OrganizarItens.OrganizarBlocoHorizontal(Board);
                        break;
                    case "tviBlocoVertical":
                        OrganizarItens.OrganizarBlocoVertical(Board);
                        break;
                    case "tviVertical":
                        OrganizarItens.OrganizarLinhaDeTemaVerticalmente(Board);
                        break;
                    case "tviVerticalPorGrupos":
                        OrganizarItens.OrganizarLinhaDeTemaVerticalmentePorGrupos(Board);
                        break;
                    case "tviHorizontal":
                        OrganizarItens.OrganizarLinhaDeTemaHorizontalmente(Board);
                        break;
                    case "tviHorizontalPorDataEHora":
                        OrganizarItens.OrganizarLinhaDeTemaHorizontalmentePorDataEHora(Board);
                        break;
                    case "tviAgrupamentoTemporal":
                        OrganizarItens.OrganizarAgrupamentoTemporal(Board);
                        break;
                }

                // Set after any switch that finished without throwing, including when no case
                // matched.
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                // Any failure in parsing, saving or laying out is shown as a message, and the
                // window stays open.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Stores the screen values, writes the file and closes, in that order. An exception at any
        /// step skips Close, so the user can correct the value and try again.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AplicarValoresDaTela();
                App.ParametrosDistribuicao.GravarArquivoDeConfiguracoes();
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Closes without AplicarValoresDaTela, so text and radio edits to the distribution values
        /// are dropped. Date/time choices already written into a list shared with App stay in it.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Only a Yes answer loads the defaults, and then only into the controls.
        /// </summary>
        private void btnRestaurarPadrao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CbMessageBox.Show(Lang.Message("Confirma_que_deseja_restaurar_os_valores_padrao"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    CarregarValoresPadrao();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Panels are hidden before the checks, so the previous panel disappears even when the new
        /// selection is null or not a TreeViewItem.
        /// </summary>
        private void tvLayouts_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                EsconderPaineis();

                if (((TreeView)sender).SelectedItem == null)
                    return;

                if (!(((TreeView)sender).SelectedItem is TreeViewItem))
                    return;

                AtualizarPainelLayout(((TreeView)sender).SelectedItem as TreeViewItem);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same flow for the date/time tree: hide every panel first, then show the attribute tab
        /// only for an entity or link node.
        /// </summary>
        private void tvDataHora_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                EsconderPaineis();

                if (tvDataHora.SelectedItem == null)
                    return;

                if (!(tvDataHora.SelectedItem is TreeViewItem))
                    return;

                AtualizarPainelDataHora(tvDataHora.SelectedItem as TreeViewItem);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// When the user switches between the two trees' tabs, the panel for that tree's current
        /// selection is shown again. This is needed because each tree keeps its own selection while
        /// the other tab is shown. Index 0 uses tvLayouts and index 1 uses tvDataHora; any other
        /// index leaves all panels hidden.
        /// </summary>
        private void tcPainelSelecao_SelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                EsconderPaineis();

                if (tcPainelSelecao.SelectedIndex == 0)
                {
                    if (tvLayouts.SelectedItem == null)
                        return;

                    if (!(tvLayouts.SelectedItem is TreeViewItem))
                        return;

                    AtualizarPainelLayout(tvLayouts.SelectedItem as TreeViewItem);
                }
                else if (tcPainelSelecao.SelectedIndex == 1)
                {
                    if (tvDataHora.SelectedItem == null)
                        return;

                    if (!(tvDataHora.SelectedItem is TreeViewItem))
                        return;

                    AtualizarPainelDataHora(tvDataHora.SelectedItem as TreeViewItem);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Suppresses the space key before it reaches the text box, so spaces never enter the
        /// numeric fields.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
                e.Handled = true;
        }

        /// <summary>
        /// Blocks a text-input chunk made only of non-digit characters. For example, "7" does not
        /// match and is accepted, while "a", "," or "-" match and are rejected. A chunk mixing
        /// digits and other characters, such as "1a", does not match and passes.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[^0-9]+$");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
