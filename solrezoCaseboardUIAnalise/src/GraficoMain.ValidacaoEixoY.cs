using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using Microsoft.WindowsAPICodePack.Dialogs;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Shared;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain : ChromelessWindow
    {
        /// <summary>
        /// Returns true only when the Y-axis item is connected, through
        /// Configuracoes.ListaLigacoes, to the items chosen for the X-axis series. Both axis
        /// objects must be either EntidadeModelo or LigacaoModelo, because anything else fails the
        /// casts. The first series must not be null, while the second may be.
        /// </summary>
        private bool ValidaObjetoEixoY(ConfiguracoesGrafico config, object objetoEixoY)
        {
            #region 1a Entidade
            // Primeiro caso - O Eixo Y e eixo X 1a serie sao INSTÂNCIAS de Entidades
            if (objetoEixoY is EntidadeModelo)
            {
                EntidadeModelo entidadeModeloEixoY = (EntidadeModelo)objetoEixoY;

                // 1 caso: o Eixo Y é entidade e o eixo X 1a serie também é entidade
                if (config.ObjetoEixoXPrimeiraSerie is EntidadeModelo)
                {
                    EntidadeModelo entidadeModeloEixoXPrimeiraSerie = (EntidadeModelo)config.ObjetoEixoXPrimeiraSerie;
                    
                    // Verifica se o Eixo Y é igual ao eixo X da 1a serie (entidades do mesmo tipo)
                    if (entidadeModeloEixoY.Nome == entidadeModeloEixoXPrimeiraSerie.Nome)
                    {
                        return true;
                    }

                    // Verifica se o Eixo X 2a serie e nulo
                    if (config.ObjetoEixoXSegundaSerie == null)
                    {
                        // Verifica se existe ligacao entre a entidade Eixo Y e a entidade da 1a serie
                        int contador = Configuracoes.ListaLigacoes.Where(x => (x.EntidadeA.EntidadeModelo.Nome == entidadeModeloEixoY.Nome || x.EntidadeB.EntidadeModelo.Nome == entidadeModeloEixoY.Nome) 
                                                        && (x.EntidadeA.EntidadeModelo.Nome == entidadeModeloEixoXPrimeiraSerie.Nome || x.EntidadeB.EntidadeModelo.Nome == entidadeModeloEixoXPrimeiraSerie.Nome)).Count();
                        // With no second series, one recorded link of any type between the two
                        // entity types is enough. Either side of the link may match, so direction
                        // does not matter.
                        if (contador > 0)
                        {
                            return true;
                        }
                    }
                    // Verifica se o eixo X 2a serie é uma entidade
                    else if (config.ObjetoEixoXSegundaSerie is EntidadeModelo)
                    {
                        EntidadeModelo entidadeModeloEixoXSegundaSerie = (EntidadeModelo)config.ObjetoEixoXSegundaSerie;

                        // Verifica se o Eixo Y é igual ao eixo X 2a serie (entidades do mesmo tipo)
                        if (entidadeModeloEixoY.Nome == entidadeModeloEixoXSegundaSerie.Nome)
                        {
                            return true;
                        }

                        // Caso contrario, verifica se há ligacao entre Eixo Y e eixo X 1a sere e eixo X 2a serie
                        if (Configuracoes.ListaLigacoes.Any(x => ((x.EntidadeA.EntidadeModelo.Nome == entidadeModeloEixoXPrimeiraSerie.Nome || x.EntidadeA.EntidadeModelo.Nome == entidadeModeloEixoXSegundaSerie.Nome) && x.EntidadeB.EntidadeModelo.Nome == entidadeModeloEixoY.Nome) 
                               || (x.EntidadeA.EntidadeModelo.Nome == entidadeModeloEixoY.Nome && (x.EntidadeB.EntidadeModelo.Nome == entidadeModeloEixoXPrimeiraSerie.Nome || x.EntidadeB.EntidadeModelo.Nome == entidadeModeloEixoXSegundaSerie.Nome))))
                        {
                            return true;
                        }
                    }
                    // Caso contrário, o eixo X 2a serie é uma ligacao
                    else
                    {
                        LigacaoModelo ligacaoModeloEixoXSegundaSerie = (LigacaoModelo)config.ObjetoEixoXSegundaSerie;

                        // Verifica se há ligacao entre o eixo Y e o eixo X 2a serie com a mesma entidade do eixo X 1a sere
                        int contador = Configuracoes.ListaLigacoes.Where(x => (x.EntidadeA.EntidadeModelo.Nome == entidadeModeloEixoY.Nome || x.EntidadeB.EntidadeModelo.Nome == entidadeModeloEixoY.Nome) && x.LigacaoModelo.Nome == ligacaoModeloEixoXSegundaSerie.Nome).Count();
                        if (contador > 0)
                        {
                            return true;
                        }
                    }
                }
                // Caso contrário, o eixo X 1a serie é uma ligacao
                else
                {
                    LigacaoModelo ligacaoModeloEixoXPrimeiraSerie = (LigacaoModelo)config.ObjetoEixoXPrimeiraSerie;

                    // Busca todas as entidades que tenham ligacao com a mesma ligacao do Ligacao modelo do eixo X 1a serie
                    var entidades = Configuracoes.ListaLigacoes.Where(x => (x.EntidadeA.EntidadeModelo.Nome == entidadeModeloEixoY.Nome || x.EntidadeB.EntidadeModelo.Nome == entidadeModeloEixoY.Nome) && x.LigacaoModelo.Nome == ligacaoModeloEixoXPrimeiraSerie.Nome).ToList();
                    // Verificar se o eixo X 2a serie é nulo, caso afirmativo, return true
                    if (entidades.Count() > 0)
                    {
                        // With at least one such link and no second series, the choice is valid.
                        // If the second series is also a link type, this method returns false.
                        if (config.ObjetoEixoXSegundaSerie == null)
                        {
                            return true;
                        }

                        // Caso contrario, verificar se o eixo X 2a serie é uma entidade e se há pelo menos uma Ligacao com as dua entidaes do eixo X 1 e 2 serie
                        if (config.ObjetoEixoXSegundaSerie is EntidadeModelo)
                        {
                            EntidadeModelo entidadeEixoXSegundaSerie = (EntidadeModelo)config.ObjetoEixoXSegundaSerie;
                            // Narrows the links already filtered by the Y entity and the
                            // first-series link type. It returns true only when one of those same
                            // links also touches the second-series entity.
                            if (entidades.Where(x => (x.EntidadeA.EntidadeModelo.Nome == entidadeModeloEixoY.Nome || x.EntidadeB.EntidadeModelo.Nome == entidadeModeloEixoY.Nome) && (x.EntidadeA.EntidadeModelo.Nome == entidadeEixoXSegundaSerie.Nome || x.EntidadeB.EntidadeModelo.Nome == entidadeEixoXSegundaSerie.Nome)).Count() > 0)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            #endregion
            #region 2a Ligação xx
            else // Segundo caso - O Eixo Y e uma LIGACAO
            {
                LigacaoModelo ligacaoModeloEixoY = (LigacaoModelo)objetoEixoY;

                // Busca todas as entidades que tenham ligacao com a mesma ligacao do Ligacao modelo do eixo Y
                var entidades = Configuracoes.ListaLigacoes.Where(x => x.LigacaoModelo.Nome == ligacaoModeloEixoY.Nome).ToList();

                // 1a Serie e uma ligacao
                if (config.ObjetoEixoXPrimeiraSerie is LigacaoModelo)
                {
                    // A ligacao do eixo Y e X 1a sere são iguais
                    if (ligacaoModeloEixoY.Nome == ((LigacaoModelo)config.ObjetoEixoXPrimeiraSerie).Nome)
                    {
                        return true;
                    }

                    //// Nào é preciso mais continuar o código, porque a validacao deve ser False
                }
                // Caso contrario, a 1a sere e uma entidade
                else
                {
                    EntidadeModelo entidadeModeloEixoXPrimeiraSerie = (EntidadeModelo)config.ObjetoEixoXPrimeiraSerie;

                    // Busca entidades que tenham ligacao com a 1a sere
                    entidades = entidades.Where(x => x.EntidadeA.EntidadeModelo.Nome == entidadeModeloEixoXPrimeiraSerie.Nome || x.EntidadeB.EntidadeModelo.Nome == entidadeModeloEixoXPrimeiraSerie.Nome).ToList();

                    if (entidades.Count > 0) // existem ligacoes com as entidades da 1a serie
                    {
                        // verificar se o Eixo X 2a serie é uma entidade ou uma ligacao
                        if (config.ObjetoEixoXSegundaSerie == null)
                        {
                            return true;
                        }
                        // caso eixo X 2a serie seja uma ligacao
                        else if (config.ObjetoEixoXSegundaSerie is LigacaoModelo)
                        {
                            LigacaoModelo ligacaoModeloSegundaSerie = (LigacaoModelo)config.ObjetoEixoXSegundaSerie;
                            // A link-type second series counts only when it is the same link type
                            // as the Y axis.
                            if (ligacaoModeloEixoY.Nome == ligacaoModeloSegundaSerie.Nome)
                            {
                                return true;
                            }
                        }
                        // caso eixo X 2a serie seja uma ENTIDADE
                        else
                        {
                            EntidadeModelo entidadeModeloSegundaSerie = (EntidadeModelo)config.ObjetoEixoXSegundaSerie;
                            // The list already holds only links of the Y link type that touch the
                            // first-series entity. Any that also touch the second-series entity
                            // make the choice valid.
                            int contador = entidades.Where(x => x.EntidadeA.EntidadeModelo.Nome == entidadeModeloSegundaSerie.Nome || x.EntidadeB.EntidadeModelo.Nome == entidadeModeloSegundaSerie.Nome).Count();
                            // verifica se existem ligacoes com a mesma ligacao do eixo Y e da 2a serie que contenha a entidade da 1a serie
                            if (contador > 0)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            #endregion
            // Every combination without an explicit match ends here, including the case where the
            // list of links is empty.
            return false;
        }

        /// <summary>
        /// Replaces the chart's secondary axis with a new one whose header uses the configured
        /// font, size, italic, bold and colour settings.
        /// </summary>
        private void CriarLabelEixoY(SfChart grafico)
        {
            // Expects the chart's Tag to hold its ConfiguracoesGrafico. Any other value throws an
            // InvalidCastException.
            var configuracoes = (ConfiguracoesGrafico)grafico.Tag;
            // Writes the title back into the configuration so the stored text and the displayed
            // header match.
            configuracoes.EixoYCategoria = GetDescricaoAtributoObjetoModeloY(configuracoes);

            TextBlock textBlock = new TextBlock()
            {
                FontFamily = configuracoes.EixoYCategoriaFonte,
                FontSize = configuracoes.EixoYCategoriaTamanho,
                FontStyle = configuracoes.EixoYCategoriaItalico ? FontStyles.Italic : FontStyles.Normal,
                FontWeight = configuracoes.EixoYCategoriaNegrito ? FontWeights.Bold : FontWeights.Normal,
                Foreground = configuracoes.EixoYCategoriaCor,
                Text = configuracoes.EixoYCategoria
            };

            // The offset of 20 and the additional padding leave room between the plotted data and
            // the axis edges.
            var secondaryAxis = new NumericalAxis()
            {
                PlotOffset = 20,
                RangePadding = NumericalPadding.Additional,
                Header = textBlock
            };

            grafico.SecondaryAxis = secondaryAxis;
        }
    }
}
