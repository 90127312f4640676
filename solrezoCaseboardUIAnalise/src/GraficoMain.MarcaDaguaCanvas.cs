/*
 * Draws the chart area's decorations and side panels for the analysis window. It places a
 * watermark (image or text) on the chart canvas, fills the data grid with entities and links, sets
 * a chart's default palette and legend, and builds the tree of entity and link models with their
 * attributes. The watermark path runs from CarregarMarcaDaguaCanvas, which clears the old one and
 * builds a new element, into a positioning helper. That helper reads the canvas size, so the
 * canvas must already be laid out. The methods share state through Configuracoes, the object lists
 * _objetosTemp and _objetos, and the tree root fields.
 */
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Languages;
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for GraficoMain.xaml
    /// </summary>
    public partial class GraficoMain
    {
        private void CarregarMarcaDaguaCanvas()
        {
            try
            {
                // Any previous watermark is found by its fixed name and removed before a new one
                // is added, so repeated calls keep at most one watermark of each kind. Both kinds
                // are checked because switching from image to text, or back, must also remove the
                // other kind.
                if (cnvAreaGraficos.Children.OfType<Image>().Count(x => x.Name == "canvasMarcaDAgua") > 0)
                {
                    cnvAreaGraficos.Children.Remove(cnvAreaGraficos.Children.OfType<Image>().First(x => x.Name == "canvasMarcaDAgua"));
                }

                if (cnvAreaGraficos.Children.OfType<TextBlock>().Count(x => x.Name == "canvasMarcaDAgua") > 0)
                {
                    cnvAreaGraficos.Children.Remove(cnvAreaGraficos.Children.OfType<TextBlock>().First(x => x.Name == "canvasMarcaDAgua"));
                }

                // The image takes precedence over the text. When there is no image and the text is
                // null or empty, nothing is added, so the call simply clears the watermark.
                if (Configuracoes.MarcaDagua.Imagem != null)
                {
                    Image marcaDagua = Configuracoes.MarcaDagua.Imagem;
                    marcaDagua.Name = "canvasMarcaDAgua";
                    // The setting is a percentage, and the cast makes the division floating-point,
                    // so a setting of 35 gives an opacity of 0.35.
                    marcaDagua.Opacity = ((double)Configuracoes.MarcaDagua.Opacidade / 100);

                    // The element is positioned before it is added to the canvas, so its own
                    // ActualWidth and ActualHeight are read before it takes part in layout.
                    SetPosicaoImagemMarcaDagua(marcaDagua);
                    cnvAreaGraficos.Children.Add(marcaDagua);
                }
                else if (!string.IsNullOrEmpty(Configuracoes.MarcaDagua.Texto))
                {
                    TextBlock marcaDagua = new TextBlock();
                    marcaDagua.Name = "canvasMarcaDAgua";
                    marcaDagua.Text = Configuracoes.MarcaDagua.Texto;
                    marcaDagua.Opacity = ((double)Configuracoes.MarcaDagua.Opacidade / 100);
                    marcaDagua.FontSize = Configuracoes.MarcaDagua.TextoTamanhoFonte;
                    marcaDagua.FontFamily = Configuracoes.MarcaDagua.TextoFonte;
                    marcaDagua.FontWeight = Configuracoes.MarcaDagua.TextoNegrito ? FontWeights.Bold : FontWeights.Normal;
                    marcaDagua.FontStyle = Configuracoes.MarcaDagua.TextoItalico ? FontStyles.Italic : FontStyles.Normal;
                    marcaDagua.Foreground = Configuracoes.MarcaDagua.TextoCor;

                    SetProsicaoTextoMarcaDagua(marcaDagua);
                    cnvAreaGraficos.Children.Add(marcaDagua);
                }
            }
            catch
            {
                // The exception is rethrown with its original stack trace, so callers see the
                // failure unchanged.
                throw;
            }
        }

        /// <summary>
        /// Places the image watermark on cnvAreaGraficos using Canvas attached properties. Height
        /// and width are applied only when configured above zero; otherwise the image keeps its
        /// natural size.
        /// </summary>
        private void SetPosicaoImagemMarcaDagua(Image marcaDagua)
        {
            if (Configuracoes.MarcaDagua.ImagemAltura > 0)
            {
                marcaDagua.Height = Configuracoes.MarcaDagua.ImagemAltura;
            }

            if (Configuracoes.MarcaDagua.ImagemLargura > 0)
            {
                marcaDagua.Width = Configuracoes.MarcaDagua.ImagemLargura;
            }

            switch (Configuracoes.MarcaDagua.PosicaoHorizontal)
            {
                // Horizontal placement, traced for a canvas 800 wide and an element 200 wide:
                // Esquerda gives 4, Centro gives 400 - 100 = 300, and Direita gives 800 - 30 - 200
                // = 570. Any other value leaves Canvas.Left as it was.
                case GraficoPosicaoMarcaDaguaHorizontal.Esquerda:
                    Canvas.SetLeft(marcaDagua, 4);
                    break;
                case GraficoPosicaoMarcaDaguaHorizontal.Centro:
                    Canvas.SetLeft(marcaDagua, cnvAreaGraficos.ActualWidth / 2 - marcaDagua.ActualWidth / 2);
                    break;
                case GraficoPosicaoMarcaDaguaHorizontal.Direita:
                    Canvas.SetLeft(marcaDagua, cnvAreaGraficos.ActualWidth - 30 - marcaDagua.ActualWidth);
                    break;
            }

            switch (Configuracoes.MarcaDagua.PosicaoVertical)
            {
                // Vertical placement, traced for a canvas 600 high and an element 100 high: Acima
                // gives 4, Centro gives 300 - 50 = 250, and Abaixo gives 600 - 100 - 4 = 496.
                case GraficoPosicaoMarcaDaguaVertical.Acima:
                    Canvas.SetTop(marcaDagua, 4);
                    break;
                case GraficoPosicaoMarcaDaguaVertical.Centro:
                    Canvas.SetTop(marcaDagua, cnvAreaGraficos.ActualHeight / 2 - marcaDagua.ActualHeight / 2);
                    break;
                case GraficoPosicaoMarcaDaguaVertical.Abaixo:
                    Canvas.SetTop(marcaDagua, cnvAreaGraficos.ActualHeight - marcaDagua.ActualHeight - 4);
                    break;
            }

            // The configured side and top margins shift the element further from its Canvas
            // coordinates. For example, Esquerda with MargemLateral 10 draws it at x 14. The
            // existing right and bottom margins are kept.
            marcaDagua.Margin = new Thickness(Configuracoes.MarcaDagua.MargemLateral, Configuracoes.MarcaDagua.MargemSuperior, marcaDagua.Margin.Right, marcaDagua.Margin.Bottom);
            // A Z-index of -1 puts the watermark behind canvas children left at the default of 0,
            // so charts draw over it.
            Panel.SetZIndex(marcaDagua, -1);
        }

        /// <summary>
        /// Same placement rules as the image version, but with no size override; the text's size
        /// comes from its font settings.
        /// </summary>
        private void SetProsicaoTextoMarcaDagua(TextBlock marcaDagua)
        {
            switch (Configuracoes.MarcaDagua.PosicaoHorizontal)
            {
                case GraficoPosicaoMarcaDaguaHorizontal.Esquerda:
                    Canvas.SetLeft(marcaDagua, 4);
                    break;
                case GraficoPosicaoMarcaDaguaHorizontal.Centro:
                    Canvas.SetLeft(marcaDagua, cnvAreaGraficos.ActualWidth / 2 - marcaDagua.ActualWidth / 2);
                    break;
                case GraficoPosicaoMarcaDaguaHorizontal.Direita:
                    Canvas.SetLeft(marcaDagua, cnvAreaGraficos.ActualWidth - 30 - marcaDagua.ActualWidth);
                    break;
            }

            switch (Configuracoes.MarcaDagua.PosicaoVertical)
            {
                case GraficoPosicaoMarcaDaguaVertical.Acima:
                    Canvas.SetTop(marcaDagua, 4);
                    break;
                case GraficoPosicaoMarcaDaguaVertical.Centro:
                    Canvas.SetTop(marcaDagua, cnvAreaGraficos.ActualHeight / 2 - marcaDagua.ActualHeight / 2);
                    break;
                case GraficoPosicaoMarcaDaguaVertical.Abaixo:
                    Canvas.SetTop(marcaDagua, cnvAreaGraficos.ActualHeight - marcaDagua.ActualHeight - 4);
                    break;
            }

            marcaDagua.Margin = new Thickness(Configuracoes.MarcaDagua.MargemLateral, Configuracoes.MarcaDagua.MargemSuperior, marcaDagua.Margin.Right, marcaDagua.Margin.Bottom);
            Panel.SetZIndex(marcaDagua, -1);
        }

        /// <summary>
        /// Appends the configured entities and then the links to _objetosTemp, then binds dtDados
        /// to a new ObservableCollection built from that list. _objetosTemp is not cleared here, so
        /// each call appends to whatever it already holds.
        /// </summary>
        private void MontarAbaDeDados()
        {
            try
            {
                if (Configuracoes.ListaEntidades != null)
                {
                    _objetosTemp.AddRange(Configuracoes.ListaEntidades);
                }

                if (Configuracoes.ListaLigacoes != null)
                {
                    _objetosTemp.AddRange(Configuracoes.ListaLigacoes);
                }

                // The grid is bound to this new collection, not to _objetosTemp, so later changes
                // to _objetos are what the grid observes.
                _objetos = new ObservableCollection<Objeto>(_objetosTemp);
                dtDados.ItemsSource = _objetos;

            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Requires grafico.Tag to hold a ConfiguracoesGrafico and at least one custom palette
        /// marked Default. If no palette is marked, FirstOrDefault returns null and reading Nome
        /// throws a NullReferenceException.
        /// </summary>
        private void GetPaletaDefault(SfChart grafico)
        {
            ((ConfiguracoesGrafico)grafico.Tag).Paleta = App.ConfiguracaoCaseboard.PaletasPersonalizadas.FirstOrDefault(x => x.Default == true).Nome;
        }

        /// <summary>
        /// Builds a legend with checkboxes and the "TemplateLegenda" items panel, docks it where
        /// the chart's settings ask, and assigns it to the chart.
        /// </summary>
        private void CriarLegendaGrafico(SfChart grafico)
        {
            ConfiguracoesGrafico configuracoesGrafico = (ConfiguracoesGrafico)grafico.Tag;

            ChartLegend chartLegend = new ChartLegend
            {
                CheckBoxVisibility = Visibility.Visible,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                ItemsPanel = grdMaster.FindResource("TemplateLegenda") as System.Windows.Controls.ItemsPanelTemplate
            };

            // A position not listed here leaves DockPosition at the legend's default.
            switch (configuracoesGrafico.PosicaoLegenda)
            {
                case GraficoPosicaoLegenda.Direita:
                    chartLegend.DockPosition = ChartDock.Right;
                    break;
                case GraficoPosicaoLegenda.Esquerda:
                    chartLegend.DockPosition = ChartDock.Left;
                    break;
                case GraficoPosicaoLegenda.Acima:
                    chartLegend.DockPosition = ChartDock.Top;
                    break;
                case GraficoPosicaoLegenda.Abaixo:
                    chartLegend.DockPosition = ChartDock.Bottom;
                    break;
                case GraficoPosicaoLegenda.Flutuante:
                    chartLegend.DockPosition = ChartDock.Floating;
                    break;
            }

            grafico.Legend = chartLegend;
        }

        /// <summary>
        /// Rebuilds the object tree from scratch. Fresh "Entidades" and "Ligacoes" roots replace
        /// the field values, and the tree's items are cleared, so repeated calls do not stack
        /// nodes. Each root is added only when its list is not null.
        /// </summary>
        private void MontarTreeViewEntidadeELigacoes()
        {
            tviEntidades = new TreeViewItem { Header = new UCTreeviewItemHeader(Lang.Label("Entidades"), "EntidadeAzul"), IsExpanded = true };
            tviLigacoes = new TreeViewItem { Header = new UCTreeviewItemHeader(Lang.Label("Ligacoes"), "LigacaoAzul"), IsExpanded = true };

            tvObjetos?.Items.Clear();

            if (Configuracoes.ListaEntidades != null)
            {
                tviEntidades.MouseLeftButtonUp += TviEntidades_MouseLeftButtonUp;
                tvObjetos.Items.Add(tviEntidades);

                // Each distinct entity model used by the configured entities gets one node,
                // ordered by display name.
                foreach (EntidadeModelo entidadeModelo in Configuracoes.ListaEntidades.GroupBy(x => x.EntidadeModelo).Select(x => x.Key).ToList().OrderBy(x => x.NomeExibicao))
                {
                    TreeViewItem tviEntidadeModelo = new TreeViewItem { Header = new UCTreeviewItemHeader(entidadeModelo.NomeExibicao, "EntidadeAmarelo"), Tag = entidadeModelo };

                    // Specific attributes are limited to those that are editable and visible and
                    // are not FotoIdentificacao. Only these get a MouseDown handler.
                    foreach (AtributoModelo atributoModelo in entidadeModelo.Atributos.Where(x => x.Editavel && x.Visivel && x.Tipo != TipoDeDado.FotoIdentificacao).ToList())
                    {
                        TreeViewItem tviAtributo = new TreeViewItem { Header = new UCTreeviewItemHeader(atributoModelo.NomeExibicao, "AtributoEspecifico"), Tag = atributoModelo };
                        tviAtributo.MouseMove += TviAtributo_MouseMove;
                        tviAtributo.MouseDown += TviAtributo_MouseDown;
                        // The lambdas capture the parent model node, so the hover handlers receive
                        // that model node and not the attribute node.
                        tviAtributo.MouseEnter += (sender, mouseEventArgs) => { TviAtributo_MouseEnter(tviEntidadeModelo); };
                        tviAtributo.MouseLeave += (sender, mouseEventArgs) => { TviAtributo_MouseLeave(tviEntidadeModelo); };

                        // An attribute is dimmed to 0.4 opacity when no deserialized entity has a
                        // non-null value for an attribute with the same Nome. The match is by name
                        // across all entities, not only those of this model.
                        if (!EntidadesDesserializadas.Any(x => x.AtributosDesserializados.Any(z => z.AtributoModelo.Nome == atributoModelo.Nome && z.Valor != null)))
                        {
                            tviAtributo.Opacity = 0.4;
                        }

                        tviEntidadeModelo.Items.Add(tviAtributo);
                    }

                    // The standard entity attributes are appended under every model node after its
                    // specific attributes, with the same hover and dimming rules.
                    foreach (AtributoModelo atributoModelo in AtributoHelper.GetAtributosPadraoEntidade(true, true))
                    {
                        TreeViewItem tviAtributo = new TreeViewItem { Header = new UCTreeviewItemHeader(atributoModelo.NomeExibicao, "AtributoPadrao"), Tag = atributoModelo };
                        tviAtributo.MouseMove += TviAtributo_MouseMove;
                        tviAtributo.MouseEnter += (sender, mouseEventArgs) => { TviAtributo_MouseEnter(tviEntidadeModelo); };
                        tviAtributo.MouseLeave += (sender, mouseEventArgs) => { TviAtributo_MouseLeave(tviEntidadeModelo); };

                        if (!EntidadesDesserializadas.Any(x => x.AtributosDesserializados.Any(z => z.AtributoModelo.Nome == atributoModelo.Nome && z.Valor != null)))
                        {
                            tviAtributo.Opacity = 0.4;
                        }

                        tviEntidadeModelo.Items.Add(tviAtributo);
                    }

                    // The click handler is attached after the child nodes are filled, then the
                    // model node is added under the Entidades root.
                    tviEntidadeModelo.MouseLeftButtonUp += TviEntidadeModelo_MouseLeftButtonUp;
                    tviEntidades.Items.Add(tviEntidadeModelo);
                }
            }

            if (Configuracoes.ListaLigacoes != null)
            {
                tviLigacoes.MouseLeftButtonUp += TviLigacoes_MouseLeftButtonUp;
                tvObjetos.Items.Add(tviLigacoes);

                // Links follow the same pattern, with one node per distinct link model ordered by
                // display name.
                foreach (LigacaoModelo ligacaoModelo in Configuracoes.ListaLigacoes.GroupBy(x => x.LigacaoModelo).Select(x => x.Key).ToList().OrderBy(x => x.NomeExibicao))
                {
                    TreeViewItem tviLigacaoModelo = new TreeViewItem { Header = new UCTreeviewItemHeader(ligacaoModelo.NomeExibicao, "LigacaoAmarelo"), Tag = ligacaoModelo };

                    // Link attributes are filtered only on editable and visible, so
                    // FotoIdentificacao is not excluded here. Dimming checks the deserialized
                    // links.
                    foreach (AtributoModelo atributoModelo in ligacaoModelo.Atributos.Where(x => x.Editavel && x.Visivel).ToList())
                    {
                        TreeViewItem tviAtributo = new TreeViewItem { Header = new UCTreeviewItemHeader(atributoModelo.NomeExibicao, "AtributoEspecifico"), Tag = atributoModelo };
                        tviAtributo.MouseMove += TviAtributo_MouseMove;
                        tviAtributo.MouseEnter += (sender, mouseEventArgs) => { TviAtributo_MouseEnter(tviLigacaoModelo); };
                        tviAtributo.MouseLeave += (sender, mouseEventArgs) => { TviAtributo_MouseLeave(tviLigacaoModelo); };

                        if (!LigacoesDesserializadas.Any(x => x.AtributosDesserializados.Any(z => z.AtributoModelo.Nome == atributoModelo.Nome && z.Valor != null)))
                        {
                            tviAtributo.Opacity = 0.4;
                        }

                        tviLigacaoModelo.Items.Add(tviAtributo);
                    }

                    // The standard link attributes are appended after the specific ones, with the
                    // same hover and dimming rules.
                    foreach (AtributoModelo atributoModelo in AtributoHelper.GetAtributosPadraoLigacao(true, true))
                    {
                        TreeViewItem tviAtributo = new TreeViewItem { Header = new UCTreeviewItemHeader(atributoModelo.NomeExibicao, "AtributoPadrao"), Tag = atributoModelo };
                        tviAtributo.MouseMove += TviAtributo_MouseMove;
                        tviAtributo.MouseEnter += (sender, mouseEventArgs) => { TviAtributo_MouseEnter(tviLigacaoModelo); };
                        tviAtributo.MouseLeave += (sender, mouseEventArgs) => { TviAtributo_MouseLeave(tviLigacaoModelo); };

                        if (!LigacoesDesserializadas.Any(x => x.AtributosDesserializados.Any(z => z.AtributoModelo.Nome == atributoModelo.Nome && z.Valor != null)))
                        {
                            tviAtributo.Opacity = 0.4;
                        }

                        tviLigacaoModelo.Items.Add(tviAtributo);
                    }

                    // The model node gets its click handler and is then added under the Ligacoes
                    // root.
                    tviLigacaoModelo.MouseLeftButtonUp += TviLigacaoModelo_MouseLeftButtonUp;
                    tviLigacoes.Items.Add(tviLigacaoModelo);
                }
            }
        }
    }
}
