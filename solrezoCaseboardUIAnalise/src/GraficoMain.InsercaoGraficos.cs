/*
 * Turns selected chart segments into lists of entities and links, wraps each Syncfusion chart in a
 * UCGrafico card on the cnvAreaGraficos canvas, and reloads a whole saved chart configuration into
 * that canvas. GetListasEntidadeELigacoesSelecionadas depends on the chart already being hosted
 * inside a UCGrafico, which InserirGraficoNoCanvas arranges. InserirGraficoNoCanvas also needs the
 * chart's Tag to hold its ConfiguracoesGrafico. AbrirGraficos swaps the shared Configuracoes
 * object before any chart is created, so the work that follows reads the new settings. The most
 * recently inserted card becomes GraficoSelecionado.
 */
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json;
using Syncfusion.Windows.Shared;
using Syncfusion.UI.Xaml.Charts;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using LigacaoAtributos = _solrezo.Caseboard.Entities.LigacaoAtributosDesserializados;
using System;
using Syncfusion.Data.Extensions;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain : ChromelessWindow
    {
        /// <summary>
        /// Gathers the objects behind every selected segment, with no duplicate Guid in either
        /// list. The ValoresGrafico of each segment is read by the type of its X-axis model and its
        /// label model, and then by the runtime type of ListaObjetos. A ListaObjetos whose type
        /// matches no branch adds nothing. Both lists are empty when nothing is selected.
        /// </summary>
        private (List<Entidade> listaEntidades, List<Ligacao> listaLigacoes) GetListasEntidadeELigacoesSelecionadas(SfChart grafico)
        {
            List<Entidade> listaEntidades = new List<Entidade>();
            List<Ligacao> listaLigacoes = new List<Ligacao>();
            // LocalizarParent walks up from the chart to its hosting UCGrafico. The selection is
            // kept on that card, not on the chart.
            foreach (var item in ObjetoVisualHelper.LocalizarParent<UCGrafico>(grafico).SegmentosSelecionados)
            {
                ValoresGrafico chartViewModel = (ValoresGrafico)item.Item;
                // With no X-axis model, the label model decides whether entity-shaped lists are
                // read as well as link-shaped ones.
                if (chartViewModel.ObjetoModeloX == null)
                {
                    if (chartViewModel.ObjetoModeloLabel is EntidadeModelo)
                    {
                        if (chartViewModel.ListaObjetos is List<EntidadeAtributosDesserializados> listaEntidadesAtributos)
                        {
                            foreach (EntidadeAtributosDesserializados entidade in listaEntidadesAtributos)
                            {
                                // Deduplication is a linear scan by Guid, so the first instance
                                // seen is kept and the order of first appearance is preserved. For
                                // example, entities with Guids A, B, A give a list of A, B.
                                if (!listaEntidades.Any(x => x.Guid == entidade.Entidade.Guid))
                                    listaEntidades.Add(entidade.Entidade);
                            }
                        }
                        else if (chartViewModel.ListaObjetos is List<Entidade> listaEntidadesReal)
                        {
                            foreach (Entidade entidade in listaEntidadesReal)
                            {
                                if (!listaEntidades.Any(x => x.Guid == entidade.Guid))
                                    listaEntidades.Add(entidade);
                            }
                        }
                        else if (chartViewModel.ListaObjetos is KeyValuePair<(object, double), List<EntidadeAtributosDesserializados>> kvpEntidade)
                        {
                            foreach (EntidadeAtributosDesserializados entidade in kvpEntidade.Value)
                            {
                                if (!listaEntidades.Any(x => x.Guid == entidade.Entidade.Guid))
                                    listaEntidades.Add(entidade.Entidade);
                            }
                        }
                        else if (chartViewModel.ListaObjetos is List<Ligacao> listaLigacoesReais)
                        {
                            // A selected link also brings in both of its endpoint entities, each
                            // checked against the entity list by Guid.
                            foreach (Ligacao ligacao in listaLigacoesReais)
                            {
                                if (!listaLigacoes.Any(x => x.Guid == ligacao.Guid))
                                    listaLigacoes.Add(ligacao);
                                if (!listaEntidades.Any(x => x.Guid == ligacao.EntidadeA.Guid))
                                    listaEntidades.Add(ligacao.EntidadeA);
                                if (!listaEntidades.Any(x => x.Guid == ligacao.EntidadeB.Guid))
                                    listaEntidades.Add(ligacao.EntidadeB);
                            }
                        }
                        else if (chartViewModel.ListaObjetos is List<LigacaoAtributosDesserializados> listaLigacoesAtributos)
                        {
                            foreach (LigacaoAtributosDesserializados ligacao in listaLigacoesAtributos)
                            {
                                if (!listaLigacoes.Any(x => x.Guid == ligacao.Ligacao.Guid))
                                    listaLigacoes.Add(ligacao.Ligacao);
                                if (!listaEntidades.Any(x => x.Guid == ligacao.Ligacao.EntidadeA.Guid))
                                    listaEntidades.Add(ligacao.Ligacao.EntidadeA);
                                if (!listaEntidades.Any(x => x.Guid == ligacao.Ligacao.EntidadeB.Guid))
                                    listaEntidades.Add(ligacao.Ligacao.EntidadeB);
                            }
                        }
                    }
                    else
                    {
                        // When the label model is not an EntidadeModelo, only the two link list
                        // shapes are read. Entity lists in ListaObjetos are skipped.
                        if (chartViewModel.ListaObjetos is List<LigacaoAtributosDesserializados> listaLigacoesAtributos)
                        {
                            foreach (LigacaoAtributosDesserializados ligacao in listaLigacoesAtributos)
                            {
                                if (!listaLigacoes.Any(x => x.Guid == ligacao.Ligacao.Guid))
                                    listaLigacoes.Add(ligacao.Ligacao);
                                if (!listaEntidades.Any(x => x.Guid == ligacao.Ligacao.EntidadeA.Guid))
                                    listaEntidades.Add(ligacao.Ligacao.EntidadeA);
                                if (!listaEntidades.Any(x => x.Guid == ligacao.Ligacao.EntidadeB.Guid))
                                    listaEntidades.Add(ligacao.Ligacao.EntidadeB);
                            }
                        }
                        else if (chartViewModel.ListaObjetos is List<Ligacao> listaLigacoesReais)
                        {
                            foreach (Ligacao ligacao in listaLigacoesReais)
                            {
                                if (!listaLigacoes.Any(x => x.Guid == ligacao.Guid))
                                    listaLigacoes.Add(ligacao);
                                if (!listaEntidades.Any(x => x.Guid == ligacao.EntidadeA.Guid))
                                    listaEntidades.Add(ligacao.EntidadeA);
                                if (!listaEntidades.Any(x => x.Guid == ligacao.EntidadeB.Guid))
                                    listaEntidades.Add(ligacao.EntidadeB);
                            }
                        }
                    }
                }
                else if (chartViewModel.ObjetoModeloX is EntidadeModelo)
                {
                    if (chartViewModel.ListaObjetos is List<EntidadeAtributosDesserializados> || chartViewModel.ListaObjetos is List<Entidade>)
                    {
                        // The outer test admits both entity list types; the branches below handle
                        // each one.
                        if (chartViewModel.ListaObjetos is List<EntidadeAtributosDesserializados> listaEntidadesAtributos)
                        {
                            foreach (EntidadeAtributosDesserializados entidade in listaEntidadesAtributos)
                            {
                                if (!listaEntidades.Any(x => x.Guid == entidade.Entidade.Guid))
                                    listaEntidades.Add(entidade.Entidade);
                            }
                        }
                        else if (chartViewModel.ListaObjetos is List<Entidade> listaEntidadesReais)
                        {
                            foreach (Entidade entidade in listaEntidadesReais)
                            {
                                if (!listaEntidades.Any(x => x.Guid == entidade.Guid))
                                    listaEntidades.Add(entidade);
                            }
                        }
                    }
                    else
                    {
                        // When the X-axis model is an EntidadeModelo but the objects are not
                        // entity lists, the link shapes are read instead.
                        if (chartViewModel.ListaObjetos is List<LigacaoAtributosDesserializados> listaLigacoesAtributos)
                        {
                            foreach (LigacaoAtributosDesserializados ligacao in listaLigacoesAtributos)
                            {
                                // Here the endpoint entities are checked only when the link itself
                                // is new. A link already in the list does not add its endpoints
                                // again.
                                if (!listaLigacoes.Any(x => x.Guid == ligacao.Ligacao.Guid))
                                {
                                    listaLigacoes.Add(ligacao.Ligacao);
                                    if (!listaEntidades.Any(x => x.Guid == ligacao.Ligacao.EntidadeA.Guid))
                                        listaEntidades.Add(ligacao.Ligacao.EntidadeA);
                                    if (!listaEntidades.Any(x => x.Guid == ligacao.Ligacao.EntidadeB.Guid))
                                        listaEntidades.Add(ligacao.Ligacao.EntidadeB);
                                }
                            }
                        }
                        else if (chartViewModel.ListaObjetos is List<Ligacao> listaLigacoesReais)
                        {
                            foreach (Ligacao ligacao in listaLigacoesReais)
                            {
                                if (!listaLigacoes.Any(x => x.Guid == ligacao.Guid))
                                {
                                    listaLigacoes.Add(ligacao);
                                    if (!listaEntidades.Any(x => x.Guid == ligacao.EntidadeA.Guid))
                                        listaEntidades.Add(ligacao.EntidadeA);
                                    if (!listaEntidades.Any(x => x.Guid == ligacao.EntidadeB.Guid))
                                        listaEntidades.Add(ligacao.EntidadeB);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // For any other X-axis model, ListaObjetos must be a
                    // List<LigacaoAtributosDesserializados>, or the cast throws
                    // InvalidCastException. Only the links are collected here, not their endpoint
                    // entities.
                    foreach (LigacaoAtributosDesserializados ligacao in ((List<LigacaoAtributosDesserializados>)chartViewModel.ListaObjetos))
                    {
                        if (!listaLigacoes.Any(x => x.Guid == ligacao.Ligacao.Guid))
                            listaLigacoes.Add(ligacao.Ligacao);
                    }
                }
            }
            // Entities come first and links second in the tuple.
            return (listaEntidades, listaLigacoes);
        }
        /// <summary>
        /// Wraps the chart in a new UCGrafico, sizes and positions it from the ConfiguracoesGrafico
        /// in grafico.Tag, and applies the colour palette. It then wires the card's menus and mouse
        /// handlers, adds the card to the canvas and makes it the selected chart.
        /// </summary>
        private void InserirGraficoNoCanvas(SfChart grafico, bool abrindoGrafico = false)
        {
            UCGrafico ucGrafico = new UCGrafico(this, cnvAreaGraficos);
            ucGrafico.grdPrincipal.Children.Add(grafico);
            // The Tag must already hold a ConfiguracoesGrafico, or this cast throws.
            ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;
            ucGrafico.btnExcluir.Click += BtnExcluir_Click;
            // The delete button carries its own card in Tag, so one shared BtnExcluir_Click
            // handler can tell which card to remove.
            ucGrafico.btnExcluir.Tag = ucGrafico;
            ucGrafico.GuidConfiguracao = config.Guid;
            ucGrafico.Height = config.Altura;
            ucGrafico.Width = config.Largura;
            // A saved chart stores its top-left corner. A newly dropped chart treats
            // PosicaoX/PosicaoY as its centre. For example, with PosicaoX 500 and Largura 300, the
            // left edge is 500 - 150 = 350.
            if (abrindoGrafico)
            {
                Canvas.SetLeft(ucGrafico, config.PosicaoX);
                Canvas.SetTop(ucGrafico, config.PosicaoY);
            }
            else
            {
                Canvas.SetLeft(ucGrafico, config.PosicaoX - config.Largura / 2);
                Canvas.SetTop(ucGrafico, config.PosicaoY - config.Altura / 2);
            }
            grafico.Palette = ChartColorPalette.Custom;
            ChartColorModel colorModel = new ChartColorModel();
            // The palette is looked up by the name stored in the configuration. When no palette
            // has that name, the one marked Default is used. First throws if none is marked
            // Default.
            List<string> cores = App.ConfiguracaoCaseboard.PaletasPersonalizadas.FirstOrDefault(x => x.Nome == config.Paleta)?.Cores;
            if (cores is null)
                cores = App.ConfiguracaoCaseboard.PaletasPersonalizadas.First(x => x.Default == true).Cores;
            foreach (string cor in cores)
            {
                // Each hex string becomes one custom brush, in the order the palette lists them.
                colorModel.CustomBrushes.Add(ImagemHelper.GetColorFromHex(cor));
            }
            grafico.ColorModel = colorModel;
            // Each menu is filled only when it opens. The lambda captures this card, so the shared
            // fill methods know which chart to act on.
            ucGrafico.ddwAdministrarSeries.DropDownOpened += (s, e) => PreencherDropDownAdministrar(s, e, ucGrafico, this);
            ucGrafico.ddwConfiguracoes.DropDownOpened += (s, e) => PreencherDropDownConfiguracoesVisuais(s, e, ucGrafico, this);
            ucGrafico.ddwExportar.DropDownOpened += (s, e) => PreencherDropDownExportar(s, e, ucGrafico, this);

            ucGrafico.ddwOpcoesAgrupamento.DropDownOpened += (s, e) => PreencherDropDownAgrupamentos(s, e, ucGrafico, this);
            ucGrafico.ddwFiltro.DropDownOpened += (s, e) => PreencherDropDownDosMenusFiltros(s, e, ucGrafico, this);
            grafico.SelectionChanged += (s, e) => Grafico_SelectionChanged(s, e, ucGrafico);
            ucGrafico.MouseLeftButtonDown += UcGrafico_MouseLeftButtonDown;
            ucGrafico.MouseLeftButtonUp += UcGrafico_MouseLeftButtonUp;
            // The canvas limits are checked before the card is added to cnvAreaGraficos.
            TesteMaximosDoCanvas(ucGrafico);
            cnvAreaGraficos.Children.Add(ucGrafico);
            // The card just inserted becomes the current selection, both on the window and on the
            // card's own flag.
            GraficoSelecionado = ucGrafico;
            ucGrafico.Selecionado = true;
        }
        /// <summary>
        /// Replaces the canvas contents with the charts listed in the given configuration. When
        /// modelo is true, the configuration acts as a template: the entity and link data already
        /// loaded is kept instead of being deserialized again.
        /// </summary>
        private void AbrirGraficos(GraficoConfiguracoesGerais configuracoes, bool modelo = false)
        {
            try
            {
                // The previous configuration is held here only so a template can take over its
                // entity and link lists.
                var configuracoesAnteriores = Configuracoes;
                Configuracoes = configuracoes;
                if (cnvAreaGraficos != null)
                {
                    cnvAreaGraficos.Children.Clear();
                }
                // An empty configuration still gets the AlocarArrasteAqui call, after the canvas
                // has been cleared.
                if (!Configuracoes.ListaConfiguracoes.Any())
                {
                    AlocarArrasteAqui();
                }
                // For a non-template configuration, the objects are deserialized first, because
                // the tree view and the data tab are built from them afterwards.
                if (!modelo)
                {
                    DesserializarObjetos();
                    MontarTreeViewEntidadeELigacoes();
                    MontarAbaDeDados();
                }
                else
                {
                    // The entities and links loaded before the template was opened are carried
                    // over into the new layout.
                    configuracoes.ListaEntidades = configuracoesAnteriores.ListaEntidades;
                    configuracoes.ListaLigacoes = configuracoesAnteriores.ListaLigacoes;
                }
                CarregarMarcaDaguaCanvas();
                // Every stored chart is recreated with true as the second argument, which marks it
                // as opened from a saved configuration.
                foreach (ConfiguracoesGrafico configuracoesGrafico in Configuracoes.ListaConfiguracoes)
                {
                    CriarGraficoNoCanvas(configuracoesGrafico, true);
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the load with a message box. Configuracoes has already been
                // replaced by this point, and any charts added before the failure stay on the
                // canvas.
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }
    }
}
