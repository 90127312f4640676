/*
 * Computes call statistics and chart data for the telephone-operations analysis window. When the
 * grid selection changes, dtDados_SelectionChanged takes the person chosen in the target tree and
 * finds the phones they own and the calls on those phones. RetornaListaDeChamadasDoItemSelecionado
 * passes those calls to RetornaEstatisticasDeChamadas, which fills the summary text blocks. The
 * handler then builds per-phone call counts, per-phone total durations and a per-day call
 * timeline, and the Montar methods bind these to the charts on the UI thread. Three mouse-wheel
 * handlers share one chart behavior and enable wheel zoom only while left Ctrl is held. Two
 * helpers count or list the entities at the far ends of calls that also link to given targets, and
 * the counting helper passes any ERB entities it finds to CriarERBsImportadas.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.UTILS;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para AnalisaOperacoesTelefonicas.xaml
    /// </summary>
    public partial class AnaliseOperacoesTelefonicas : ChromelessWindow
    {
        /// <summary>
        /// Collects the far-side ids of the given calls, meaning every endpoint id not in
        /// idsTelefone. It keeps the links of ligacoesFiltragem that touch one of those ids and
        /// also touch an id in idsAlvos. It returns how many distinct HashDiscriminadores values
        /// remain among kept links whose EntidadeA model is nomeEntidadeOposta. Example: three such
        /// links with hashes h1, h1 and h2 give 2.
        /// </summary>
        private int RetornaEstatisticasDoObjetoSelecionadoParaAlvos(IEnumerable<Ligacao> ligacoesChamada, List<int> idsTelefone, IEnumerable<int> idsAlvos, IEnumerable<Ligacao> ligacoesFiltragem, String nomeEntidadeOposta)
        {
            var idsTelefoneOposto = new List<int>();

            // Both projections are lazy and run only once, in the ToList below, where Union also
            // drops repeated ids.
            var idsTelefoneA = ligacoesChamada.Select(x => x.EntidadeA.IdBanco).Where(x => !idsTelefone.Contains(x));
            var idsTelefoneB = ligacoesChamada.Select(x => x.EntidadeB.IdBanco).Where(x => !idsTelefone.Contains(x));

            idsTelefoneOposto = idsTelefoneA.Union(idsTelefoneB).ToList();

            // Deferred query: it is evaluated only at the final Count, after CriarERBsImportadas
            // has run.
            var ligacoesFiltradas = ligacoesFiltragem.Where(lig =>
                   (idsTelefoneOposto.Contains(lig.EntidadeA.IdBanco) || idsTelefoneOposto.Contains(lig.EntidadeB.IdBanco))
                && (idsAlvos.Contains(lig.EntidadeA.IdBanco) || idsAlvos.Contains(lig.EntidadeB.IdBanco)));

            // ERBs are gathered from the whole of ligacoesFiltragem, not only from the filtered
            // links, and from both sides. An entity on several links appears once per link in this
            // list.
            var encontrouERB = ligacoesFiltragem.Where(lig => lig.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloERB.Nome).Select(lig => lig.EntidadeA).ToList();
                               encontrouERB.AddRange(ligacoesFiltragem.Where(lig => lig.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloERB.Nome).Select(lig => lig.EntidadeB));

            if (encontrouERB != null && encontrouERB.Count > 0)
            {
                CriarERBsImportadas(encontrouERB);
            }

            // Only EntidadeA's model is checked, so a link whose matching entity is on side B is
            // not counted. Links that share a hash count once.
            var qtdLigacoesFiltroEntidades = ligacoesFiltradas.Where(lig => lig.EntidadeA.EntidadeModelo.Nome == nomeEntidadeOposta)
                                                              .GroupBy(x => x.HashDiscriminadores).Count();
            return qtdLigacoesFiltroEntidades;
        }

        /// <summary>
        /// Returns the matching entities instead of a count, using the same far-side ids and target
        /// filter as the counting helper. The result is a deferred query, so the links are filtered
        /// again each time it is enumerated.
        /// </summary>
        private IEnumerable<Entidade> RetornaEntidadesDoObjetoSelecionadoParaAlvos(IEnumerable<Ligacao> ligacoesChamada, List<int> idsTelefone, IEnumerable<int> idsAlvos, IEnumerable<Ligacao> ligacoesFiltragem, String nomeEntidadeOposta)
        {
            var idsTelefoneOposto = new List<int>();

            var idsTelefoneA = ligacoesChamada.Select(x => x.EntidadeA.IdBanco).Where(x => !idsTelefone.Contains(x));
            var idsTelefoneB = ligacoesChamada.Select(x => x.EntidadeB.IdBanco).Where(x => !idsTelefone.Contains(x));

            // Union removes ids that occur on both sides or in several calls, so each far-side
            // phone is listed once.
            idsTelefoneOposto = idsTelefoneA.Union(idsTelefoneB).ToList();

            // Unlike the count above, the model name may match on either side here; the entity
            // returned is the side of the first link in each HashDiscriminadores group whose model
            // matches, EntidadeA when both do.
            return ligacoesFiltragem.Where(lig => (idsTelefoneOposto.Contains(lig.EntidadeA.IdBanco) || idsTelefoneOposto.Contains(lig.EntidadeB.IdBanco)) &&
                                                    (idsAlvos.Contains(lig.EntidadeA.IdBanco) || idsAlvos.Contains(lig.EntidadeB.IdBanco)) &&
                                                    ((lig.EntidadeA.EntidadeModelo.Nome == nomeEntidadeOposta) || (lig.EntidadeB.EntidadeModelo.Nome == nomeEntidadeOposta)))
                                        .GroupBy(x => x.HashDiscriminadores).Select(x => x.FirstOrDefault()).Select(x => x.EntidadeA.EntidadeModelo.Nome == nomeEntidadeOposta ? x.EntidadeA : x.EntidadeB);
        }

        /// <summary>
        /// Finds the links in ligacoes that touch objetoSelecionado and collects every endpoint id
        /// except entidadeSelecionada's. The only caller passes the same entity twice, so these are
        /// the ids linked to it. It then selects the operation's phone-call links that touch any of
        /// those ids. It updates the summary text blocks as a side effect and returns the deferred
        /// call query together with the id list.
        /// </summary>
        private (IEnumerable<Ligacao>, List<int>) RetornaListaDeChamadasDoItemSelecionado(Objeto objetoSelecionado, Entidade entidadeSelecionada, IEnumerable<Ligacao> ligacoes)
        {
            var idsTelefoneDoDataGrid = new List<int>();

            var ligacoesComTelefoneSelecionado = ligacoes.Where(lig => lig.EntidadeA.IdBanco == objetoSelecionado.IdBanco || lig.EntidadeB.IdBanco == objetoSelecionado.IdBanco);

            var idsTelefoneA = ligacoesComTelefoneSelecionado.Select(x => x.EntidadeA.IdBanco).Where(x => x != entidadeSelecionada.IdBanco);
            var idsTelefoneB = ligacoesComTelefoneSelecionado.Select(x => x.EntidadeB.IdBanco).Where(x => x != entidadeSelecionada.IdBanco);

            idsTelefoneDoDataGrid = idsTelefoneA.Union(idsTelefoneB).ToList();


            // The null checks on both ends come before the id test, which dereferences EntidadeA
            // and EntidadeB.
            var ligacoesChamada = OperacaoSelecionada.LigacoesImportadas
                .Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloChamadaTelefonica.Nome)
                .Where(lig => lig.EntidadeA != null && lig.EntidadeB != null)
                .Where(x => idsTelefoneDoDataGrid.Contains(x.EntidadeA.IdBanco) || idsTelefoneDoDataGrid.Contains(x.EntidadeB.IdBanco));

            // This enumerates the query once; the caller enumerates it again because it is never
            // materialized.
            RetornaEstatisticasDeChamadas(ligacoesChamada);

            return (ligacoesChamada, idsTelefoneDoDataGrid);
        }

        /// <summary>
        /// Reads each call's duration and date/time attributes, then writes the count, total
        /// duration, mean duration and earliest and latest call times into text blocks on the UI
        /// thread. Durations are taken as whole seconds. For example, 30, 45 and 100 give a total
        /// of 00:02:55 and a mean of 175 / 3 = 58 by integer division, shown as 00:00:58.
        /// </summary>
        private void RetornaEstatisticasDeChamadas(IEnumerable<Ligacao> ligacoesChamada)
        {
            List<int> duracoes = new List<int>();
            List<DateTime> duracoesDates = new List<DateTime>();

            foreach (var lig in ligacoesChamada)
            {
                var duracao = OperacoesTelefonicasHelper.GetAtributoDaLigacao(lig, "Duração", "Chamada Telefônica");
                var dataHora = OperacoesTelefonicasHelper.GetAtributoDaLigacao(lig, "Data/Hora", "Chamada Telefônica");

                duracoes.Add(Convert.ToInt32(duracao));
                duracoesDates.Add(Convert.ToDateTime(dataHora));
            }

            // With no calls the method returns here, so the text blocks keep their previous values
            // and the division by the count never sees zero.
            if (duracoes.Count == 0)
            {
                return;
            }

            // Invoke blocks until the UI thread has applied the values, which lets this run from a
            // worker thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Count() runs the deferred call query once more.
                tbChamadas.Text = ligacoesChamada.Count().ToString("N0");
                tbTotalChamadasTelefonicas.Text = new TimeSpan(0, 0, duracoes.Sum()).ToString();
                tbChamadasTelefonicas.Text = new TimeSpan(0, 0, duracoes.Sum() / duracoes.Count).ToString();
                tbPrimeiraChamada.Text = (duracoesDates.OrderBy(x => x).FirstOrDefault()).ToString("G", System.Globalization.CultureInfo.CurrentCulture);
                tbUltimaChamada.Text = (duracoesDates.OrderByDescending(x => x).FirstOrDefault()).ToString("G", System.Globalization.CultureInfo.CurrentCulture);
            });
        }

        /// <summary>
        /// While left Ctrl is held over this chart, turns on wheel zoom in the shared crtBehavior.
        /// It also scrolls the enclosing ScrollViewer to its left end and reapplies its current
        /// vertical offset. Without Ctrl, zoom is turned off. If the mouse is not over the chart,
        /// the zoom flag is left as it was. Any exception is only written to the console.
        /// </summary>
        private void chtGraficoTelefone_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (chtGraficoTelefone.IsMouseOver)
                {
                    // Only the left Ctrl key is checked; right Ctrl behaves as if no modifier were
                    // pressed.
                    if (Keyboard.IsKeyDown(Key.LeftCtrl))
                    {
                        crtBehavior.EnableMouseWheelZooming = true;

                        var scrollPane = ObjetoVisualHelper.LocalizarParent<ScrollViewer>(sender as SfChart);

                        if (scrollPane != null)
                        {
                            scrollPane.InvalidateScrollInfo();
                            scrollPane.ScrollToLeftEnd();
                            scrollPane.ScrollToVerticalOffset(scrollPane.ContentVerticalOffset);
                        }
                    }
                    else
                    {
                        crtBehavior.EnableMouseWheelZooming = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void GridMapa_Drop(object sender, DragEventArgs e)
        {

        }

        /// <summary>
        /// Same logic as the phone chart handler, applied to the total-time chart; all three
        /// handlers toggle the same crtBehavior.
        /// </summary>
        private void chtGraficoTempoTotal_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (chtGraficoTempoTotal.IsMouseOver)
                {
                    if (Keyboard.IsKeyDown(Key.LeftCtrl))
                    {
                        crtBehavior.EnableMouseWheelZooming = true;

                        var scrollPane = ObjetoVisualHelper.LocalizarParent<ScrollViewer>(sender as SfChart);

                        if (scrollPane != null)
                        {
                            scrollPane.InvalidateScrollInfo();
                            scrollPane.ScrollToLeftEnd();
                            scrollPane.ScrollToVerticalOffset(scrollPane.ContentVerticalOffset);
                        }
                    }
                    else
                    {
                        crtBehavior.EnableMouseWheelZooming = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Same logic again, applied to the timeline chart.
        /// </summary>
        private void chtGraficoLinhaTemporal_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (chtGraficoLinhaTemporal.IsMouseOver)
                {
                    if (Keyboard.IsKeyDown(Key.LeftCtrl))
                    {
                        crtBehavior.EnableMouseWheelZooming = true;

                        var scrollPane = ObjetoVisualHelper.LocalizarParent<ScrollViewer>(sender as SfChart);

                        if (scrollPane != null)
                        {
                            scrollPane.InvalidateScrollInfo();
                            scrollPane.ScrollToLeftEnd();
                            scrollPane.ScrollToVerticalOffset(scrollPane.ContentVerticalOffset);
                        }
                    }
                    else
                    {
                        crtBehavior.EnableMouseWheelZooming = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Binds the timeline on the UI thread, ordered by date so the bars appear in chronological
        /// order; the chart evaluates the deferred OrderBy.
        /// </summary>
        private void MontarGraficoLinhaTemporal(List<ItemGraficoData> itemGraficos)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                chtBarraLinhaTemporal.ItemsSource = itemGraficos.OrderBy(x => x.Item);
            });
        }

        private void MontarGraficoTempoTotalLigacoes(List<ItemGrafico> itemGraficos)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                chtBarraTempoTotal.ItemsSource = itemGraficos;
            });
        }

        /// <summary>
        /// Binds the per-phone call counts; an empty list clears the chart.
        /// </summary>
        private void MontarGraficoQuantidadeLigacoes(List<ItemGrafico> itemGraficos)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                chtQuantidadeLigacoes.ItemsSource = itemGraficos;
            });
        }

        /// <summary>
        /// Rebuilds the summary and the three charts whenever the grid selection changes. The
        /// selected tree item's Tag supplies the person under analysis, and the selected grid rows
        /// supply the interlocutor entities. Only physical-person or legal-person models produce
        /// data. For any other model the charts receive empty lists and are cleared, while the
        /// summary text blocks stay unchanged. If no tree item is selected, the dereference throws
        /// and the catch writes the message to the console without touching the charts.
        /// </summary>
        private void dtDados_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            try
            {
                var objetoSelecionado = (this.tvAlvos.SelectedItem as TreeViewItem).Tag as ItemAlvoEnvolvido;

                var entidadeSelecionada = objetoSelecionado.Entidade;

                // Cast expects every selected row to be an Entidade and throws lazily, on
                // enumeration, if one is not.
                IEnumerable<Entidade> entidadesSelecionadas = ((ObservableCollection<Object>)dtInterlocutoresAlvos.SelectedItems).Cast<Entidade>();

                IEnumerable<Ligacao> ligacoesChamada = Enumerable.Empty<Ligacao>();

                List<ItemGrafico> itemGraficosQuantidadeLigacoes = new List<ItemGrafico>();
                List<ItemGrafico> itensGraficosTempoTotalLigacoes = new List<ItemGrafico>();
                List<ItemGraficoData> itensGraficoLinhaTemporal = new List<ItemGraficoData>();

                if (entidadeSelecionada.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome ||
                    entidadeSelecionada.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaJuridica.Nome)
                {
                    // Passing the person as both arguments, with only owner links, selects the
                    // phones the person owns. The returned calls are all calls on those phones,
                    // and the summary text blocks are refreshed inside this call.
                    var (ligacoes, idsTelefone) = RetornaListaDeChamadasDoItemSelecionado(entidadeSelecionada, entidadeSelecionada, OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloProprietario.Nome));

                    ligacoesChamada = ligacoes;

                    var idsEntidades = entidadesSelecionadas.Select(ent => ent.IdBanco);
                    var idsTelefones = RetornaIDsTelefonesRelacionadosComEntidadesDoDataGrid(idsEntidades);
                    // Keyed by the short date string in the current culture and shared by every
                    // phone in the loop. A call that touches two phones in idsTelefones is
                    // therefore added to its day once per phone.
                    var ligacoesTelefones = new Dictionary<String, List<Ligacao>>();

                    foreach (var idTelefone in idsTelefones)
                    {
                        // When no imported entity has this id, FirstOrDefault yields a default
                        // pair and Value is the default value.
                        var telefoneValue = OperacaoSelecionada.EntidadesImportadas.FirstOrDefault(ent => ent.Key == idTelefone).Value;

                        // Valor counts the person's calls that involve this interlocutor phone.
                        itemGraficosQuantidadeLigacoes.Add(new ItemGrafico()
                        {
                            IdObjeto = idTelefone,
                            Item = OperacoesTelefonicasHelper.GetAtributoDaEntidade(telefoneValue, "Numero", "Telefone"),
                            Valor = ligacoesChamada.Count(lig => lig.EntidadeA.IdBanco == idTelefone || lig.EntidadeB.IdBanco == idTelefone)
                        });

                        var duracoes = new List<int>();

                        foreach (var lig in ligacoesChamada.Where(x => x.EntidadeA.IdBanco == idTelefone || x.EntidadeB.IdBanco == idTelefone))
                        {
                            var duracao = OperacoesTelefonicasHelper.GetAtributoDaLigacao(lig, "Duração", "Chamada Telefônica");
                            var dataHora = OperacoesTelefonicasHelper.GetAtributoDaLigacao(lig, "Data/Hora", "Chamada Telefônica");

                            duracoes.Add(Convert.ToInt32(duracao));

                            // Dropping the time part groups calls by calendar day.
                            var data = Convert.ToDateTime(dataHora).ToShortDateString();

                            if (ligacoesTelefones.ContainsKey(data))
                            {
                                ligacoesTelefones[data].Add(lig);
                            }
                            else
                            {
                                ligacoesTelefones[data] = new List<Ligacao>() { lig };
                            }
                        }

                        // Valor is the summed duration, in seconds, of this phone's calls, and
                        // zero when it has none.
                        itensGraficosTempoTotalLigacoes.Add(new ItemGrafico()
                        {
                            IdObjeto = idTelefone,
                            Item = OperacoesTelefonicasHelper.GetAtributoDaEntidade(telefoneValue, "Numero", "Telefone"),
                            Valor = duracoes.Sum()
                        });
                    }

                    // Parsing the short date string back gives midnight of that day in the same
                    // culture that produced it. IdObjetos is a deferred projection of that day's
                    // link ids.
                    foreach (var itemDoDicionario in ligacoesTelefones)
                    {
                        itensGraficoLinhaTemporal.Add(new ItemGraficoData()
                        {
                            Item = Convert.ToDateTime(itemDoDicionario.Key),
                            Valor = itemDoDicionario.Value.Count,
                            IdObjetos = itemDoDicionario.Value.Select(lig => lig.IdBanco)
                        });
                    }
                }

                MontarGraficoQuantidadeLigacoes(itemGraficosQuantidadeLigacoes);
                MontarGraficoTempoTotalLigacoes(itensGraficosTempoTotalLigacoes);
                MontarGraficoLinhaTemporal(itensGraficoLinhaTemporal);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
