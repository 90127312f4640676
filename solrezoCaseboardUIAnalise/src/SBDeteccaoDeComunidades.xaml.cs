/*
 * Detects communities in the board's entity graph and repaints the entities by community. The
 * constructor takes a snapshot of every entity's and link's formatting, so SetFormatacoesOriginais
 * can restore it on demand and before each highlight. Each method runs two passes. The first
 * records the modularity after every step of link removal (Girvan–Newman) or greedy link addition
 * (fast greedy). The second repeats the same steps and stops at the first partition whose
 * modularity equals the recorded maximum. The groups found become coloured Comunidade rows in
 * dgComunidades, which btnDestacar_Click applies to the entities as shapes, highlights or tinted
 * icons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Tools.Controls;
using GM = _solrezo.Caseboard.DAO.GlobalMessage;
using _solrezo.Caseboard.UI.Analise;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para SBDeteccaoDeComunidades.xaml
    /// </summary>
    public partial class SBDeteccaoDeComunidades : UserControl
    {
        /// <summary>
        /// Owner analysis panel, used to paste saved formatting back onto entities and links; its
        /// Board is the graph that the algorithms read.
        /// </summary>
        private AnaliseDeVinculos AnaliseDeVinculos { get; set; }
        private Board Board { get; set; }
        /// <summary>
        /// Lists read once in the constructor and used only to take the formatting snapshot; each
        /// detection run reads Board.GetEntidadesVisuais() again.
        /// </summary>
        private List<EntidadeVisual> EntidadesVisuais { get; set; }
        private List<LigacaoVisual> LigacoesVisuais { get; set; }

        private List<EntidadeVisual> EntidadesVisuaisSelecionadas { get; set; } = new List<EntidadeVisual>();
        private List<LigacaoVisual> LigacoesVisuaisSelecionadas { get; set; } = new List<LigacaoVisual>();

        /// <summary>
        /// Brushes given to communities in order; it starts from the "CustomColor" chart model and
        /// is replaced whenever the palette combo changes.
        /// </summary>
        private List<System.Windows.Media.Brush> PaletaDeCores { get; set; }

        /// <summary>
        /// Replaced by a new collection on each detection that finds groups; an empty result leaves
        /// the previous rows in place.
        /// </summary>
        public ObservableCollection<Comunidade> Comunidades { get; set; }

        /// <summary>
        /// Serialized formatting taken at construction, keyed by the visual object itself, so a
        /// restore returns each item to its state when the panel opened, not its state before the
        /// last highlight.
        /// </summary>
        private Hashtable FormatacoesOriginaisEntidades = new Hashtable();
        private Hashtable FormatacoesOriginaisLigacoes = new Hashtable();

        public SBDeteccaoDeComunidades(AnaliseDeVinculos analiseDeVinculos)
        {
            // The combos must exist before CarregarDestaques and CarregarFormas fill them, so
            // InitializeComponent comes first.
            InitializeComponent();

            AnaliseDeVinculos = analiseDeVinculos;
            Board = analiseDeVinculos.Board;

            EntidadesVisuais = Board.GetEntidadesVisuais();

            LigacoesVisuais = Board.GetLigacoesVisuais();

            // The resource is cast with "as", so a missing or differently typed "CustomColor"
            // entry surfaces as a NullReferenceException from this constructor.
            PaletaDeCores = (System.Windows.Application.Current.Resources["CustomColor"] as ChartColorModel).GetBrushes(ChartColorPalette.Custom);

            // Carrega destaques do painel de analise
            CarregarDestaques();

            // Caregar formas geometricas
            CarregarFormas();

            // Runs last, after the lists are filled, so the snapshot covers every entity and link
            // on the board at this moment.
            GetFormatacoesOriginais();
        }


        /// <summary>
        /// Serializes every entity and link into the two Hashtables, overwriting any earlier entry
        /// for the same object.
        /// </summary>
        private void GetFormatacoesOriginais()
        {
            foreach (EntidadeVisual ent in EntidadesVisuais)
            {
                FormatacoesOriginaisEntidades[ent] = Serializador.SerializarEntidadeVisual(ent);
            }

            foreach (LigacaoVisual lig in LigacoesVisuais)
            {
                FormatacoesOriginaisLigacoes[lig] = Serializador.SerializarLigacaoPropriedadesVisuais(lig);
            }
        }

        /// <summary>
        /// Pastes each saved formatting back through AnaliseDeVinculos.ColarFormatacao and forces
        /// full opacity. It covers only the items captured at construction; entities added to the
        /// board later are not touched.
        /// </summary>
        public void SetFormatacoesOriginais()
        {
            foreach (DictionaryEntry item in FormatacoesOriginaisEntidades)
            {
                AnaliseDeVinculos.ColarFormatacao(item.Key as EntidadeVisual, item.Value as JObject);
                (item.Key as EntidadeVisual).Opacity = 1;
            }

            foreach (DictionaryEntry item in FormatacoesOriginaisLigacoes)
            {
                AnaliseDeVinculos.ColarFormatacao(item.Key as LigacaoVisual, item.Value as JObject);
                (item.Key as LigacaoVisual).Opacity = 1;
            }
        }

        #region "Métodos Auxiliares"

        /// <summary>
        /// Fills the highlight-style combo with eight styles, each pairing a localized name, a
        /// DestaquesPadrao value and a "Destaque_*_cbb" icon resource, then selects the first one.
        /// </summary>
        private void CarregarDestaques()
        {
            try
            {
                ObservableCollection<DestaquesCBB> TipoDestaques_CBB = new ObservableCollection<DestaquesCBB>();

                TipoDestaques_CBB.Add(new DestaquesCBB() { Nome = Lang.Label("Alvo"), destaque = DestaquesPadrao.Alvo, Icone = Application.Current.Resources["Destaque_Alvo_cbb"] as System.Windows.Media.ImageSource });
                TipoDestaques_CBB.Add(new DestaquesCBB() { Nome = Lang.Label("Brasao"), destaque = DestaquesPadrao.Brasao, Icone = Application.Current.Resources["Destaque_Brasao_cbb"] as System.Windows.Media.ImageSource });
                TipoDestaques_CBB.Add(new DestaquesCBB() { Nome = Lang.Label("Circulo"), destaque = DestaquesPadrao.Circulo, Icone = Application.Current.Resources["Destaque_Circulo_cbb"] as System.Windows.Media.ImageSource });
                TipoDestaques_CBB.Add(new DestaquesCBB() { Nome = Lang.Label("Engrenagem"), destaque = DestaquesPadrao.Engrenagem, Icone = Application.Current.Resources["Destaque_Engrenagem_cbb"] as System.Windows.Media.ImageSource });
                TipoDestaques_CBB.Add(new DestaquesCBB() { Nome = Lang.Label("Escudo"), destaque = DestaquesPadrao.Escudo, Icone = Application.Current.Resources["Destaque_Escudo_cbb"] as System.Windows.Media.ImageSource });
                TipoDestaques_CBB.Add(new DestaquesCBB() { Nome = Lang.Label("Estrela"), destaque = DestaquesPadrao.Estrela, Icone = Application.Current.Resources["Destaque_Estrela_cbb"] as System.Windows.Media.ImageSource });
                TipoDestaques_CBB.Add(new DestaquesCBB() { Nome = Lang.Label("Poligono"), destaque = DestaquesPadrao.Poligono, Icone = Application.Current.Resources["Destaque_Poligono_cbb"] as System.Windows.Media.ImageSource });
                TipoDestaques_CBB.Add(new DestaquesCBB() { Nome = Lang.Label("Quadrado"), destaque = DestaquesPadrao.Quadrado, Icone = Application.Current.Resources["Destaque_Quadrado_cbb"] as System.Windows.Media.ImageSource });


                // Clearing ItemsSource before assigning the new collection makes the combo rebuild
                // its items even if the same reference is set again.
                cbFormasDestaques.ItemsSource = null;
                cbFormasDestaques.ItemsSource = TipoDestaques_CBB;

                cbFormasDestaques.SelectedIndex = 0;
            }
            catch (Exception erro)
            {
                // Errors here are reported and swallowed, so the panel still opens with an empty
                // style list.
                CbMessageBox.Show(erro.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Fills the geometric-shape combo with circle, square and triangle. Unlike
        /// CarregarDestaques it has no catch, so a failure here escapes the constructor. The item
        /// order must match the 0/1/2 cases in btnDestacar_Click.
        /// </summary>
        private void CarregarFormas()
        {
            ObservableCollection<DestaquesCBB> TipoFormas_CBB = new ObservableCollection<DestaquesCBB>();

            TipoFormas_CBB.Add(new DestaquesCBB() { Nome = Lang.Label("Circulo"), destaque = DestaquesPadrao.Circulo, Icone = Application.Current.Resources["Circulo"] as System.Windows.Media.ImageSource });
            TipoFormas_CBB.Add(new DestaquesCBB() { Nome = Lang.Label("Quadrado"), destaque = DestaquesPadrao.Quadrado, Icone = Application.Current.Resources["Quadrado"] as System.Windows.Media.ImageSource });
            TipoFormas_CBB.Add(new DestaquesCBB() { Nome = Lang.Label("Triangulo"), destaque = DestaquesPadrao.Triangulo, Icone = Application.Current.Resources["Triangulo"] as System.Windows.Media.ImageSource });


            cbFormasGeometricas.ItemsSource = null;
            cbFormasGeometricas.ItemsSource = TipoFormas_CBB;

            cbFormasGeometricas.SelectedIndex = 0;
        }

        /// <summary>
        /// Runs the Girvan–Newman passes: the first records every modularity, and the second
        /// returns the partition that reached the highest value.
        /// </summary>
        private void ExecutarGirvanNewman()
        {
            // Calcular a modularidade ideal
            List<double> modularidadesIdeais = CalcularModularidadesGirvanNewman();

            // recuperar as comunidades da modularidade ideal passada
            List<List<EntidadeVisual>> comunidadesDetectadas = RetornarComunidadesGirvanNewman(modularidadesIdeais.Max());

            MostrarComunidadesEncontradas(comunidadesDetectadas);
        }

        /// <summary>
        /// Removes links one at a time, each time taking the link with the highest betweenness,
        /// until every node forms its own community. It returns the modularity of the starting
        /// partition followed by one value per removal. For example, a graph that goes from 1 group
        /// to 2 and then to 3 isolated nodes gives three values.
        /// </summary>
        private List<double> CalcularModularidadesGirvanNewman()
        {
            List<EntidadeVisual> nodes = Board.GetEntidadesVisuais().ToList<EntidadeVisual>();
            Dictionary<EntidadeVisual, List<LigacaoVisual>> graphNodes = new Dictionary<EntidadeVisual, List<LigacaoVisual>>();

            foreach (var n in nodes)
            {
                // Each node's adjacency list is a fresh copy of its unique links, so later
                // removals change only this local graph and not the board.
                graphNodes.Add(n, n.GetLigacoesUnicas().ToList<LigacaoVisual>());
            }

            // The total size of all adjacency lists is fixed here and stays the same for every
            // modularity computed in this run, so the values are comparable as links disappear.
            double m = Convert.ToDouble(graphNodes.Sum(ent => ent.Value.Count()));

            // ToDictionary builds a new dictionary but shares the same List instances, so the
            // grouping sees the current state of graphNodes.
            List<List<EntidadeVisual>> communities = Diagrama.SepararEntidadesEmGrupos(graphNodes.ToDictionary(ent => ent.Key, ent => ent.Value));

            List<double> modularities = new List<double>();

            modularities.Add(Diagrama.CalcularModularidade(communities, graphNodes, m));

            // Ends once the number of groups equals the number of nodes, which means every link
            // that joins two nodes has been removed.
            while (nodes.Count() != communities.Count())
            {
                var betweennessNodes = Diagrama.CalcularBetweennessLigacoes(communities, graphNodes);

                // Pegar a ligação com maior centralidade
                var maiorCentralidade = betweennessNodes.Max(lig => lig.Value);
                // When several links share the maximum betweenness, the first one in the
                // dictionary's enumeration order is removed.
                var nodeMaiorCentralidade = betweennessNodes.First(lig => lig.Value == maiorCentralidade).Key;

                if (nodeMaiorCentralidade == null)
                {
                    return new List<double>();
                }

                // The link is matched by the Guid of its underlying Ligacao rather than by
                // reference, so every endpoint list holding a visual for the same link loses it.
                // Only the first match in each list is removed.
                foreach (var n in graphNodes)
                {
                    if (n.Value.Any(lig => lig.Ligacao.Guid == nodeMaiorCentralidade.Ligacao.Guid))
                    {
                        int itemIndex = n.Value.IndexOf(n.Value.First(lig => lig.Ligacao.Guid == nodeMaiorCentralidade.Ligacao.Guid));

                        n.Value.RemoveAt(itemIndex);
                    }
                }

                communities = Diagrama.SepararEntidadesEmGrupos(graphNodes.ToDictionary(ent => ent.Key, ent => ent.Value));

                modularities.Add(Diagrama.CalcularModularidade(communities, graphNodes, m));
            }

            return modularities;
        }

        /// <summary>
        /// Repeats exactly the removal sequence of CalcularModularidadesGirvanNewman and returns
        /// the first partition whose modularity equals modularidadeIdeal. The comparison uses exact
        /// double equality, so it relies on the replay producing the identical value.
        /// </summary>
        private List<List<EntidadeVisual>> RetornarComunidadesGirvanNewman(double modularidadeIdeal)
        {
            List<EntidadeVisual> nodes = Board.GetEntidadesVisuais().ToList<EntidadeVisual>();
            Dictionary<EntidadeVisual, List<LigacaoVisual>> graphNodes = new Dictionary<EntidadeVisual, List<LigacaoVisual>>();

            foreach (var n in nodes)
            {
                graphNodes.Add(n, n.GetLigacoesUnicas().ToList<LigacaoVisual>());
            }

            double m = Convert.ToDouble(graphNodes.Sum(ent => ent.Value.Count()));

            var communities = Diagrama.SepararEntidadesEmGrupos(graphNodes.ToDictionary(ent => ent.Key, ent => ent.Value));

            // The partition before any removal can itself be the best one, so it is checked before
            // the loop.
            if (Diagrama.CalcularModularidade(communities, graphNodes, m) == modularidadeIdeal)
            {
                return communities;
            }

            while (nodes.Count() != communities.Count())
            {
                var betweennessNodes = Diagrama.CalcularBetweennessLigacoes(communities, graphNodes);

                // Pegar a ligação com maior centralidade
                var maiorCentralidade = betweennessNodes.Max(lig => lig.Value);
                var nodeMaiorCentralidade = betweennessNodes.First(lig => lig.Value == maiorCentralidade).Key;

                if (nodeMaiorCentralidade == null)
                {
                    return new List<List<EntidadeVisual>>();
                }

                foreach (var n in graphNodes)
                {
                    if (n.Value.Any(lig => lig.Ligacao.Guid == nodeMaiorCentralidade.Ligacao.Guid))
                    {
                        int itemIndex = n.Value.IndexOf(n.Value.First(lig => lig.Ligacao.Guid == nodeMaiorCentralidade.Ligacao.Guid));

                        n.Value.RemoveAt(itemIndex);
                    }
                }

                communities = Diagrama.SepararEntidadesEmGrupos(graphNodes.ToDictionary(ent => ent.Key, ent => ent.Value));

                if (Diagrama.CalcularModularidade(communities, graphNodes, m) == modularidadeIdeal)
                {
                    return communities;
                }
            }

            // Reached only if no step matched the target; the empty result makes
            // MostrarComunidadesEncontradas show its no-communities message.
            return new List<List<EntidadeVisual>>();
        }

        /// <summary>
        /// Runs the fast greedy passes: the first records the best modularity after each link
        /// addition, and the second returns the partition that reached the overall maximum.
        /// </summary>
        private void ExecutarFastGreedy()
        {
            // Calcular a modularidade ideal
            List<double> modularidadesIdeais = CalcularModularidadesFastGreedy();

            // recuperar as comunidades da modularidade ideal passada
            List<List<EntidadeVisual>> comunidadesDetectadas = RetornarComunidadesFastGreedy(modularidadesIdeais.Max());

            MostrarComunidadesEncontradas(comunidadesDetectadas);
        }

        /// <summary>
        /// Starts with every node isolated, with empty adjacency lists, and at each step adds the
        /// unused link that gives the highest modularity. It returns the starting modularity
        /// followed by one value per added link, so 3 distinct links give 4 values.
        /// </summary>
        private List<double> CalcularModularidadesFastGreedy()
        {
            List<EntidadeVisual> nodes = Board.GetEntidadesVisuais().ToList<EntidadeVisual>();
            Dictionary<EntidadeVisual, List<LigacaoVisual>> graphNodes = new Dictionary<EntidadeVisual, List<LigacaoVisual>>();
            // Removes duplicate links: both directions of a pair map to one key made of the two
            // entity Guids in String.Compare order. Several links between the same pair collapse
            // to the last one seen.
            Hashtable t = new Hashtable();

            foreach (var n in nodes)
            {
                graphNodes.Add(n, new List<LigacaoVisual>());
                foreach (var lig in n.LigacoesVisuais)
                {
                    if (String.Compare(lig.EntidadeVisualA.Entidade.Guid, lig.EntidadeVisualB.Entidade.Guid) == -1)
                    {
                        t[lig.EntidadeVisualA.Entidade.Guid + lig.EntidadeVisualB.Entidade.Guid] = lig;
                    }
                    else
                    {
                        t[lig.EntidadeVisualB.Entidade.Guid + lig.EntidadeVisualA.Entidade.Guid] = lig;
                    }
                }
            }

            // The candidate order comes from the Hashtable's enumeration.
            // RetornarComunidadesFastGreedy builds it the same way, so indexes in usados refer to
            // the same links in both passes.
            List<LigacaoVisual> ligacoes = t.Values.OfType<LigacaoVisual>().ToList();

            List<int> usados = new List<int>();

            // Uses the same total as the Girvan–Newman passes, the count of unique links over all
            // nodes, even though graphNodes starts empty.
            double m = Convert.ToDouble(nodes.Sum(ent => ent.GetLigacoesUnicas().Count()));

            List<List<EntidadeVisual>> communities = Diagrama.SepararEntidadesEmGrupos(graphNodes.ToDictionary(ent => ent.Key, ent => ent.Value));

            List<double> modularities = new List<double>();

            modularities.Add(Diagrama.CalcularModularidade(communities, graphNodes, m));

            // Each pass adds exactly one link, so the loop stops when every distinct link has been
            // added.
            while (modularities.Count() != ligacoes.Count() + 1)
            {
                List<double> modularidadesLigacoes = new List<double>();

                for (int i = 0; i < ligacoes.Count(); i++)
                {
                    if (usados.Contains(i))
                    {
                        // Links already added get a placeholder far below any real score, so Max
                        // does not pick them again and the list stays aligned with ligacoes by
                        // index.
                        modularidadesLigacoes.Add(-10000);

                        continue;
                    }

                    var liga = ligacoes[i];

                    // The link is added only for the trial. The RemoveAt(Count - 1) calls below
                    // undo it, which works because Add has just put it at the end of each list; a
                    // self-link is added twice to the same list and removed twice.
                    graphNodes[liga.EntidadeVisualA].Add(liga);
                    graphNodes[liga.EntidadeVisualB].Add(liga);

                    communities = Diagrama.SepararEntidadesEmGrupos(graphNodes.ToDictionary(ent => ent.Key, ent => ent.Value));

                    modularidadesLigacoes.Add(Diagrama.CalcularModularidade(communities, graphNodes, m));

                    graphNodes[liga.EntidadeVisualA].RemoveAt(graphNodes[liga.EntidadeVisualA].Count - 1);
                    graphNodes[liga.EntidadeVisualB].RemoveAt(graphNodes[liga.EntidadeVisualB].Count - 1);
                }

                var maiorModularidade = modularidadesLigacoes.Max();
                // IndexOf returns the first position with the maximum, so ties go to the earlier
                // link in ligacoes.
                int index = modularidadesLigacoes.IndexOf(maiorModularidade);

                // The winning link is added again for good, so later passes build on it.
                graphNodes[ligacoes[index].EntidadeVisualA].Add(ligacoes[index]);
                graphNodes[ligacoes[index].EntidadeVisualB].Add(ligacoes[index]);

                usados.Add(index);

                modularities.Add(maiorModularidade);
            }

            return modularities;
        }

        /// <summary>
        /// Repeats the greedy addition sequence and returns the first trial partition whose
        /// modularity equals modularidadeIdeal, including the starting all-isolated partition.
        /// </summary>
        private List<List<EntidadeVisual>> RetornarComunidadesFastGreedy(double modularidadeIdeal)
        {
            List<EntidadeVisual> nodes = Board.GetEntidadesVisuais().ToList<EntidadeVisual>();
            Dictionary<EntidadeVisual, List<LigacaoVisual>> graphNodes = new Dictionary<EntidadeVisual, List<LigacaoVisual>>();
            Hashtable t = new Hashtable();

            foreach (var n in nodes)
            {
                graphNodes.Add(n, new List<LigacaoVisual>());
                foreach (var lig in n.LigacoesVisuais)
                {
                    if (String.Compare(lig.EntidadeVisualA.Entidade.Guid, lig.EntidadeVisualB.Entidade.Guid) == -1)
                    {
                        t[lig.EntidadeVisualA.Entidade.Guid + lig.EntidadeVisualB.Entidade.Guid] = lig;
                    }
                    else
                    {
                        t[lig.EntidadeVisualB.Entidade.Guid + lig.EntidadeVisualA.Entidade.Guid] = lig;
                    }
                }
            }

            List<LigacaoVisual> ligacoes = t.Values.OfType<LigacaoVisual>().ToList();

            List<int> usados = new List<int>();

            double m = Convert.ToDouble(nodes.Sum(ent => ent.GetLigacoesUnicas().Count()));

            List<List<EntidadeVisual>> communities = Diagrama.SepararEntidadesEmGrupos(graphNodes.ToDictionary(ent => ent.Key, ent => ent.Value));

            List<double> modularities = new List<double>();

            modularities.Add(Diagrama.CalcularModularidade(communities, graphNodes, m));

            if (modularities[0] == modularidadeIdeal)
            {
                return communities;
            }

            while (modularities.Count() != ligacoes.Count() + 1)
            {
                List<double> modularidadesLigacoes = new List<double>();

                for (int i = 0; i < ligacoes.Count(); i++)
                {
                    if (usados.Contains(i))
                    {
                        modularidadesLigacoes.Add(-10000);

                        continue;
                    }

                    var liga = ligacoes[i];

                    graphNodes[liga.EntidadeVisualA].Add(liga);
                    graphNodes[liga.EntidadeVisualB].Add(liga);

                    communities = Diagrama.SepararEntidadesEmGrupos(graphNodes.ToDictionary(ent => ent.Key, ent => ent.Value));

                    double modularidadeAtual = Diagrama.CalcularModularidade(communities, graphNodes, m);

                    if (modularidadeAtual == modularidadeIdeal)
                    {
                        // Returns while the trial link is still in the lists; graphNodes is local,
                        // so nothing outside this method sees it.
                        return communities;
                    }

                    modularidadesLigacoes.Add(modularidadeAtual);

                    graphNodes[liga.EntidadeVisualA].RemoveAt(graphNodes[liga.EntidadeVisualA].Count - 1);
                    graphNodes[liga.EntidadeVisualB].RemoveAt(graphNodes[liga.EntidadeVisualB].Count - 1);
                }

                var maiorModularidade = modularidadesLigacoes.Max();
                int index = modularidadesLigacoes.IndexOf(maiorModularidade);

                graphNodes[ligacoes[index].EntidadeVisualA].Add(ligacoes[index]);
                graphNodes[ligacoes[index].EntidadeVisualB].Add(ligacoes[index]);

                usados.Add(index);

                modularities.Add(maiorModularidade);
            }

            // Reached only if no trial matched the target; the caller then reports that no
            // communities were found.
            return new List<List<EntidadeVisual>>();
        }

        private void ExecutarLouvain()
        {

        }

        /// <summary>
        /// Turns each detected group into a Comunidade row with a 1-based localized name and a
        /// palette colour, then rebinds the grid.
        /// </summary>
        private void MostrarComunidadesEncontradas(List<List<EntidadeVisual>> comunidades)
        {
            // An empty result shows a message and returns before Comunidades is replaced, so any
            // earlier rows stay visible.
            if (!comunidades.Any())
            {
                CbMessageBox.Show(Lang.Message(GM.MsgPainelDeteccaoDeComunidadesSemComunidadesDetectadas), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);

                return;
            }

            Comunidades = new ObservableCollection<Comunidade>();

            int index = 1;
            foreach (var com in comunidades)
            {
                Comunidade novaComunidade = new Comunidade();
                novaComunidade.Valor = Lang.Label("Comunidade_p0", index);
                // Colours repeat around the palette: with 20 brushes, community 21 gets (21 - 1) %
                // 20 = 0, the first brush.
                novaComunidade.Cor = PaletaDeCores[(index - 1) % PaletaDeCores.Count];

                com.ForEach(ent => novaComunidade.EntidadesVisuais.Add(ent));

                Comunidades.Add(novaComunidade);

                index++;
            }

            // Setting ItemsSource to null first forces the grid to rebuild its rows from the new
            // collection.
            dgComunidades.ItemsSource = null;
            dgComunidades.ItemsSource = Comunidades;
        }

        #endregion

        #region "Eventos"

        /// <summary>
        /// Picks the algorithm by cbMetodo's position: 0 is Girvan–Newman and 1 is fast greedy. Any
        /// exception from a run is shown to the user instead of propagating.
        /// </summary>
        private void btnDetectar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The wait cursor is disposed when the block exits, including when an exception is
                // thrown.
                using (var wait = new WaitCursor(TipoCursor.AnaliseDeVinculos))
                {
                    if (cbMetodo.SelectedIndex == 0)
                    {
                        ExecutarGirvanNewman();
                    }

                    else if (cbMetodo.SelectedIndex == 1)
                    {
                        ExecutarFastGreedy();
                    }

                    else if (cbMetodo.SelectedIndex == 2)
                    {
                        ExecutarLouvain();
                    }
                }

            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Loads the palette named by the selected item's Tag resource key and recolours any
        /// existing communities with it. The palette is replaced before the grid checks, so later
        /// detections use it even when no rows exist yet.
        /// </summary>
        private void cbPaletaDeCores_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cbPaletaDeCores.SelectedIndex < 0) { return; }

                PaletaDeCores = (System.Windows.Application.Current.Resources[((ComboBoxItem)cbPaletaDeCores.SelectedItem).Tag.ToString()] as ChartColorModel).GetBrushes(ChartColorPalette.Custom);

                // The grid may not exist yet if the event fires while InitializeComponent is still
                // building the control.
                if (dgComunidades == null) { return; }
                if (dgComunidades.ItemsSource == null) { return; }
                if (!(dgComunidades.ItemsSource is ObservableCollection<Comunidade>)) { return; }

                int index = 0;

                var comunidades = (ObservableCollection<Comunidade>)dgComunidades.ItemsSource;

                // Unlike MostrarComunidadesEncontradas, which wraps at the palette's own Count,
                // this loop cycles through the first 20 brushes.
                foreach (Comunidade com in comunidades)
                {
                    if (index == 20)
                    {
                        index = 0;
                    }

                    com.Cor = PaletaDeCores[index];

                    index++;
                }

                // Rebinding is done through null so the rows show the new Cor values.
                dgComunidades.ItemsSource = null;
                dgComunidades.ItemsSource = comunidades;
            }
            catch (Exception erro)
            { 
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro); 
            }
        }

        /// <summary>
        /// The picker's DataContext is its row's Comunidade, so the chosen brush is stored directly
        /// on that community and is used by the next Destacar.
        /// </summary>
        private void cppCorItem_ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                Comunidade comunidade = (d as FrameworkElement).DataContext as Comunidade;
                comunidade.Cor = (d as ColorPickerPalette).SelectedBrush;

            }
            catch (Exception erro)
            { 
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro); 
            }
        }

        /// <summary>
        /// Shows the option controls that fit the chosen highlight mode. The mode is found by
        /// comparing the item's displayed text with localized labels, so a mode whose text matches
        /// neither label hides all three controls.
        /// </summary>
        private void cbDestacarPor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Named controls can still be null if this event fires during InitializeComponent.
                if (cbDestacarPor == null || cbFormasDestaques == null || cbFormasGeometricas == null) { return; }

                if (cbDestacarPor.SelectedItem == null) { return; }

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
            catch (Exception erro)
            { 
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro); 
            }
        }

        /// <summary>
        /// Restores the formatting captured when the panel opened, undoing every highlight applied
        /// since.
        /// </summary>
        private void btnRestaurar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (var wait = new WaitCursor(TipoCursor.AnaliseDeVinculos))
                {
                    SetFormatacoesOriginais();
                }

            }
            catch (Exception erro)
            { 
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro); 
            }
        }
        
        /// <summary>
        /// Applies each community's colour to its entities in the mode chosen in cbDestacarPor. It
        /// first restores the original formatting, so changes from an earlier highlight, such as a
        /// switched entity type, do not carry over.
        /// </summary>
        private void btnDestacar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // There is nothing to apply until a detection has filled the grid.
                if (dgComunidades == null) { return; }
                if (dgComunidades.ItemsSource == null) { return; }
                if (!(dgComunidades.ItemsSource is ObservableCollection<Comunidade>)) { return; }

                using (var wait = new WaitCursor(TipoCursor.AnaliseDeVinculos))
                {
                    SetFormatacoesOriginais();

                    var comunidades = dgComunidades.ItemsSource as ObservableCollection<Comunidade>;

                    foreach (Comunidade com in comunidades)
                    {
                        foreach (EntidadeVisual ent in com.EntidadesVisuais)
                        {
                            switch (cbDestacarPor.SelectedIndex)
                            {
                                case 0: // Forma Geometrica

                                    // Geometric shapes are drawn only for the FormaGeometrica entity type,
                                    // so the type is switched before the shape is set.
                                    ent.TipoDeEntidade = TipoEntidade.FormaGeometrica;

                                    // A shape index outside 0–2 leaves the entity's current shape
                                    // unchanged.
                                    switch (cbFormasGeometricas.SelectedIndex)
                                    {
                                        case 0:
                                            ent.FormaGeometrica = FormaSimplificada.Circulo;
                                            break;
                                        case 1:
                                            ent.FormaGeometrica = FormaSimplificada.Quadrado;
                                            break;
                                        case 2:
                                            ent.FormaGeometrica = FormaSimplificada.Triangulo;
                                            break;
                                    }

                                    // When checked, the shape is filled with the community colour;
                                    // otherwise only the outline is coloured and the centre is
                                    // white.
                                    if (cbColorirInteriorDaForma.IsChecked == true)
                                    {
                                        ent.CorContornoFormaGeometrica = com.Cor;
                                        ent.CorCentroFormaGeometrica = com.Cor;
                                    }
                                    else
                                    {
                                        ent.CorContornoFormaGeometrica = com.Cor;
                                        ent.CorCentroFormaGeometrica = System.Windows.Media.Brushes.White;
                                    }


                                    // Turns off any highlight so that only the shape marks the
                                    // community.
                                    ent.Destacado = false;
                                    break;

                                case 1: // Destaque

                                    ent.Destacado = true;
                                    // Builds the highlight name from the chosen DestaquesPadrao
                                    // value, for example "Destaque_Estrela".
                                    ent.NomeDestaque = "Destaque_" + ((DestaquesCBB)cbFormasDestaques.SelectedItem).destaque.ToString();
                                    ent.CorDestaque = com.Cor;

                                    break;

                                case 2: // Icone Simples

                                    // Only entities showing a geometric shape are switched back to
                                    // icons; other entity types keep their type.
                                    if (ent.TipoDeEntidade == TipoEntidade.FormaGeometrica)
                                    {
                                        ent.TipoDeEntidade = TipoEntidade.Icone;
                                    }

                                    ent.EstiloDeIcone = EstiloIcone.Monocromatico;
                                    // The icon is replaced by its variant in the new style, so the
                                    // monochrome tint in CorIcone is drawn on an icon that matches
                                    // that style.
                                    ent.Entidade.Icone = IconeHelper.GetIconeDeOutroEstilo(ent.Entidade.Icone, ent.EstiloDeIcone);
                                    ent.CorIcone = com.Cor;
                                    ent.Destacado = false;

                                    break;

                                case 3: // Icone Colorido

                                    if (ent.TipoDeEntidade == TipoEntidade.FormaGeometrica)
                                    {
                                        ent.TipoDeEntidade = TipoEntidade.Icone;
                                    }

                                    // The colored-icon mode uses the Outline style, tinted with
                                    // the community colour.
                                    ent.EstiloDeIcone = EstiloIcone.Outline;
                                    ent.Entidade.Icone = IconeHelper.GetIconeDeOutroEstilo(ent.Entidade.Icone, ent.EstiloDeIcone);
                                    ent.CorIcone = com.Cor;
                                    ent.Destacado = false;

                                    break;
                            }

                            // The visual is rebuilt and redrawn after the property changes; the
                            // entity's links are then redrawn so they follow its new appearance.
                            ent.IniciarVisual();
                            ent.Desenhar(-1, -1);

                            ent.LigacoesVisuais.ForEach(lig => lig.Desenhar(false));
                        }
                    }
                }
            }
            catch (Exception erro)
            { 
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro); 
            }
        }

        #endregion
    }
}
