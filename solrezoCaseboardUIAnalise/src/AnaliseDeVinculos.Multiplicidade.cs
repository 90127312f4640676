/*
 * Rebuilds how the links between pairs of entities on the board are drawn. AlterarMultiplicidade
 * takes the selected links, records them for undo and hands them to one method per mode. The
 * Multipla mode deletes grouped links and shows the simple links again. The grouping modes delete
 * any earlier grouped link for the pair, hide the simple links and insert new generic links
 * labelled with a count, and in the "com soma" modes also with a summed attribute value. Simple
 * links are those whose Multiplicidade is Multipla; any other link is a grouped one that a later
 * change deletes and rebuilds.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.DAL;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using _solrezo.UTILS;
using System.Windows.Controls;
using System.Collections.Generic;
using Microsoft.WindowsAPICodePack.Dialogs;
using Syncfusion.Windows.Tools.Controls;
using Microsoft.Win32;
using _solrezo.Caseboard.SEC;


namespace _solrezo.Caseboard.UI.Analise
{
	public partial class AnaliseDeVinculos : Syncfusion.Windows.Shared.ChromelessWindow, INotifyPropertyChanged
    {
        #region Multiplicidades Utilitarios

        /// <summary>
        /// Changes how the selected links are shown (context menu, link window, undo): recorded for
        /// undo first; the "com soma" options are kept so a later change of the links reapplies them.
        /// </summary>
        public void AlterarMultiplicidade(Multiplicidade multiplicidade, AtributoModelo atributoModelo = null, string prefixo = "", string sufixo = "", int casasDecimais = -1, bool pontoDeMilhar = true)
        {
            List<LigacaoVisual> ligacoes = Board.GetLigacoesVisuaisSelecionadas(true);
            // With nothing selected the method leaves before the undo entry is recorded, so
            // Editado is not set either.
            if (!ligacoes.Any()) return;
            // The undo stack gets a copy, so the removals the grouping methods later make from
            // ligacoes do not reach the list handed to it.
            Board.DesfazerRefazer.AddAcaoMultiplicidade(ligacoes.ToList());
            // The "com soma" options are overwritten only when an attribute is passed; calls for
            // the plain modes leave the stored values as they were.
            if (atributoModelo != null)
            {
                (AtributoModeloMultiplicidadeComsoma, PrefixoMultiplicidadeComsoma, SufixoMultiplicidadeComsoma, CasasDecimaisMultiplicidadeComsoma, PontoDeMilharMultiplicidadeComsoma) = (atributoModelo, prefixo, sufixo, casasDecimais, pontoDeMilhar);
            }
            // There is no default branch: any other Multiplicidade value changes no link but still
            // marks the board as edited below.
            switch (multiplicidade)
            {
                case Multiplicidade.Multipla: AlterarMultiplicidadeParaMultipla(ligacoes); break;
                case Multiplicidade.Direcionada: AlterarMultiplicidadeParaDirecionada(ligacoes); break;
                case Multiplicidade.Unica: AlterarMultiplicidadeParaUnica(ligacoes); break;
                case Multiplicidade.DirecionadaComSoma: AlterarMultiplicidadeParaDirecionadaComSoma(ligacoes, atributoModelo, prefixo, sufixo, casasDecimais, pontoDeMilhar); break;
                case Multiplicidade.UnicaComSoma: AlterarMultiplicidadeParaUnicaComSoma(ligacoes, atributoModelo, prefixo, sufixo, casasDecimais, pontoDeMilhar); break;
            }
            Board.Editado = true;
        }

        /// <summary>
        /// Back to every link drawn on its own: the grouped links between the same entities are
        /// deleted and the hidden simple ones shown again.
        /// </summary>
        public void AlterarMultiplicidadeParaMultipla(List<LigacaoVisual> ligacoesSelecionadas)
        {
            // The loop runs over a snapshot, so it stays valid if the selection list changes while
            // links are deleted.
            foreach (LigacaoVisual ligacaoAtual in ligacoesSelecionadas.ToList())
            {
                // Selected simple links are skipped; only grouped links are undone.
                if (ligacaoAtual.Multiplicidade == Multiplicidade.Multipla) continue;
                // Every simple link between the same two entities is made visible and redrawn
                // before the grouped link that stood for them is removed.
                foreach (LigacaoVisual ligacao in LigacaoVisualHelper.GetLigacoesMesmasEntidades(ligacaoAtual).Where(lig => lig.Multiplicidade == Multiplicidade.Multipla))
                {
                    ligacao.Visivel = true;
                    ligacao.Desenhar();
                }
                Board.ExcluirLigacaoVisual(ligacaoAtual);
            }
        }

        /// <summary>
        /// One link per direction between each pair of entities, labelled with how many links it
        /// stands for; the simple links are hidden, as the "com soma" form does.
        /// </summary>
        public void AlterarMultiplicidadeParaDirecionada(List<LigacaoVisual> ligacoesSelecionadas) => AgruparLigacoes(ligacoesSelecionadas, Multiplicidade.Direcionada);

        /// <summary>
        /// A single link between each pair of entities (two-way when links run both ways), labelled
        /// with how many links it stands for.
        /// </summary>
        public void AlterarMultiplicidadeParaUnica(List<LigacaoVisual> ligacoesSelecionadas) => AgruparLigacoes(ligacoesSelecionadas, Multiplicidade.Unica);

        private void AgruparLigacoes(List<LigacaoVisual> ligacoesSelecionadas, Multiplicidade multiplicidade)
        {
            // Walks backwards because grouped links of the same pair are removed from the list
            // inside the loop.
            for (var i = ligacoesSelecionadas.Count - 1; i >= 0; i--)
            {
                // One pass can remove several items, so i can point past the end of the shortened
                // list and is then skipped.
                if (i >= ligacoesSelecionadas.Count) continue;
                var ligacaoAtual = ligacoesSelecionadas[i];
                // A hidden link is a simple link that an earlier pass for the same pair already
                // grouped, so each pair is rebuilt only once.
                if (!ligacaoAtual.Visivel) continue;
                // Earlier grouped links for the pair are dropped from both the list and the board;
                // the current link is kept until the end because its entities are still read
                // below.
                foreach (LigacaoVisual agrupada in LigacaoVisualHelper.GetLigacoesMesmasEntidades(ligacaoAtual).Where(lig => lig != ligacaoAtual && lig.Multiplicidade != Multiplicidade.Multipla))
                {
                    ligacoesSelecionadas.Remove(agrupada);
                    Board.ExcluirLigacaoVisual(agrupada);
                }
                // Collected after the deletions, so only simple links are counted in the new
                // labels.
                List<LigacaoVisual> simples = LigacaoVisualHelper.GetLigacoesMesmasEntidades(ligacaoAtual).Where(lig => lig.Multiplicidade == Multiplicidade.Multipla).ToList();
                EntidadeVisual entidadeA = ligacaoAtual.EntidadeVisualA;
                // Each simple link's direction as seen from the current link's A entity.
                string Direcao(LigacaoVisual lig) => lig.Ligacao.Direcao == "->" || lig.Ligacao.Direcao == "<-"
                    ? ((lig.EntidadeVisualA == entidadeA) == (lig.Ligacao.Direcao == "->") ? "->" : "<-") : lig.Ligacao.Direcao;
                // Direcionada groups by the direction from Direcao, so a link stored from B to A
                // with "->" counts as "<-" and joins the links drawn the same way. Unica puts
                // every simple link under one empty key, giving a single group.
                List<IGrouping<string, LigacaoVisual>> grupos = simples.GroupBy(lig => multiplicidade == Multiplicidade.Unica ? "" : Direcao(lig)).ToList();
                // Each group takes the next position from this list; any group beyond the fourth
                // reuses the last value.
                var posicoes = new List<int> { 0, 1, -1, 2 };
                for (int g = 0; g < grupos.Count; g++)
                {
                    List<string> direcoes = grupos[g].Select(Direcao).Distinct().ToList();
                    // For Unica the direction is combined, for example two "->" links and one "<-"
                    // link give one "<->" link. A "-" link mixed with "->" links still gives "->",
                    // and "-" is used only when no directed link is present.
                    string direcao = multiplicidade == Multiplicidade.Direcionada ? grupos[g].Key
                        : direcoes.Contains("<->") || (direcoes.Contains("->") && direcoes.Contains("<-")) ? "<->" : direcoes.Contains("->") ? "->" : direcoes.Contains("<-") ? "<-" : "-";
                    // The replacement is a new generic link between the pair, drawn from the
                    // current link's A entity to its B entity.
                    Ligacao ligacaoGrupo = LigacaoHelper.CriarLigacaoGenerica(App.Modelo.LigacaoGenerica, entidadeA.Entidade, ligacaoAtual.EntidadeVisualB.Entidade, App.UsuarioLogado);
                    ligacaoGrupo.Direcao = direcao;
                    // The label only counts the links in the group, for example "(3)"; no
                    // attribute value is shown in these modes.
                    ligacaoGrupo.EtiquetaPersonalizada = "(" + grupos[g].Count() + ")";
                    // UnicaLigacaoEntreAeB is true only when the pair ends up with a single group.
                    var ligacaoVisualGrupo = new LigacaoVisual(ligacaoGrupo, entidadeA, ligacaoAtual.EntidadeVisualB)
                    {
                        Visivel = true, Multiplicidade = multiplicidade, Posicao = posicoes[Math.Min(g, posicoes.Count - 1)], UnicaLigacaoEntreAeB = grupos.Count == 1
                    };
                    // The new link is registered with both entities and the board before it is
                    // drawn.
                    entidadeA.LigacoesVisuais.Add(ligacaoVisualGrupo);
                    ligacaoAtual.EntidadeVisualB.LigacoesVisuais.Add(ligacaoVisualGrupo);
                    Board.InserirLigacaoVisual(ligacaoVisualGrupo);
                    ligacaoVisualGrupo.Desenhar();
                    // It joins the board selection but not ligacoesSelecionadas, so this loop
                    // never revisits it, while a later change of multiplicity still finds it
                    // selected. If the pair has no simple links, no group and no new link are
                    // made.
                    Board.AdicionarASelecao(ligacaoVisualGrupo);
                }
                foreach (LigacaoVisual ligacao in simples)
                {
                    // Hiding the simple links is what makes the Visivel check skip them when they
                    // are also in the selection.
                    ligacao.Visivel = false;
                    ligacao.Desenhar();
                }
                // A selected simple link stays on the board, hidden; a selected grouped link is
                // replaced by the new ones and deleted.
                if (ligacaoAtual.Multiplicidade != Multiplicidade.Multipla)
                {
                    Board.ExcluirLigacaoVisual(ligacaoAtual);
                }
            }
        }

        /// <summary>
        /// Splits the simple links of each selected pair into four direction groups and adds one
        /// link per non-empty group. Each of these links shows the summed attribute value and the
        /// link count.
        /// </summary>
        public void AlterarMultiplicidadeParaDirecionadaComSoma(List<LigacaoVisual> ligacoesSelecionadasNaoDirecionadas, AtributoModelo atributoModelo, string prefixo, string sufixo, int casasDecimais, bool pontoDeMilhar)
        {
            for (var i = ligacoesSelecionadasNaoDirecionadas.Count - 1; i >= 0; i--)
            {
                var ligacaoAtual = ligacoesSelecionadasNaoDirecionadas[i];
                if (ligacaoAtual.Visivel)
                {
                    // Other links are told apart by the Guid of their Ligacao; every grouped link
                    // of the pair except the current one is deleted.
                    var ligacoesMesmaEntidade = LigacaoVisualHelper.GetLigacoesMesmasEntidades(ligacaoAtual).Where(lig => lig.Ligacao.Guid != ligacaoAtual.Ligacao.Guid && lig.Multiplicidade != Multiplicidade.Multipla).ToList();

                    for (var j = ligacoesMesmaEntidade.Count - 1; j >= 0; j--)
                    {
                        // Only selected links can be in the list, so only those are removed from
                        // it; unselected grouped links are deleted from the board all the same.
                        if (ligacoesMesmaEntidade[j].Selecionado)
                        {
                            ligacoesSelecionadasNaoDirecionadas.Remove(ligacoesMesmaEntidade[j]);
                        }
                        Board.ExcluirLigacaoVisual(ligacoesMesmaEntidade[j]);
                    }
                    // Removals before the current link shift its index, so i is set again from its
                    // new position before the loop decrements it.
                    i = ligacoesSelecionadasNaoDirecionadas.IndexOf(ligacaoAtual);

                    var ligacoesSimplesMesmaEntidade = LigacaoVisualHelper.GetLigacoesMesmasEntidades(ligacaoAtual).Where(lig => lig.Multiplicidade == Multiplicidade.Multipla).ToList();
                    foreach (var ligacao in ligacoesSimplesMesmaEntidade)
                    {
                        ligacao.Visivel = false;
                        // The sum options are stored on every simple link, hidden as it is, along
                        // with the grouping.
                        ligacao.MultiplicidadeParametros = new MultiplicidadeParametros { AtributoSoma = atributoModelo.Nome, Prefixo = prefixo, Sufixo = sufixo, CasasDecimais = casasDecimais, PontoDeMilhar = pontoDeMilhar };
                        ligacao.Desenhar();
                    }
                    // Undirected "-" links form the first group.
                    var ligacoesBA = ligacoesSimplesMesmaEntidade.Where(lig => lig.Ligacao.Direcao == "-").ToList();
                    // Links pointing from the current link's A entity to its B entity, whether
                    // stored as A to B with "->" or as B to A with "<-". Entities are matched by
                    // Guid.
                    var ligacoesAB = ligacoesSimplesMesmaEntidade.Where(lig => lig.EntidadeVisualA.Entidade.Guid == ligacaoAtual.EntidadeVisualA.Entidade.Guid && lig.Ligacao.Direcao == "->" ||
                                                                                    lig.EntidadeVisualB.Entidade.Guid == ligacaoAtual.EntidadeVisualA.Entidade.Guid && lig.Ligacao.Direcao == "<-").ToList();
                    // The opposite direction, pointing from B to A.
                    var ligacoesBmaisAssimetricaA = ligacoesSimplesMesmaEntidade.Where(lig => lig.EntidadeVisualA.Entidade.Guid == ligacaoAtual.EntidadeVisualA.Entidade.Guid && lig.Ligacao.Direcao == "<-" ||
                                                                                    lig.EntidadeVisualB.Entidade.Guid == ligacaoAtual.EntidadeVisualA.Entidade.Guid && lig.Ligacao.Direcao == "->").ToList();
                    // A simple link whose direction is none of these four strings is counted in no
                    // group and gets no label.
                    var ligacoesBmaisBA = ligacoesSimplesMesmaEntidade.Where(lig => lig.Ligacao.Direcao == "<->").ToList();

                    // Positions are given in creation order "-", "->", "<-", "<->". For example,
                    // with only "->" and "<-" groups they take 0 and 1.
                    var ligacoesSimples = new List<int> { 0, 1, -1, 2 };
                    var contagemLigacoesSimples = 0;

                    #region Gerar ligacoes simples
                    if (ligacoesBA.Count > 0)
                    {
                        var ligacaoBA = LigacaoHelper.CriarLigacaoGenerica(App.Modelo.LigacaoGenerica, ligacaoAtual.EntidadeVisualA.Entidade, ligacaoAtual.EntidadeVisualB.Entidade, App.UsuarioLogado);
                        ligacaoBA.Direcao = "-";
                        // For example, two "-" links with values 100 and 50, prefix "R$ " and no
                        // suffix, give "R$ 150 (2)" when no decimals and no thousands separator
                        // are set, with the attribute's display name below.
                        ligacaoBA.EtiquetaPersonalizada = prefixo + FormatarValor(GetSomaValoresAtributo(ligacoesBA, atributoModelo), casasDecimais, pontoDeMilhar) + sufixo + " (" + ligacoesBA.Count.ToString() + ")";
                        ligacaoBA.EtiquetaInferiorPersonalizada = atributoModelo.NomeExibicao;
                        var ligacaoVisualBA = new LigacaoVisual(ligacaoBA, ligacaoAtual.EntidadeVisualA, ligacaoAtual.EntidadeVisualB);
                        ligacaoVisualBA.Visivel = true;
                        ligacaoVisualBA.Multiplicidade = Multiplicidade.DirecionadaComSoma;
                        ligacaoVisualBA.EntidadeVisualA.LigacoesVisuais.Add(ligacaoVisualBA);
                        ligacaoVisualBA.EntidadeVisualB.LigacoesVisuais.Add(ligacaoVisualBA);
                        ligacaoVisualBA.Posicao = ligacoesSimples[contagemLigacoesSimples];
                        contagemLigacoesSimples++;
                        // Flagged as the only link between A and B when the other three groups are
                        // empty; each block below repeats this test against its own three
                        // siblings.
                        if ((ligacoesBmaisAssimetricaA.Count + ligacoesAB.Count + ligacoesBmaisBA.Count) == 0)
                        {
                            ligacaoVisualBA.UnicaLigacaoEntreAeB = true;
                        }
                        Board.InserirLigacaoVisual(ligacaoVisualBA);
                        ligacaoVisualBA.Desenhar();
                        Board.AdicionarASelecao(ligacaoVisualBA);
                    }
                    // Same steps for the A to B group, drawn with "->".
                    if (ligacoesAB.Count > 0)
                    {
                        var ligacaoBAaB = LigacaoHelper.CriarLigacaoGenerica(App.Modelo.LigacaoGenerica, ligacaoAtual.EntidadeVisualA.Entidade, ligacaoAtual.EntidadeVisualB.Entidade, App.UsuarioLogado);
                        ligacaoBAaB.Direcao = "->";
                        ligacaoBAaB.EtiquetaPersonalizada = prefixo + FormatarValor(GetSomaValoresAtributo(ligacoesAB, atributoModelo), casasDecimais, pontoDeMilhar) + sufixo + " (" + ligacoesAB.Count.ToString() + ")";
                        ligacaoBAaB.EtiquetaInferiorPersonalizada = atributoModelo.NomeExibicao;
                        var ligacaoVisualBAaB = new LigacaoVisual(ligacaoBAaB, ligacaoAtual.EntidadeVisualA, ligacaoAtual.EntidadeVisualB);
                        ligacaoVisualBAaB.Visivel = true;
                        ligacaoVisualBAaB.Multiplicidade = Multiplicidade.DirecionadaComSoma;
                        ligacaoVisualBAaB.EntidadeVisualA.LigacoesVisuais.Add(ligacaoVisualBAaB);
                        ligacaoVisualBAaB.EntidadeVisualB.LigacoesVisuais.Add(ligacaoVisualBAaB);
                        ligacaoVisualBAaB.Posicao = ligacoesSimples[contagemLigacoesSimples];
                        contagemLigacoesSimples++;
                        if ((ligacoesBA.Count + ligacoesBmaisAssimetricaA.Count + ligacoesBmaisBA.Count) == 0)
                        {
                            ligacaoVisualBAaB.UnicaLigacaoEntreAeB = true;
                        }
                        Board.InserirLigacaoVisual(ligacaoVisualBAaB);
                        ligacaoVisualBAaB.Desenhar();
                        Board.AdicionarASelecao(ligacaoVisualBAaB);
                    }
                    // Same steps for the B to A group, drawn with "<-" while keeping the pair's A
                    // and B.
                    if (ligacoesBmaisAssimetricaA.Count > 0)
                    {
                        var ligacaoBmaisAssimetricaA = LigacaoHelper.CriarLigacaoGenerica(App.Modelo.LigacaoGenerica, ligacaoAtual.EntidadeVisualA.Entidade, ligacaoAtual.EntidadeVisualB.Entidade, App.UsuarioLogado);
                        ligacaoBmaisAssimetricaA.Direcao = "<-";
                        ligacaoBmaisAssimetricaA.EtiquetaPersonalizada = prefixo + FormatarValor(GetSomaValoresAtributo(ligacoesBmaisAssimetricaA, atributoModelo), casasDecimais, pontoDeMilhar) + sufixo + " (" + ligacoesBmaisAssimetricaA.Count.ToString() + ")";
                        ligacaoBmaisAssimetricaA.EtiquetaInferiorPersonalizada = atributoModelo.NomeExibicao;
                        var ligacaoVisualBmaisAssimetricaA = new LigacaoVisual(ligacaoBmaisAssimetricaA, ligacaoAtual.EntidadeVisualA, ligacaoAtual.EntidadeVisualB);
                        ligacaoVisualBmaisAssimetricaA.Visivel = true;
                        ligacaoVisualBmaisAssimetricaA.Multiplicidade = Multiplicidade.DirecionadaComSoma;
                        ligacaoVisualBmaisAssimetricaA.EntidadeVisualA.LigacoesVisuais.Add(ligacaoVisualBmaisAssimetricaA);
                        ligacaoVisualBmaisAssimetricaA.EntidadeVisualB.LigacoesVisuais.Add(ligacaoVisualBmaisAssimetricaA);
                        ligacaoVisualBmaisAssimetricaA.Posicao = ligacoesSimples[contagemLigacoesSimples];
                        contagemLigacoesSimples++;
                        if ((ligacoesBA.Count + ligacoesAB.Count + ligacoesBmaisBA.Count) == 0)
                        {
                            ligacaoVisualBmaisAssimetricaA.UnicaLigacaoEntreAeB = true;
                        }
                        Board.InserirLigacaoVisual(ligacaoVisualBmaisAssimetricaA);
                        ligacaoVisualBmaisAssimetricaA.Desenhar();
                        Board.AdicionarASelecao(ligacaoVisualBmaisAssimetricaA);
                    }
                    // Same steps for the two-way group.
                    if (ligacoesBmaisBA.Count > 0)
                    {
                        var ligacaoBmaisBA = LigacaoHelper.CriarLigacaoGenerica(App.Modelo.LigacaoGenerica, ligacaoAtual.EntidadeVisualA.Entidade, ligacaoAtual.EntidadeVisualB.Entidade, App.UsuarioLogado);
                        ligacaoBmaisBA.Direcao = "<->";
                        ligacaoBmaisBA.EtiquetaPersonalizada = prefixo + FormatarValor(GetSomaValoresAtributo(ligacoesBmaisBA, atributoModelo), casasDecimais, pontoDeMilhar) + sufixo + " (" + ligacoesBmaisBA.Count.ToString() + ")";
                        ligacaoBmaisBA.EtiquetaInferiorPersonalizada = atributoModelo.NomeExibicao;
                        var ligacaoVisualBmaisBA = new LigacaoVisual(ligacaoBmaisBA, ligacaoAtual.EntidadeVisualA, ligacaoAtual.EntidadeVisualB);
                        ligacaoVisualBmaisBA.Visivel = true;
                        ligacaoVisualBmaisBA.Multiplicidade = Multiplicidade.DirecionadaComSoma;
                        ligacaoVisualBmaisBA.EntidadeVisualA.LigacoesVisuais.Add(ligacaoVisualBmaisBA);
                        ligacaoVisualBmaisBA.EntidadeVisualB.LigacoesVisuais.Add(ligacaoVisualBmaisBA);
                        ligacaoVisualBmaisBA.Posicao = ligacoesSimples[contagemLigacoesSimples];
                        // The counter is not advanced here because this is the last of the four
                        // groups.
                        if ((ligacoesBA.Count + ligacoesAB.Count + ligacoesBmaisAssimetricaA.Count) == 0)
                        {
                            ligacaoVisualBmaisBA.UnicaLigacaoEntreAeB = true;
                        }
                        Board.InserirLigacaoVisual(ligacaoVisualBmaisBA);
                        ligacaoVisualBmaisBA.Desenhar();
                        Board.AdicionarASelecao(ligacaoVisualBmaisBA);
                    }
                    // The selected link, if it was a grouped one, has just been replaced and is
                    // deleted; a selected simple link stays hidden.
                    if (ligacaoAtual.Multiplicidade != Multiplicidade.Multipla)
                    {
                        Board.ExcluirLigacaoVisual(ligacaoAtual);
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Replaces all simple links of each selected pair by one link that shows the sum of the
        /// attribute over all four direction groups and the total link count.
        /// </summary>
        public void AlterarMultiplicidadeParaUnicaComSoma(List<LigacaoVisual> ligacoesSelecionadasNaoUnicas, AtributoModelo atributoModelo, string prefixo, string sufixo, int casasDecimais, bool pontoDeMilhar)
        {
            for (var i = ligacoesSelecionadasNaoUnicas.Count - 1; i >= 0; i--)
            {
                var ligacaoAtual = ligacoesSelecionadasNaoUnicas[i];
                if (ligacaoAtual.Visivel)
                {
                    // Deletes every other grouped link of the pair, as in the directed form above.
                    var ligacoesMesmaEntidade = LigacaoVisualHelper.GetLigacoesMesmasEntidades(ligacaoAtual).Where(lig => lig.Ligacao.Guid != ligacaoAtual.Ligacao.Guid && lig.Multiplicidade != Multiplicidade.Multipla).ToList();

                    for (var j = ligacoesMesmaEntidade.Count - 1; j >= 0; j--)
                    {
                        if (ligacoesMesmaEntidade[j].Selecionado)
                        {
                            ligacoesSelecionadasNaoUnicas.Remove(ligacoesMesmaEntidade[j]);
                        }
                        Board.ExcluirLigacaoVisual(ligacoesMesmaEntidade[j]);
                    }
                    // Realigns i with the current link after removals from the list shifted it.
                    i = ligacoesSelecionadasNaoUnicas.IndexOf(ligacaoAtual);

                    var ligacoesSimplesMesmaEntidade = LigacaoVisualHelper.GetLigacoesMesmasEntidades(ligacaoAtual).Where(lig => lig.Multiplicidade == Multiplicidade.Multipla).ToList();
                    foreach (var ligacao in ligacoesSimplesMesmaEntidade)
                    {
                        ligacao.Visivel = false;
                        ligacao.MultiplicidadeParametros = new MultiplicidadeParametros { AtributoSoma = atributoModelo.Nome, Prefixo = prefixo, Sufixo = sufixo, CasasDecimais = casasDecimais, PontoDeMilhar = pontoDeMilhar };
                        ligacao.Desenhar();
                    }
                    var ligacoesBA = ligacoesSimplesMesmaEntidade.Where(lig => lig.Ligacao.Direcao == "-").ToList();
                    var ligacoesAB = ligacoesSimplesMesmaEntidade.Where(lig => lig.EntidadeVisualA.Entidade.Guid == ligacaoAtual.EntidadeVisualA.Entidade.Guid && lig.Ligacao.Direcao == "->" ||
                                                                                    lig.EntidadeVisualB.Entidade.Guid == ligacaoAtual.EntidadeVisualA.Entidade.Guid && lig.Ligacao.Direcao == "<-").ToList();
                    var ligacoesBmaisAssimetricaA = ligacoesSimplesMesmaEntidade.Where(lig => lig.EntidadeVisualA.Entidade.Guid == ligacaoAtual.EntidadeVisualA.Entidade.Guid && lig.Ligacao.Direcao == "<-" ||
                                                                                    lig.EntidadeVisualB.Entidade.Guid == ligacaoAtual.EntidadeVisualA.Entidade.Guid && lig.Ligacao.Direcao == "->").ToList();
                    var ligacoesBmaisBA = ligacoesSimplesMesmaEntidade.Where(lig => lig.Ligacao.Direcao == "<->").ToList();

                    var direcaoLigacao = string.Empty;
                    // For example, one "->" link and one "<-" link give "<->", and a single "->"
                    // link with any number of "-" links gives "->". Only "-" links, or none at
                    // all, give "-".
                    if (ligacoesBmaisBA.Count() > 0 || (ligacoesAB.Count() > 0 && ligacoesBmaisAssimetricaA.Count() > 0))
                    {
                        direcaoLigacao = "<->";
                    }
                    else if (ligacoesAB.Count() > 0)
                    {
                        direcaoLigacao = "->";
                    }
                    else if (ligacoesBmaisAssimetricaA.Count() > 0)
                    {
                        direcaoLigacao = "<-";
                    }
                    else
                    {
                        direcaoLigacao = "-";
                    }

                    // The four group sums are added into one value; the order of the additions
                    // does not change the label.
                    var soma = 0d;

                    #region Gerar ligacoes simples
                    if (ligacoesBmaisBA.Count() > 0)
                    {
                        soma += GetSomaValoresAtributo(ligacoesBmaisBA, atributoModelo);
                    }
                    if (ligacoesAB.Count() > 0)
                    {
                        soma += GetSomaValoresAtributo(ligacoesAB, atributoModelo);
                    }
                    if (ligacoesBmaisAssimetricaA.Count() > 0)
                    {
                        soma += GetSomaValoresAtributo(ligacoesBmaisAssimetricaA, atributoModelo);
                    }
                    if (ligacoesBA.Count() > 0)
                    {
                        soma += GetSomaValoresAtributo(ligacoesBA, atributoModelo);
                    }
                    // With no simple links the link is still made, labelled with the formatted
                    // zero and "(0)".
                    var totalLigacoes = (ligacoesBA.Count() + ligacoesAB.Count() + ligacoesBmaisAssimetricaA.Count() + ligacoesBmaisBA.Count());

                    var ligacaoSomada = LigacaoHelper.CriarLigacaoGenerica(App.Modelo.LigacaoGenerica, ligacaoAtual.EntidadeVisualA.Entidade, ligacaoAtual.EntidadeVisualB.Entidade, App.UsuarioLogado);
                    ligacaoSomada.Direcao = direcaoLigacao;
                    ligacaoSomada.EtiquetaPersonalizada = prefixo + FormatarValor(soma, casasDecimais, pontoDeMilhar) + sufixo + " (" + totalLigacoes.ToString() + ")";
                    ligacaoSomada.EtiquetaInferiorPersonalizada = atributoModelo.NomeExibicao;
                    var ligacaoVisualSomada = new LigacaoVisual(ligacaoSomada, ligacaoAtual.EntidadeVisualA, ligacaoAtual.EntidadeVisualB);
                    ligacaoVisualSomada.Visivel = true;
                    // The summed link is marked Unica, not UnicaComSoma, so every later change
                    // treats it as a grouped link to delete.
                    ligacaoVisualSomada.Multiplicidade = Multiplicidade.Unica;
                    ligacaoVisualSomada.EntidadeVisualA.LigacoesVisuais.Add(ligacaoVisualSomada);
                    ligacaoVisualSomada.EntidadeVisualB.LigacoesVisuais.Add(ligacaoVisualSomada);
                    // Always drawn at position 0 and flagged as the only link between the pair.
                    ligacaoVisualSomada.Posicao = 0;
                    ligacaoVisualSomada.UnicaLigacaoEntreAeB = true;

                    Board.InserirLigacaoVisual(ligacaoVisualSomada);
                    ligacaoVisualSomada.Desenhar();
                    Board.AdicionarASelecao(ligacaoVisualSomada);

                    if (ligacaoAtual.Multiplicidade != Multiplicidade.Multipla)
                    {
                        Board.ExcluirLigacaoVisual(ligacaoAtual);
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Adds the attribute's value over the given links. A link whose model has no attribute
        /// with the same name and type, or whose value is null, adds nothing, so an empty list
        /// gives 0.
        /// </summary>
        private double GetSomaValoresAtributo(List<LigacaoVisual> ligacoesVisuais, AtributoModelo atributoModelo)
        {
            double soma = 0;

            // The value is read without the display mask and not as a string, so it can be
            // converted to a number.
            var atributoHelperGetParametros = new AtributoHelperGetParametros { AplicarMascara = false, RetornarComoString = false, AtributoModelo = atributoModelo };

            foreach (var ligacao in ligacoesVisuais)
            {
                if (ligacao.Ligacao.LigacaoModelo.Atributos.Any(atr => atr.Nome == atributoModelo.Nome && atr.Tipo == atributoModelo.Tipo))
                {
                    // One parameter object is reused; only the object name changes for each link's
                    // model.
                    atributoHelperGetParametros.NomeObjeto = ligacao.Ligacao.LigacaoModelo.Nome;
                    var valor = AtributoHelper.GetValorAtributo(ligacao.Ligacao.GetJAtributos(), atributoHelperGetParametros);

                    if (valor != null)
                        soma += Convert.ToDouble(valor);
                }
            }

            return soma;
        }

        /// <summary>
        /// Builds a .NET custom numeric format from the options. A negative casasDecimais, such as
        /// the default -1, sets no fixed decimals.
        /// </summary>
        private string FormatarValor(double valor, int casasDecimais, bool pontoDeMilhar)
        {
            string resultado = "";
            string formato = "";

            // Zero decimals rounds to a whole number, for example 12.7 gives "13".
            if (casasDecimais == 0)
            {
                formato = "0";
            }
            else if (casasDecimais > 0)
            {
                // For example, 2 decimals gives "0.00", so 3.1 becomes "3.10".
                formato = "0.";
                for (int i = 0; i < casasDecimais; i++)
                {
                    formato += "0";
                }
            }
            if (pontoDeMilhar)
            {
                // In .NET custom formats a comma between digit placeholders turns on the group
                // separator. With 2 decimals "0,0.00" shows 1234.5 as "1,234.50" in a culture
                // using a comma for groups. With no decimal count set, "0,0" rounds to a whole
                // number.
                formato = string.IsNullOrEmpty(formato) ? "0,0" : "0," + formato;
            }
            if (string.IsNullOrEmpty(formato))
            {
                // Without any option the default ToString is used, which keeps whatever decimals
                // the value has.
                resultado = valor.ToString();
            }
            else
            {
                // Separators and the decimal mark follow the current culture.
                resultado = valor.ToString(formato);
            }
            return resultado;
        }
        #endregion
    }
}
