/*
 * Builds lists that pair each entity and each link with its deserialized attribute values. It also
 * adds entities and links to the shared configuration lists without duplicating them, and moves or
 * resizes the selected chart control on the chart canvas while the mouse drags.
 * DesserializarObjetos reads Configuracoes.ListaEntidades and ListaLigacoes, so it reflects
 * whatever InserirDadosEntidade and InserirDadosLigacao added before it runs. The drag handler
 * depends on state set elsewhere: the redimensionando flag, the border kind in tipoBorda,
 * GraficoSelecionado and the sizing offsets. Most border cases advance those offsets after
 * applying a change, so the next mouse event measures only the new movement.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Syncfusion.Windows.Shared;
using System.Windows.Media.Animation;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Tools.Controls;
using Newtonsoft.Json;
using System.Data;
using Syncfusion.UI.Xaml.Charts;
using Newtonsoft.Json.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain : ChromelessWindow
    {
        /// <summary>
        /// Replaces EntidadesDesserializadas and LigacoesDesserializadas with new lists on each
        /// call. Records come out grouped by model, with models in NomeExibicao order. Each
        /// record's attribute list holds the model's editable and visible attributes first, then
        /// the default attributes.
        /// </summary>
        private void DesserializarObjetos()
        {
            // Grouping by the model object and keeping each Key yields every distinct entity model
            // once.
            List<EntidadeModelo> modelosEntidades = Configuracoes.ListaEntidades.GroupBy(x => x.EntidadeModelo).Select(x => x.Key).ToList();
            EntidadesDesserializadas = new List<EntidadeAtributosDesserializados>();
            // The default entity attributes are fetched once, outside the loop, and reused for
            // every entity.
            List<AtributoModelo> padraoEntidade = AtributoHelper.GetAtributosPadraoEntidade(true, true);
            foreach (EntidadeModelo modeloEntidade in modelosEntidades.OrderBy(x => x.NomeExibicao))
            {
                List<AtributoModelo> atributosEditaveisEntidade = modeloEntidade.Atributos.Where(x => x.Editavel && x.Visivel).ToList();
                // Entities are matched to the current model by Nome, not by the model reference
                // used for grouping.
                List<Entidade> lstEntidadesDesse = Configuracoes.ListaEntidades.Where(x => x.EntidadeModelo.Nome == modeloEntidade.Nome).ToList();
                foreach (Entidade entidade in lstEntidadesDesse)
                {
                    // The attribute JSON is read once per entity and fed to both deserialization
                    // calls.
                    var j = entidade.GetJAtributos();
                    EntidadeAtributosDesserializados ent = new EntidadeAtributosDesserializados();
                    ent.Entidade = entidade;
                    ent.AtributosDesserializados = AtributoHelper.GetAtributosDesserializados(j, atributosEditaveisEntidade);
                    // The default attributes are appended after the model attributes, which fixes
                    // the order of the resulting list.
                    ent.AtributosDesserializados.AddRange(AtributoHelper.GetAtributosDesserializados(j, padraoEntidade));
                    EntidadesDesserializadas.Add(ent);
                }
            }

            // Links go through the same steps as entities, using link models and the default link
            // attributes.
            List<LigacaoModelo> modelosLigacoes = Configuracoes.ListaLigacoes.GroupBy(x => x.LigacaoModelo).Select(x => x.Key).ToList();
            LigacoesDesserializadas = new List<LigacaoAtributosDesserializados>();
            List<AtributoModelo> padraoLigacao = AtributoHelper.GetAtributosPadraoLigacao(true, true);
            foreach (LigacaoModelo modeloLigacao in modelosLigacoes.OrderBy(x => x.NomeExibicao))
            {
                List<AtributoModelo> atributosEditaveisLigacao = modeloLigacao.Atributos.Where(x => x.Editavel && x.Visivel).ToList();
                List<Ligacao> lstLigacaoDesse = Configuracoes.ListaLigacoes.Where(x => x.LigacaoModelo.Nome == modeloLigacao.Nome).ToList();
                foreach (Ligacao ligacao in lstLigacaoDesse)
                {
                    var j = ligacao.GetJAtributos();
                    LigacaoAtributosDesserializados lig = new LigacaoAtributosDesserializados();
                    lig.Ligacao = ligacao;
                    lig.AtributosDesserializados = AtributoHelper.GetAtributosDesserializados(j, atributosEditaveisLigacao);
                    lig.AtributosDesserializados.AddRange(AtributoHelper.GetAtributosDesserializados(j, padraoLigacao));

                    LigacoesDesserializadas.Add(lig);
                }
            }
        }
        /// <summary>
        /// The duplicate check uses IdBanco when it is nonzero and HashDiscriminadores otherwise.
        /// For example, an entity with IdBanco 15 is added only if no listed entity has IdBanco 15.
        /// An entity with IdBanco 0 is compared by hash instead, so of two entities with IdBanco 0
        /// and the same hash, only the first is kept. When a duplicate is found, the list is left
        /// unchanged.
        /// </summary>
        private void InserirDadosEntidade(Entidade entidade)
        {
            if (entidade.IdBanco != 0)
            {
                if (!Configuracoes.ListaEntidades.Any(x => x.IdBanco == entidade.IdBanco))
                {
                    Configuracoes.ListaEntidades.Add(entidade);
                }
                else
                {
                    Entidade itemCapturado = Configuracoes.ListaEntidades.FirstOrDefault(x => x.IdBanco == entidade.IdBanco);
                }
            }
            else
            {
                if (!Configuracoes.ListaEntidades.Any(x => x.HashDiscriminadores == entidade.HashDiscriminadores))
                {
                    Configuracoes.ListaEntidades.Add(entidade);
                }
                else
                {
                    Entidade itemCapturado = Configuracoes.ListaEntidades.FirstOrDefault(x => x.HashDiscriminadores == entidade.HashDiscriminadores);
                }
            }
        }
        /// <summary>
        /// Links whose model is App.Modelo.LigacaoGenerica are appended with no duplicate check, so
        /// the same generic link can appear more than once. All other links follow the entity rule:
        /// IdBanco when nonzero, else HashDiscriminadores.
        /// </summary>
        private void InserirDadosLigacao(Ligacao ligacao)
        {
            if (ligacao.LigacaoModelo == App.Modelo.LigacaoGenerica)
            {
                Configuracoes.ListaLigacoes.Add(ligacao);
            }
            else
            {
                if (ligacao.IdBanco != 0)
                {
                    if (!Configuracoes.ListaLigacoes.Any(x => x.IdBanco == ligacao.IdBanco))
                    {
                        Configuracoes.ListaLigacoes.Add(ligacao);
                    }
                    else
                    {
                        Ligacao itemCapturado = Configuracoes.ListaLigacoes.FirstOrDefault(x => x.IdBanco == ligacao.IdBanco);
                    }
                }
                else
                {
                    if (!Configuracoes.ListaLigacoes.Any(x => x.HashDiscriminadores == ligacao.HashDiscriminadores))
                    {
                        Configuracoes.ListaLigacoes.Add(ligacao);
                    }
                    else
                    {
                        Ligacao itemCapturado = Configuracoes.ListaLigacoes.FirstOrDefault(x => x.HashDiscriminadores == ligacao.HashDiscriminadores);
                    }
                }
            }

        }
        /// <summary>
        /// For each chart control on the canvas, computes whether its top plus its rendered height
        /// reaches past the canvas's rendered height.
        /// </summary>
        private void RedimensionarGraficos()
        {
            var lstControles = cnvAreaGraficos.Children.OfType<UCGrafico>();
            foreach (var item in lstControles)
            {
                var top = Canvas.GetTop(item);
                var ajustar_altura = top + item.ActualHeight > cnvAreaGraficos.ActualHeight;
            }
        }

        /// <summary>
        /// Handles mouse movement during a drag on the selected chart. It does nothing unless
        /// resizing is active, a border kind is set and a chart is selected. If the left button is
        /// no longer pressed, it ends resizing.
        /// </summary>
        private void RedimensionarEMover(object sender, MouseEventArgs e)
        {
            if (!redimensionando) { return; }
            if (tipoBorda == GraficoTipoBorda.Nenhuma) { return; }
            if (GraficoSelecionado == null) { return; }
            if (e.LeftButton != MouseButtonState.Pressed) { redimensionando = false; return; }

            double tt; //TopTemporario
            double lt; //LeftTemporario
            double at; //AlturaTemporaria
            double lat; //LarguraTemporaria

            Point pos = e.GetPosition(cnvAreaGraficos);
            // Pointer positions left of or above the canvas are ignored, so dragging past those
            // edges leaves the chart where it is.
            if (pos.X < 0 || pos.Y < 0) { return; }

            // The offsets hold the last point already applied, so these values are the movement
            // since then. For example, with sizing_Offset_Y at 100 and the pointer at Y 112, eixoY
            // is 12. The offset then becomes 112, so a next event at 115 gives 3.
            var eixoY = (pos.Y - sizing_Offset_Y);
            var eixoX = (pos.X - sizing_Offset_X);

            switch (tipoBorda)
            {
                default:
                    return;
                // Fills the canvas with a 2-pixel margin on every side. The offsets are not
                // advanced, and the fill is reapplied on each move while the drag lasts.
                case GraficoTipoBorda.Maximizar:
                    Canvas.SetTop(GraficoSelecionado, 2);
                    Canvas.SetLeft(GraficoSelecionado, 2);
                    GraficoSelecionado.Width = cnvAreaGraficos.ActualWidth - 4;
                    GraficoSelecionado.Height = cnvAreaGraficos.ActualHeight - 4;
                    TesteMaximosDoCanvas(GraficoSelecionado);
                    break;
                // Shifts the chart by the movement. Each axis is applied only when the new
                // coordinate is above 0, so the chart cannot reach the canvas's top or left edge.
                // The offsets advance even when a move is rejected.
                case GraficoTipoBorda.Movimentacao:
                    lt = Canvas.GetLeft(GraficoSelecionado) + eixoX;
                    tt = Canvas.GetTop(GraficoSelecionado) + eixoY;
                    if (tt > 0)
                        Canvas.SetTop(GraficoSelecionado, tt);
                    if (lt > 0)
                        Canvas.SetLeft(GraficoSelecionado, lt);
                    sizing_Offset_Y += eixoY;
                    sizing_Offset_X += eixoX;
                    TesteMaximosDoCanvas(GraficoSelecionado);
                    break;
                // Dragging the top-left corner up or left (negative movement) enlarges the chart
                // and moves its origin by the same amount. For example, width 300 with eixoX -20
                // gives width 320 and left reduced by 20. A size is set only when it stays above
                // 10, but the position still moves when the size is rejected. Sizes start from
                // ActualHeight and ActualWidth, the last rendered values.
                case GraficoTipoBorda.SuperiorEsquerda:
                    at = GraficoSelecionado.ActualHeight - eixoY;
                    lat = GraficoSelecionado.ActualWidth - eixoX;
                    if (at > 10)
                        GraficoSelecionado.Height = at;
                    if (lat > 10)
                        GraficoSelecionado.Width = lat;

                    lt = Canvas.GetLeft(GraficoSelecionado) + eixoX;
                    tt = Canvas.GetTop(GraficoSelecionado) + eixoY;
                    if (tt > 0)
                        Canvas.SetTop(GraficoSelecionado, tt);
                    if (lt > 0)
                        Canvas.SetLeft(GraficoSelecionado, lt);
                    sizing_Offset_Y += eixoY;
                    sizing_Offset_X += eixoX;
                    TesteMaximosDoCanvas(GraficoSelecionado);
                    break;
                // The top-right corner grows in width with rightward movement and in height with
                // upward movement. Only the top moves, so the left edge stays fixed.
                case GraficoTipoBorda.SuperiorDireita:
                    at = GraficoSelecionado.ActualHeight - eixoY;
                    lat = GraficoSelecionado.ActualWidth + eixoX;
                    if (at > 10)
                        GraficoSelecionado.Height = at;
                    if (lat > 10)
                        GraficoSelecionado.Width = lat;

                    tt = Canvas.GetTop(GraficoSelecionado) + eixoY;
                    if (tt > 0)
                        Canvas.SetTop(GraficoSelecionado, tt);

                    sizing_Offset_Y += eixoY;
                    sizing_Offset_X += eixoX;
                    TesteMaximosDoCanvas(GraficoSelecionado);
                    break;
                // The bottom-left corner grows in height downward and in width leftward. Only the
                // left moves, so the top stays fixed.
                case GraficoTipoBorda.InferiorEsquerda:
                    at = GraficoSelecionado.ActualHeight + eixoY;
                    lat = GraficoSelecionado.ActualWidth - eixoX;
                    if (at > 10)
                        GraficoSelecionado.Height = at;
                    if (lat > 10)
                        GraficoSelecionado.Width = lat;

                    lt = Canvas.GetLeft(GraficoSelecionado) + eixoX;
                    if (lt > 0)
                        Canvas.SetLeft(GraficoSelecionado, lt);

                    sizing_Offset_Y += eixoY;
                    sizing_Offset_X += eixoX;
                    TesteMaximosDoCanvas(GraficoSelecionado);
                    break;
                // The bottom-right corner changes only the size. The position stays fixed, so the
                // top-left corner is anchored.
                case GraficoTipoBorda.InferiorDireita:
                    at = GraficoSelecionado.ActualHeight + eixoY;
                    lat = GraficoSelecionado.ActualWidth + eixoX;
                    if (at > 10)
                        GraficoSelecionado.Height = at;
                    if (lat > 10)
                        GraficoSelecionado.Width = lat;

                    sizing_Offset_Y += eixoY;
                    sizing_Offset_X += eixoX;
                    TesteMaximosDoCanvas(GraficoSelecionado);
                    break;
                // Only the vertical offset advances here, so horizontal movement during this drag
                // is never consumed.
                case GraficoTipoBorda.Superior:
                    at = GraficoSelecionado.ActualHeight - eixoY;
                    if (at > 10)
                        GraficoSelecionado.Height = at;

                    tt = Canvas.GetTop(GraficoSelecionado) + eixoY;
                    if (tt > 0)
                        Canvas.SetTop(GraficoSelecionado, tt);

                    sizing_Offset_Y += eixoY;
                    TesteMaximosDoCanvas(GraficoSelecionado);
                    break;
                // Moving down enlarges the height. The top stays fixed, and only the vertical
                // offset advances.
                case GraficoTipoBorda.Inferior:
                    at = GraficoSelecionado.ActualHeight + eixoY;
                    if (at > 10)
                        GraficoSelecionado.Height = at;

                    sizing_Offset_Y += eixoY;
                    TesteMaximosDoCanvas(GraficoSelecionado);
                    break;
                // Moving right enlarges the width. The left stays fixed, and only the horizontal
                // offset advances.
                case GraficoTipoBorda.Direita:
                    lat = GraficoSelecionado.ActualWidth + eixoX;
                    if (lat > 10)
                        GraficoSelecionado.Width = lat;

                    sizing_Offset_X += eixoX;
                    TesteMaximosDoCanvas(GraficoSelecionado);
                    break;
                // Unlike the corner cases, the left moves only when the new width is accepted.
                // This keeps the right edge in place once the width would fall to 10 or below.
                case GraficoTipoBorda.Esquerda:
                    lat = GraficoSelecionado.ActualWidth - eixoX;
                    lt = Canvas.GetLeft(GraficoSelecionado) + eixoX;
                    if (lat > 10)
                    {
                        GraficoSelecionado.Width = lat;
                        if (lt > 0)
                            Canvas.SetLeft(GraficoSelecionado, lt);
                    }

                    sizing_Offset_X += eixoX;
                    TesteMaximosDoCanvas(GraficoSelecionado);
                    break;
            }
        }

        /// <summary>
        /// Stores the chart's currently selected segments on the control. Its extra UCGrafico
        /// parameter does not fit a plain event-handler signature, so it has to be attached through
        /// a wrapper that supplies the control.
        /// </summary>
        private void Grafico_SelectionChanged(object sender, ChartSelectionChangedEventArgs e, UCGrafico ucGrafico)
        {
            try
            {
                ucGrafico.SegmentosSelecionados = e.SelectedSegments;

            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
