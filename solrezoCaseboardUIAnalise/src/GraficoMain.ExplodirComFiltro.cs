/*
 * Opens a filter dialog and, if the user continues, expands the entities selected on the given
 * chart by calling ExplodirHelper for each source group the dialog returned items for: caseboard
 * bases, integrated bases and temporary banks. All groups feed two shared lists, which are
 * deduplicated by HashDiscriminadores. Each link's endpoints are pointed at the matching
 * accumulated entity, or added to the list when none matches. The merged lists then go to
 * InserirDados. Any exception along the way is shown in an error message box.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain : ChromelessWindow
    {
        /// <summary>
        /// The chart is passed in as an extra argument, so it must be bound through a lambda or
        /// wrapper rather than wired directly as a RoutedEventHandler.
        /// </summary>
        private void MiExplodirComFiltro_Click(object sender, RoutedEventArgs e, Syncfusion.UI.Xaml.Charts.SfChart grafico)
        {
            try
            {
                var wndFiltro = new ExplodirComFiltro() { Owner = this };
                wndFiltro.ShowDialog();
                // ShowDialog blocks until the dialog closes. When Continuar is false nothing is
                // queried and nothing is inserted.
                if (!wndFiltro.Continuar) return;
                // Only Item1 of the returned tuple, the entities selected on the chart, is used as
                // the starting set for every source.
                var listas = GetListasEntidadeELigacoesSelecionadas(grafico);
                var lstEntidadesSelecionadas = listas.Item1;
                // These accumulators are shared by all three source blocks, so a later source is
                // deduplicated against what earlier sources already added.
                var lstEntidadesExplodir = new List<Entidade>();
                var lstLigacoesExplodir = new List<Ligacao>();
                // Disposing the WaitCursor at the end of the using block resets the cursor even
                // when a helper throws. InserirDados runs after the reset.
                using (new WaitCursor(TipoCursor.Grafico))
                {
                    // Builds a quoted, comma-separated list, e.g. ["X","Y"] becomes 'X','Y'. An
                    // empty filter gives two quotes with nothing between them.
                    string entidadesFiltrados = "'" + string.Join("','", wndFiltro.EntidadesFiltradas) + "'";
                    string ligacoesFiltrados = "'" + string.Join("','", wndFiltro.LigacoesFiltradas) + "'";
                    // Any with an always-true predicate is simply a test that at least one
                    // caseboard base was chosen.
                    if (wndFiltro.BasesCaseboardFiltradas.Any(x => true))
                    {
                        List<Entidade> lstEntidades = new List<Entidade>();
                        List<Ligacao> lstLigacoes = new List<Ligacao>();
                        //Caseboard
                        if (wndFiltro.EntidadesFiltradas.Count == App.Modelo.Entidades.Count && wndFiltro.LigacoesFiltradas.Count == App.Modelo.Ligacoes.Count)
                        { 
                            // This sits inside the check that every entity type and link type in
                            // App.Modelo is still selected. Only in that case, and only when no
                            // explode condition is selected, are empty filter strings and a false
                            // last flag passed. Every other path sends the quoted lists with true,
                            // so the else branch behaves like the selected-condition case.
                            if (!App.CondicoesExplodir.Any(con => con.Selecionado))
                                (lstEntidades, lstLigacoes) = ExplodirHelper.ExplodirSelecionados(lstEntidadesSelecionadas, "", "", Multiplicidade.Todas, false, false, false, false);
                            else
                                (lstEntidades, lstLigacoes) = ExplodirHelper.ExplodirSelecionados(lstEntidadesSelecionadas, entidadesFiltrados, ligacoesFiltrados, Multiplicidade.Todas, false, false, false, true);
                        }
                        else
                            (lstEntidades, lstLigacoes) = ExplodirHelper.ExplodirSelecionados(lstEntidadesSelecionadas, entidadesFiltrados, ligacoesFiltrados, Multiplicidade.Todas, false, false, false, true);
                        // Keeps the first entity seen for each hash and drops later ones. Each Any
                        // is a linear scan, so cost grows with the square of the result size.
                        foreach (var entidade in lstEntidades)
                            if (!lstEntidadesExplodir.Any(x => x.HashDiscriminadores == entidade.HashDiscriminadores))
                                lstEntidadesExplodir.Add(entidade);
                        foreach (var l in lstLigacoes)
                            if (!lstLigacoesExplodir.Any(x => x.HashDiscriminadores == l.HashDiscriminadores))
                                lstLigacoesExplodir.Add(l);
                        // Walks every accumulated link, including those from earlier sources. An
                        // endpoint whose hash is missing is added. Otherwise the endpoint is
                        // replaced by the list's instance, so a link and the entity list share one
                        // object per hash. Example: a link whose EntidadeA has hash H, with an
                        // earlier entity of hash H already listed, ends up referencing that
                        // earlier object.
                        foreach(var ligacao in lstLigacoesExplodir)
                        {
                            if (!lstEntidadesExplodir.Any(x => x.HashDiscriminadores == ligacao.EntidadeA.HashDiscriminadores))
                                lstEntidadesExplodir.Add(ligacao.EntidadeA);
                            else
                                ligacao.EntidadeA = lstEntidadesExplodir.FirstOrDefault(x => x.HashDiscriminadores == ligacao.EntidadeA.HashDiscriminadores);

                            if (!lstEntidadesExplodir.Any(x => x.HashDiscriminadores == ligacao.EntidadeB.HashDiscriminadores))
                                lstEntidadesExplodir.Add(ligacao.EntidadeB);
                            else
                                ligacao.EntidadeB = lstEntidadesExplodir.FirstOrDefault(x => x.HashDiscriminadores == ligacao.EntidadeB.HashDiscriminadores);
                        }
                        // Drops the local references once their contents have been merged. The
                        // shared lists keep the kept items.
                        lstEntidades = null;
                        lstLigacoes = null;
                    }
                    // Unlike the other two sources, integrated bases receive the raw filter
                    // collections instead of the quoted strings. There is no all-types shortcut
                    // here; the condition flag is computed inline.
                    if (wndFiltro.BasesIntegradasFiltradas.Any(x => true))
                    {
                        List<Entidade> lstEntidades = new List<Entidade>();
                        List<Ligacao> lstLigacoes = new List<Ligacao>();
                        (lstEntidades, lstLigacoes) = ExplodirHelper.ExplodirSelecionadosBasesIntegradas(lstEntidadesSelecionadas, wndFiltro.EntidadesFiltradas, wndFiltro.LigacoesFiltradas, Multiplicidade.Todas, false, false, false, App.CondicoesExplodir.Any(con => con.Selecionado));
                        foreach (var entidade in lstEntidades)
                            if (!lstEntidadesExplodir.Any(x => x.HashDiscriminadores == entidade.HashDiscriminadores))
                                lstEntidadesExplodir.Add(entidade);
                        foreach (var l in lstLigacoes)
                            if (!lstLigacoesExplodir.Any(x => x.HashDiscriminadores == l.HashDiscriminadores))
                                lstLigacoesExplodir.Add(l);
                        foreach (var ligacao in lstLigacoesExplodir)
                        {
                            if (!lstEntidadesExplodir.Any(x => x.HashDiscriminadores == ligacao.EntidadeA.HashDiscriminadores))
                                lstEntidadesExplodir.Add(ligacao.EntidadeA);
                            else
                                ligacao.EntidadeA = lstEntidadesExplodir.FirstOrDefault(x => x.HashDiscriminadores == ligacao.EntidadeA.HashDiscriminadores);

                            if (!lstEntidadesExplodir.Any(x => x.HashDiscriminadores == ligacao.EntidadeB.HashDiscriminadores))
                                lstEntidadesExplodir.Add(ligacao.EntidadeB);
                            else
                                ligacao.EntidadeB = lstEntidadesExplodir.FirstOrDefault(x => x.HashDiscriminadores == ligacao.EntidadeB.HashDiscriminadores);
                        }
                        lstEntidades = null;
                        lstLigacoes = null;
                    }
                    // Temporary banks follow the same rules as the caseboard block above,
                    // including the all-types shortcut and the merge steps.
                    if (wndFiltro.BancosTemporariosFiltrados.Any(x => true))
                    {
                        List<Entidade> lstEntidades = new List<Entidade>();
                        List<Ligacao> lstLigacoes = new List<Ligacao>();
                        //Banco Temporario
                        if (wndFiltro.EntidadesFiltradas.Count == App.Modelo.Entidades.Count && wndFiltro.LigacoesFiltradas.Count == App.Modelo.Ligacoes.Count)
                        {
                            if (!App.CondicoesExplodir.Any(con => con.Selecionado))
                                (lstEntidades, lstLigacoes) = ExplodirHelper.ExplodirSelecionadosBancoTemporario(lstEntidadesSelecionadas, "", "", Multiplicidade.Todas, false, false, false, false);
                            else
                                (lstEntidades, lstLigacoes) = ExplodirHelper.ExplodirSelecionadosBancoTemporario(lstEntidadesSelecionadas, entidadesFiltrados, ligacoesFiltrados, Multiplicidade.Todas, false, false, false, true);
                        }
                        else
                            (lstEntidades, lstLigacoes) = ExplodirHelper.ExplodirSelecionadosBancoTemporario(lstEntidadesSelecionadas, entidadesFiltrados, ligacoesFiltrados, Multiplicidade.Todas, false, false, false, true);
                        foreach (var entidade in lstEntidades)
                            if (!lstEntidadesExplodir.Any(x => x.HashDiscriminadores == entidade.HashDiscriminadores))
                                lstEntidadesExplodir.Add(entidade);
                        foreach (var l in lstLigacoes)
                            if (!lstLigacoesExplodir.Any(x => x.HashDiscriminadores == l.HashDiscriminadores))
                                lstLigacoesExplodir.Add(l);
                        foreach (var ligacao in lstLigacoesExplodir)
                        {
                            if (!lstEntidadesExplodir.Any(x => x.HashDiscriminadores == ligacao.EntidadeA.HashDiscriminadores))
                                lstEntidadesExplodir.Add(ligacao.EntidadeA);
                            else
                                ligacao.EntidadeA = lstEntidadesExplodir.FirstOrDefault(x => x.HashDiscriminadores == ligacao.EntidadeA.HashDiscriminadores);

                            if (!lstEntidadesExplodir.Any(x => x.HashDiscriminadores == ligacao.EntidadeB.HashDiscriminadores))
                                lstEntidadesExplodir.Add(ligacao.EntidadeB);
                            else
                                ligacao.EntidadeB = lstEntidadesExplodir.FirstOrDefault(x => x.HashDiscriminadores == ligacao.EntidadeB.HashDiscriminadores);
                        }
                        lstEntidades = null;
                        lstLigacoes = null;
                    }
                }
                // This is reached whenever the dialog was continued, even if no source was chosen,
                // in which case both lists are empty.
                InserirDados(lstEntidadesExplodir, lstLigacoesExplodir);
            }
            catch (Exception ex)
            {
                // Exceptions from the dialog, the helpers or the insertion all end here and
                // surface only their Message text.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
