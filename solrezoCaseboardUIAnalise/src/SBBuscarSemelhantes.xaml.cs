/*
 * Finds and merges near-duplicate entities on a board. A search builds comparison texts for each
 * entity according to the chosen mode and scores every pair from 0 to 1 with a Levenshtein-based
 * measure. Matches at or above the chosen threshold are grouped under a principal entity, groups
 * with the same set of entities are dropped, and the rest are shown in a two-level tree. The
 * action buttons work on the group of the selected tree item: they zoom to it, change the board
 * selection, or merge it into one surviving entity, either on the board only or also in the
 * database. Merging relinks the other entities' connections to the survivor, deletes them from the
 * board and removes them from the result tree.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for SBBuscarSemelhantes.xaml
    /// </summary>
    public partial class SBBuscarSemelhantes : UserControl
    {
        /// <summary>
        /// Board that is searched, zoomed, selected on and edited; it is set once in the
        /// constructor.
        /// </summary>
        private Board Board;
        /// <summary>
        /// Holds the "same type only" checkbox state from before modes 1 and 3 forced it on, so it
        /// can be restored when another mode is chosen.
        /// </summary>
        private bool? EstadoAnteriorCbCombinarEntidadesIguais = false;
        /// <summary>
        /// Set when a child tree item has handled a double-click, so that the same click arriving
        /// at its parent item is ignored once.
        /// </summary>
        private bool executado;
        /// <summary>
        /// InitializeComponent runs before Board is assigned, so handlers fired while the XAML
        /// loads must not rely on Board.
        /// </summary>
        public SBBuscarSemelhantes(Board board)
        {
            InitializeComponent();
            Board = board;
        }
        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<EntidadeVisual> entidadesVisuais;

                if (cbSomenteSelecionados.IsChecked == true)
                {
                    entidadesVisuais = Board.GetEntidadesVisuaisSelecionadas();
                }
                else
                {
                    entidadesVisuais = Board.GetEntidadesVisuais();
                }

                double percentualLimiar = Convert.ToDouble(((ComboBoxItem)cbLimiar.SelectedItem).Tag.ToString());

                List<BuscaEntidadeSemelhante> resultado = new List<BuscaEntidadeSemelhante>();
                // Compares every entity with every other, in both directions, so n entities give
                // n·(n−1) comparisons. A and B therefore each appear in the other's group, and
                // ExcluirResultadosRepetidos later removes that mirror.
                for (int i = 0; i < entidadesVisuais.Count; i++)
                {
                    BuscaEntidadeSemelhante buscaEntidadeSemelhante = new BuscaEntidadeSemelhante();

                    // The principal is prepared once per outer entity and reused as side A of
                    // every comparison in the inner loop.
                    buscaEntidadeSemelhante.EntidadePrincipal = PrepararEntidadeSemelhante(entidadesVisuais[i]);

                    for (int j = 0; j < entidadesVisuais.Count; j++)
                    {
                        if (i != j)
                        {
                            // With "same type only" checked, pairs whose models have different
                            // Nome values are skipped before any text is built.
                            if (cbEntidadesMesmoTipo.IsChecked == true && (entidadesVisuais[i].Entidade.EntidadeModelo.Nome != entidadesVisuais[j].Entidade.EntidadeModelo.Nome))
                            {
                                continue;
                            }

                            // A new EntidadeSemelhante is built for each pair rather than reused.
                            // Each one stores its own PercentualDeSemelhanca, and the same entity
                            // can appear in several groups with different scores.
                            EntidadeSemelhante entidadeSemelhante = PrepararEntidadeSemelhante(entidadesVisuais[j]);

                            double percentual = CompararEntidades(buscaEntidadeSemelhante.EntidadePrincipal, entidadeSemelhante);

                            if (percentual >= percentualLimiar)
                            {
                                entidadeSemelhante.PercentualDeSemelhanca = percentual;
                                buscaEntidadeSemelhante.EntidadesSemelhantes.Add(entidadeSemelhante);
                            }
                        }
                    }
                    // Entities with no match above the threshold give no group at all, so the tree
                    // only lists entities that have at least one similar entity.
                    if (buscaEntidadeSemelhante.EntidadesSemelhantes.Any())
                    {
                        resultado.Add(buscaEntidadeSemelhante);
                    }
                }

                ExcluirResultadosRepetidos(resultado);

                MontarResultados(resultado);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds the comparison texts for one entity according to cbOPcoes: 0 joins all
        /// discriminator attributes into one text; 1 keeps one text per attribute; 2 joins the
        /// attributes plus the label text; 3 keeps one text per attribute plus the label as the
        /// last text; 4 uses the label only. Any other index leaves TextosComparacao empty, and
        /// every comparison then scores 0. Photo and file attributes are always skipped. Each mode
        /// also records display-name/value pairs in ValoresEtiquetaVisualizacao.
        /// </summary>
        private EntidadeSemelhante PrepararEntidadeSemelhante(EntidadeVisual entidadeVisual)
        {
            EntidadeSemelhante entidadeSemelhante = new EntidadeSemelhante();

            entidadeSemelhante.EntidadeVisual = entidadeVisual;

            // One parameter object is reused for every attribute. Only AtributoModelo changes per
            // iteration, and values are requested masked and as strings.
            AtributoHelperGetParametros atributoHelperGetParametros = new AtributoHelperGetParametros()
            {
                AplicarMascara = true,
                RetornarComoString = true,
                NomeObjeto = entidadeVisual.Entidade.EntidadeModelo.Nome
            };
            // The entity's attribute values are read once as a JObject and looked up per attribute
            // model below.
            JObject jAtributosEntidadeA = entidadeVisual.Entidade.GetJAtributos();

            switch (cbOPcoes.SelectedIndex)
            {
                case 0:
                    // A null value adds nothing when concatenated, so an entity with attributes
                    // "Ana", null and "12" compares as the single text "Ana12".
                    string valoresConcatenados = "";
                    foreach (AtributoModelo atrModeloEntidadeA in entidadeVisual.Entidade.EntidadeModelo.Atributos.Where(atr=> atr.Discriminador ))
                    {
                        if (atrModeloEntidadeA.Tipo == TipoDeDado.FotoIdentificacao || atrModeloEntidadeA.Tipo == TipoDeDado.Arquivo) continue;
                        atributoHelperGetParametros.AtributoModelo = atrModeloEntidadeA;
                        string valor = AtributoHelper.GetValorAtributo(jAtributosEntidadeA, atributoHelperGetParametros)?.ToString() ;
                        valoresConcatenados += valor;
                        entidadeSemelhante.ValoresEtiquetaVisualizacao.Add((atrModeloEntidadeA.NomeExibicao, valor) );
                    }
                    entidadeSemelhante.TextosComparacao.Add(valoresConcatenados);
                    break;
                case 1:
                    foreach (AtributoModelo atrModeloEntidadeA in entidadeVisual.Entidade.EntidadeModelo.Atributos.Where(atr => atr.Discriminador))
                    {
                        if (atrModeloEntidadeA.Tipo == TipoDeDado.FotoIdentificacao || atrModeloEntidadeA.Tipo == TipoDeDado.Arquivo) continue;
                        atributoHelperGetParametros.AtributoModelo = atrModeloEntidadeA;
                        var valor = AtributoHelper.GetValorAtributo(jAtributosEntidadeA, atributoHelperGetParametros);
                        // In per-attribute modes a null value stays in the list as its own entry.
                        // Positions must line up between the two entities, and CompararEntidades
                        // treats null as an empty slot.
                        entidadeSemelhante.TextosComparacao.Add(valor?.ToString());
                        entidadeSemelhante.ValoresEtiquetaVisualizacao.Add((atrModeloEntidadeA.NomeExibicao, valor?.ToString()));
                    }
                    break;
                case 2:
                    string texto = "";
                    foreach (AtributoModelo atrModeloEntidadeA in entidadeVisual.Entidade.EntidadeModelo.Atributos.Where(atr => atr.Discriminador))
                    {
                        if (atrModeloEntidadeA.Tipo == TipoDeDado.FotoIdentificacao || atrModeloEntidadeA.Tipo == TipoDeDado.Arquivo) continue;
                        atributoHelperGetParametros.AtributoModelo = atrModeloEntidadeA;
                        string valor = AtributoHelper.GetValorAtributo(jAtributosEntidadeA, atributoHelperGetParametros)?.ToString();
                        texto += valor;
                        entidadeSemelhante.ValoresEtiquetaVisualizacao.Add((atrModeloEntidadeA.NomeExibicao, valor));
                    }
                    // The label entry is added after the attribute pairs, so it is listed last for
                    // this entity.
                    entidadeSemelhante.ValoresEtiquetaVisualizacao.Add((Lang.Label("Etiqueta"), entidadeVisual.EtiquetaVisual.TextoFormatado.Text));
                    texto += entidadeVisual.EtiquetaVisual.TextoFormatado.Text;
                    entidadeSemelhante.TextosComparacao.Add(texto);
                    break;
                case 3:
                    foreach (AtributoModelo atrModeloEntidadeA in entidadeVisual.Entidade.EntidadeModelo.Atributos.Where(atr => atr.Discriminador))
                    {
                        if (atrModeloEntidadeA.Tipo == TipoDeDado.FotoIdentificacao || atrModeloEntidadeA.Tipo == TipoDeDado.Arquivo) continue;
                        atributoHelperGetParametros.AtributoModelo = atrModeloEntidadeA;
                        var valor = AtributoHelper.GetValorAtributo(jAtributosEntidadeA, atributoHelperGetParametros);
                        entidadeSemelhante.TextosComparacao.Add(valor?.ToString());
                        entidadeSemelhante.ValoresEtiquetaVisualizacao.Add((atrModeloEntidadeA.NomeExibicao, valor?.ToString()));
                    }
                    entidadeSemelhante.ValoresEtiquetaVisualizacao.Add((Lang.Label("Etiqueta"), entidadeVisual.EtiquetaVisual.TextoFormatado.Text));
                    // The label is appended after the attributes, so it is compared with the other
                    // entity's label only when both have the same number of discriminator
                    // attributes.
                    entidadeSemelhante.TextosComparacao.Add(entidadeVisual.EtiquetaVisual.TextoFormatado.Text);
                    break;
                case 4:
                    entidadeSemelhante.ValoresEtiquetaVisualizacao.Add((Lang.Label("Etiqueta"), entidadeVisual.EtiquetaVisual.TextoFormatado.Text));
                    entidadeSemelhante.TextosComparacao.Add(entidadeVisual.EtiquetaVisual.TextoFormatado.Text);
                    break;
            }

            return entidadeSemelhante;
        }
        /// <summary>
        /// Scores two prepared entities from 0 to 1. Texts are compared position by position. Each
        /// position scores 1 − distance / longer length, and the result is the average over the
        /// counted positions. A position where both texts are empty is not counted. A position
        /// where only one is empty counts as 0. Example: A = ["Ana","123"], B = ["Ana",""] gives
        /// 1.0 for the first position and 0 for the second, so the result is 1.0 / 2 = 0.5.
        /// </summary>
        private double CompararEntidades(EntidadeSemelhante entidadeSemelhanteA, EntidadeSemelhante entidadeSemelhanteB)
        {
            if (!entidadeSemelhanteA.TextosComparacao.Any() && !entidadeSemelhanteB.TextosComparacao.Any())
            {
                return 0;
            }

            // Lists of different lengths cannot be paired by position. This happens in modes 1 and
            // 3 when the models have different numbers of discriminator attributes, and the pair
            // then scores 0.
            if (entidadeSemelhanteA.TextosComparacao.Count != entidadeSemelhanteB.TextosComparacao.Count)
            {
                return 0;
            }

            double percentual = 0;

            int textosIguais = 0;
            for (int i = 0; i < entidadeSemelhanteA.TextosComparacao.Count; i++)
            {
                
                if (string.IsNullOrEmpty(entidadeSemelhanteA.TextosComparacao[i]) && string.IsNullOrEmpty(entidadeSemelhanteB.TextosComparacao[i])) continue;
                if (string.IsNullOrEmpty(entidadeSemelhanteA.TextosComparacao[i]))
                {
                    textosIguais++;
                    continue;
                }
                if (string.IsNullOrEmpty(entidadeSemelhanteB.TextosComparacao[i]))
                {
                    textosIguais++;
                    continue;
                }

                // A distance of 1 between two 4-character texts, such as "abcd" and "abce", adds 1
                // − 1/4 = 0.75 to the running total.
                int dist = StringHelper.LevenshteinDistance(entidadeSemelhanteA.TextosComparacao[i], entidadeSemelhanteB.TextosComparacao[i]);
                percentual += 1D - (double)dist / (double)Math.Max(entidadeSemelhanteA.TextosComparacao[i].Length, entidadeSemelhanteB.TextosComparacao[i].Length);
                textosIguais++;
            }
            // Reached when every position was empty on both sides; returning early avoids dividing
            // by zero.
            if (textosIguais == 0)
            {
                return 0;
            }
            return (percentual / textosIguais);
        }
        /// <summary>
        /// Removes groups whose full set of entities, principal included, equals that of an earlier
        /// group. The first such group in list order is kept. The key is the entity GUIDs sorted
        /// and concatenated, so A with [B] and B with [A] both give the same key and only A's group
        /// remains. Groups that only partly overlap are all kept.
        /// </summary>
        private void ExcluirResultadosRepetidos(List<BuscaEntidadeSemelhante> entidadesSemelhantes)
        {
            List<string> lstGuidsControle = new List<string>();
            for (int i = 0; i < entidadesSemelhantes.Count; i++)
            {
                List<string> lstGuidsExibicao = new List<string>();
                lstGuidsExibicao.Add(entidadesSemelhantes[i].EntidadePrincipal.EntidadeVisual.Entidade.Guid);

                foreach (var item in entidadesSemelhantes[i].EntidadesSemelhantes)
                {
                    lstGuidsExibicao.Add(item.EntidadeVisual.Entidade.Guid);
                }

                // Sorting makes the key independent of which entity is the principal and of the
                // order of the similar entities.
                string chave = string.Join("", lstGuidsExibicao.OrderBy(gui=>gui));

                if (lstGuidsControle.Contains(chave)) 
                {
                    // Stepping i back after RemoveAt keeps the element that moved into index i
                    // from being skipped.
                    entidadesSemelhantes.RemoveAt(i); i--;
                }
                else
                {
                    lstGuidsControle.Add(chave);
                }
            }
        }

        /// <summary>
        /// Rebuilds the result tree from scratch. Groups come in descending order of match count,
        /// and within a group matches come in descending order of score. Top-level items hold the
        /// principal and child items hold its matches.
        /// </summary>
        private void MontarResultados(List<BuscaEntidadeSemelhante> entidadesSemelhantes)
        {
            tvResultados.Items.Clear();
            foreach (BuscaEntidadeSemelhante entSemelhante in entidadesSemelhantes.OrderByDescending(ent=>ent.EntidadesSemelhantes.Count))
            {
                UCEntidadeTextoEPercentualLateral uCEntidadeTextoEPercentualLateralPrincipal = new UCEntidadeTextoEPercentualLateral(entSemelhante.EntidadePrincipal);
                // The principal has no score of its own, so its percentage column is hidden by
                // giving it zero width.
                uCEntidadeTextoEPercentualLateralPrincipal.ColunaPercentual.Width = new GridLength(0);

                TreeViewItem treeViewItem = new TreeViewItem
                {
                    Header = uCEntidadeTextoEPercentualLateralPrincipal
                };
                // Both levels share one double-click handler, which uses the executado flag to
                // tell a child click from its parent's.
                treeViewItem.MouseDoubleClick += TviEntidade_MouseDoubleClick;
                foreach (var entSemelhanteSegundaria in entSemelhante.EntidadesSemelhantes.OrderByDescending(ent=>ent.PercentualDeSemelhanca))
                {
                    UCEntidadeTextoEPercentualLateral uCEntidadeTextoEPercentualLateralSegundaria = new UCEntidadeTextoEPercentualLateral(entSemelhanteSegundaria);
                    TreeViewItem treeViewItemSecundaria = new TreeViewItem { Header = uCEntidadeTextoEPercentualLateralSegundaria };
                    treeViewItemSecundaria.MouseDoubleClick += TviEntidade_MouseDoubleClick;
                    treeViewItem.Items.Add(treeViewItemSecundaria);
                }
                tvResultados.Items.Add(treeViewItem);
            }
        }

        /// <summary>
        /// In modes 1 and 3 texts are compared by attribute position, so entities must share a
        /// model. These modes force "same type only" on and lock it, and the earlier state is
        /// restored when another mode is chosen.
        /// </summary>
        private void cbOPcoes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectionChanged can fire while InitializeComponent is still creating the
                // controls, when these fields are still null.
                if (cbEntidadesMesmoTipo == null || cbOPcoes == null)
                {
                    return;
                }

                if (cbOPcoes.SelectedIndex == 1 || cbOPcoes.SelectedIndex == 3)
                {
                    EstadoAnteriorCbCombinarEntidadesIguais = cbEntidadesMesmoTipo.IsChecked;
                    cbEntidadesMesmoTipo.IsChecked = true;
                    cbEntidadesMesmoTipo.IsEnabled = false;
                    return;
                }
                else
                {
                    cbEntidadesMesmoTipo.IsEnabled = true;
                    cbEntidadesMesmoTipo.IsChecked = EstadoAnteriorCbCombinarEntidadesIguais;

                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Zooms the board to the double-clicked entity. A double-click on a child item also
        /// reaches its parent item. After the child zooms, executado is set, and the parent's call
        /// then clears the flag and returns, so the view stays on the child.
        /// </summary>
        private void TviEntidade_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (executado)
                {
                    executado = false;
                    return;
                }
                TreeViewItem tvi = (TreeViewItem)sender;

                if(!(tvi.Header is UCEntidadeTextoEPercentualLateral uCEntidadeTextoEPercentualLateral))
                {
                    return;
                }
                Board.ZoomNosIndicados(new List<EntidadeVisual>() { uCEntidadeTextoEPercentualLateral.EntidadeVisual}, new List<LigacaoVisual>() );

                // Only child items, whose Parent is a TreeViewItem, arm the flag. A top-level item
                // has the TreeView as its parent, so no second call follows it.
                if(tvi.Parent is TreeViewItem)
                {
                    executado = true;
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Zooms to the whole group of the selected item. If a child is selected, its parent item
        /// is used, so the principal and all its matches are included.
        /// </summary>
        private void btnMostrarNoDiagrama_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tvResultados.SelectedItem == null) return;
                TreeViewItem tvi = (TreeViewItem)tvResultados.SelectedItem;

                if (tvi == null) return;

                // This resolution to the top-level item is repeated in each group button below, so
                // every action works on a whole group rather than on a single match.
                if (tvi.Parent is TreeViewItem)
                {
                    tvi = tvi.Parent as TreeViewItem;
                }

                if (!(tvi.Header is UCEntidadeTextoEPercentualLateral uCEntidadeTextoEPercentualLateral)) return;

                List<EntidadeVisual> entidades = new List<EntidadeVisual>();
                entidades.Add(uCEntidadeTextoEPercentualLateral.EntidadeVisual);

                foreach(TreeViewItem tviSegundario in tvi.Items)
                {
                    UCEntidadeTextoEPercentualLateral uCEntidadeTextoEPercentualLateralSegundaria = (UCEntidadeTextoEPercentualLateral)tviSegundario.Header;
                    if (uCEntidadeTextoEPercentualLateral != null)
                    {
                        entidades.Add(uCEntidadeTextoEPercentualLateralSegundaria.EntidadeVisual);
                    }
                }

                Board.ZoomNosIndicados(entidades, new List<LigacaoVisual>());
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Replaces the board selection with the selected group's entities: it first clears the
        /// selection, then adds the principal and each match.
        /// </summary>
        private void btnSelecionar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tvResultados.SelectedItem == null) return;
                TreeViewItem tvi = (TreeViewItem)tvResultados.SelectedItem;

                if (tvi == null) return;

                if (tvi.Parent is TreeViewItem)
                {
                    tvi = tvi.Parent as TreeViewItem;
                }

                if (!(tvi.Header is UCEntidadeTextoEPercentualLateral uCEntidadeTextoEPercentualLateral)) return;

                Board.RetirarSelecaoTodos(true, true);

                Board.AdicionarASelecao(uCEntidadeTextoEPercentualLateral.EntidadeVisual);

                foreach (TreeViewItem tviSegundario in tvi.Items)
                {
                    UCEntidadeTextoEPercentualLateral uCEntidadeTextoEPercentualLateralSegundaria = (UCEntidadeTextoEPercentualLateral)tviSegundario.Header;
                    if (uCEntidadeTextoEPercentualLateral != null)
                    {
                        Board.AdicionarASelecao(uCEntidadeTextoEPercentualLateralSegundaria.EntidadeVisual);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Adds the selected group's entities to the current board selection without clearing what
        /// is already selected.
        /// </summary>
        private void btnAdicionarASelecao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tvResultados.SelectedItem == null) return;
                TreeViewItem tvi = (TreeViewItem)tvResultados.SelectedItem;

                if (tvi == null) return;

                if (tvi.Parent is TreeViewItem)
                {
                    tvi = tvi.Parent as TreeViewItem;
                }

                if (!(tvi.Header is UCEntidadeTextoEPercentualLateral uCEntidadeTextoEPercentualLateral)) return;

                Board.AdicionarASelecao(uCEntidadeTextoEPercentualLateral.EntidadeVisual);

                foreach (TreeViewItem tviSegundario in tvi.Items)
                {
                    UCEntidadeTextoEPercentualLateral uCEntidadeTextoEPercentualLateralSegundaria = (UCEntidadeTextoEPercentualLateral)tviSegundario.Header;
                    if (uCEntidadeTextoEPercentualLateral != null)
                    {
                        Board.AdicionarASelecao(uCEntidadeTextoEPercentualLateralSegundaria.EntidadeVisual);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Removes the principal and every match of the selected group from the board selection;
        /// other selected entities stay selected.
        /// </summary>
        private void btnRemoverDaSelecao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tvResultados.SelectedItem == null) return;
                TreeViewItem tvi = (TreeViewItem)tvResultados.SelectedItem;

                if (tvi == null) return;

                if (tvi.Parent is TreeViewItem)
                {
                    tvi = tvi.Parent as TreeViewItem;
                }

                if (!(tvi.Header is UCEntidadeTextoEPercentualLateral uCEntidadeTextoEPercentualLateral)) return;

                Board.RemoverDaSelecao(uCEntidadeTextoEPercentualLateral.EntidadeVisual);

                foreach (TreeViewItem tviSegundario in tvi.Items)
                {
                    UCEntidadeTextoEPercentualLateral uCEntidadeTextoEPercentualLateralSegundaria = (UCEntidadeTextoEPercentualLateral)tviSegundario.Header;
                    if (uCEntidadeTextoEPercentualLateral != null)
                    {
                        Board.RemoverDaSelecao(uCEntidadeTextoEPercentualLateralSegundaria.EntidadeVisual);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Collects the selected group, principal first, and merges it on the board only; the
        /// database is left unchanged.
        /// </summary>
        private void btnMesclarNoDiagrama_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tvResultados.SelectedItem == null) return;
                TreeViewItem tvi = (TreeViewItem)tvResultados.SelectedItem;

                if (tvi == null) return;

                if (tvi.Parent is TreeViewItem)
                {
                    tvi = tvi.Parent as TreeViewItem;
                }

                if (!(tvi.Header is UCEntidadeTextoEPercentualLateral uCEntidadeTextoEPercentualLateral)) return;

                List<EntidadeVisual> entidadesVisuaisSelecionadas = new List<EntidadeVisual>();
                entidadesVisuaisSelecionadas.Add(uCEntidadeTextoEPercentualLateral.EntidadeVisual);

                foreach (TreeViewItem tviSegundario in tvi.Items)
                {
                    UCEntidadeTextoEPercentualLateral uCEntidadeTextoEPercentualLateralSegundaria = (UCEntidadeTextoEPercentualLateral)tviSegundario.Header;
                    if (uCEntidadeTextoEPercentualLateral != null)
                    {
                        entidadesVisuaisSelecionadas.Add(uCEntidadeTextoEPercentualLateralSegundaria.EntidadeVisual);
                    }
                }

                MesclarEntidades(entidadesVisuaisSelecionadas);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same collection as the on-board merge, but passes true so that each merge is also
        /// written to the database through EntidadeBO.
        /// </summary>
        private void btnMesclarNoBanco_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tvResultados.SelectedItem == null) return;
                TreeViewItem tvi = (TreeViewItem)tvResultados.SelectedItem;

                if (tvi == null) return;

                if (tvi.Parent is TreeViewItem)
                {
                    tvi = tvi.Parent as TreeViewItem;
                }

                if (!(tvi.Header is UCEntidadeTextoEPercentualLateral uCEntidadeTextoEPercentualLateral)) return;

                List<EntidadeVisual> entidadesVisuaisSelecionadas = new List<EntidadeVisual>();
                entidadesVisuaisSelecionadas.Add(uCEntidadeTextoEPercentualLateral.EntidadeVisual);

                foreach (TreeViewItem tviSegundario in tvi.Items)
                {
                    UCEntidadeTextoEPercentualLateral uCEntidadeTextoEPercentualLateralSegundaria = (UCEntidadeTextoEPercentualLateral)tviSegundario.Header;
                    if (uCEntidadeTextoEPercentualLateral != null)
                    {
                        entidadesVisuaisSelecionadas.Add(uCEntidadeTextoEPercentualLateralSegundaria.EntidadeVisual);
                    }
                }

                MesclarEntidades(entidadesVisuaisSelecionadas, true);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Merges a group of at least two entities of one model into a single entity that the user
        /// chooses in the MesclarEntidades dialog. The user must then confirm, because the action
        /// cannot be undone. Every other entity is merged into the chosen one, deleted from the
        /// board and removed from the result tree, and the board is marked as edited. The list
        /// passed in is changed: the survivor is removed from it.
        /// </summary>
        private void MesclarEntidades(List<EntidadeVisual> entidadesVisuaisSelecionadas, bool mesclarTambemNoBanco=false)
        {
            if (entidadesVisuaisSelecionadas.Count < 2)
            {
                CbMessageBox.Show(Lang.Message("Selecione_ao_menos_duas_entidades_para_mesclar"), MessageBoxImagem.Aviso);
                return;
            }
            // Grouping by model Nome gives more than one group when the entities have different
            // types, and the merge is refused.
            if (entidadesVisuaisSelecionadas.GroupBy(ent => ent.Entidade.EntidadeModelo.Nome).Count() > 1)
            {
                CbMessageBox.Show(Lang.Message("Todas_as_entidades_selecionadas_precisam_ser_do_mesmo_tipo_para_poderem_ser_mescladas"), MessageBoxImagem.Aviso);
                return;
            }

            MesclarEntidades metescarEntidades = new MesclarEntidades(entidadesVisuaisSelecionadas);
            if (metescarEntidades.ShowDialog() == true)
            {
                if (entidadesVisuaisSelecionadas.Count < 2)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_ao_menos_duas_entidades_para_mesclar"), MessageBoxImagem.Aviso);
                    return;
                }

                if (CbMessageBox.Show(Lang.Message("Esta_acao_nao_posera_ser_desfeita_Deseja_continuar"), Lang.Label("Mesclar"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                {
                    return;
                }

                for (int i = 0; i < entidadesVisuaisSelecionadas.Count; i++)
                {
                    // The survivor is matched by GUID so that it is not merged into itself.
                    if (metescarEntidades.EntidadeVisualSelecionada.Entidade.Guid == entidadesVisuaisSelecionadas[i].Entidade.Guid) continue;

                    MesclarEntidades(metescarEntidades.EntidadeVisualSelecionada, entidadesVisuaisSelecionadas[i], mesclarTambemNoBanco);
                }

                // After this removal the list holds only the absorbed entities, which are the ones
                // deleted below.
                entidadesVisuaisSelecionadas.Remove(metescarEntidades.EntidadeVisualSelecionada);

                foreach (EntidadeVisual entidadeVisual in entidadesVisuaisSelecionadas)
                {
                    Board.ExcluirEntidadeVisual(entidadeVisual, true);
                    // Each deleted entity is removed from the tree. A group whose principal was
                    // deleted goes entirely. A matching child is removed. A group left with no
                    // children is dropped. Stepping i and j back after RemoveAt keeps the next
                    // item from being skipped.
                    for (int i = 0; i < tvResultados.Items.Count; i++)
                    {
                        TreeViewItem tviPrincipal = (TreeViewItem)tvResultados.Items[i];
                        if (((UCEntidadeTextoEPercentualLateral)(((TreeViewItem)tvResultados.Items[i]).Header)).EntidadeVisual.Entidade.Guid == entidadeVisual.Entidade.Guid)
                        {
                            tvResultados.Items.RemoveAt(i); i--; continue;
                        }

                        for (int j = 0; j < tviPrincipal.Items.Count; j++)
                        {
                            if(((UCEntidadeTextoEPercentualLateral)(((TreeViewItem)tviPrincipal.Items[j])).Header).EntidadeVisual.Entidade.Guid == entidadeVisual.Entidade.Guid)
                            {
                                tviPrincipal.Items.RemoveAt(j);
                                j--;
                            }
                        }

                        if(tviPrincipal.Items.Count == 0)
                        {
                            tvResultados.Items.RemoveAt(i); i--; continue;
                        }
                    }
                }
                Board.Editado = true;
            }
        }

        /// <summary>
        /// Moves every connection of the secondary entity onto the principal, redraws it, and
        /// clears the secondary's connection list. It then merges the entity fields through
        /// EntidadeHelper and, when asked, also merges the two records in the database using the
        /// app's connection, user, tool and machine IP.
        /// </summary>
        public void MesclarEntidades(EntidadeVisual entidadeVisualPrincipal, EntidadeVisual entidadeVisualSecundaria, bool mesclarTambemNoBanco = false)
        {
            foreach (LigacaoVisual lig in entidadeVisualSecundaria.LigacoesVisuais)
            {
                // A connection between the two entities being merged is not moved, since moving it
                // would join the principal to itself. Clearing the list afterwards still detaches
                // it from the secondary.
                if (lig.EntidadeVisualA.Entidade.Guid == entidadeVisualPrincipal.Entidade.Guid || lig.EntidadeVisualB.Entidade.Guid == entidadeVisualPrincipal.Entidade.Guid)
                {
                    continue;
                }
                // The end that pointed at the secondary is replaced; if side A is not the
                // secondary, side B is taken to be.
                if (lig.EntidadeVisualA.Entidade.Guid == entidadeVisualSecundaria.Entidade.Guid)
                {
                    lig.EntidadeVisualA = entidadeVisualPrincipal;
                }
                else
                {
                    lig.EntidadeVisualB = entidadeVisualPrincipal;
                }
                entidadeVisualPrincipal.LigacoesVisuais.Add(lig);
                lig.Desenhar(false);
            }
            // Cleared after the loop rather than inside it, because removing items while a foreach
            // runs over the same list would throw.
            entidadeVisualSecundaria.LigacoesVisuais.Clear();

            EntidadeHelper.MesclarCamposEntidade(entidadeVisualPrincipal.Entidade, entidadeVisualSecundaria.Entidade);

            if (mesclarTambemNoBanco)
            {
                EntidadeBO.MesclarEntidades(entidadeVisualPrincipal.Entidade, entidadeVisualSecundaria.Entidade, App.ConfiguracaoCaseboard.Conexao, App.UsuarioLogado, Ferramenta.AnaliseDeVinculos, App.IPMaquina);
            }

        }
    }
}
