/*
 * Shows predicted links between entity pairs of a link analysis and lets the user preview them on
 * the board or add them as real links. On construction, predictions whose summed metrics are zero
 * are dropped from the caller's list, metric columns that are zero for every row are hidden, and
 * rows are ordered by summed metrics. Previewing draws red dashed links and stores each one in its
 * prediction's LigacaoVisualPredita. Both preview and insert first delete those stored links, and
 * so does closing the window. Inserted predictions become black links tagged with an origin
 * attribute and are removed from the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.UI.Analise;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.Windows.Tools;
using Syncfusion.Windows.Tools.Controls;
using System.Windows.Input;
using _solrezo.Languages;
using System.ComponentModel;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for PredicaoDeLigacaoResultados.xaml
    /// </summary>
    public partial class PredicaoDeLigacaoResultados
    {
        #region Propriedades
        public string TituloJanela
        {
            get { return this.Title; }
            set { this.Title = value; }
        }

        public string IconeJanela { get; set; }

        public string Topo { get; set; }

        public Brush CorJanela { get; set; }

        /// <summary>
        /// Recomputed from CorJanela on every read, so it follows later changes to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura { get { return _solrezo.UTILS.ImagemHelper.EscurecerCor(CorJanela); } }

        private List<Predicao> Predicoes { get; set; }

        private AnaliseDeVinculos AnaliseDeVinculos { get; set; }
        #endregion ///Propriedades 

        /// <summary>
        ///Construtor da PredicaoDeLigacaoResultados
        /// </summary>
        public PredicaoDeLigacaoResultados(AnaliseDeVinculos analiseDeVinculos, List<Predicao> predicoes)
        {
            // InitializeComponent must run first because the status bar, the grid columns and
            // dgPredicoes are used below.
            InitializeComponent();
            this.CarregarEventosRoteados();

            #region Janela
            TituloJanela = Lang.Label("Predicao_de_Ligacoes");
            IconeJanela = "AnaliseDeVinculos";
            Topo = "Topo_Analise_de_Vinculos";

            // The brush comes from an application resource, so the cast yields null if the
            // resource is missing or is not a SolidColorBrush.
            CorJanela = Application.Current.Resources["CorAnaliseVinculos"] as System.Windows.Media.SolidColorBrush;

            this.Background = CorJanela;
            this.sbStatusBar.Background = CorJanela;
            #endregion Janela

            this.AnaliseDeVinculos = analiseDeVinculos;
            Predicoes = predicoes;

            // Runs last because it reads Predicoes and changes the grid columns built by
            // InitializeComponent.
            PrepararDados();
        }

        void CarregarEventosRoteados()
        {
            // The ribbon buttons made in PreencherAbasERibbons use these same static commands, so
            // this binding is what makes their clicks reach the handlers.
            this.CommandBindings.Add(new CommandBinding(btnVerNoDiagrama, this.btnVerNoDiagrama_Executed));
            this.CommandBindings.Add(new CommandBinding(btnInserirNoDiagrama, this.btnInserirNoDiagrama_Executed));
        }

        void PreencherAbasERibbons()
        {
            // Appends to abas on every call, so calling it twice would give duplicate tabs.
            Aba abaHome = new Aba(Lang.Label("Pagina_Inicial"), false, true, "");
            BotaoRibbonHelper.CriarBotao(abaHome, "Ligacao_Visualizar", Lang.Label("Visualizar"), Lang.Label("Ver_no_Diagrama_ML"), btnVerNoDiagrama);
            BotaoRibbonHelper.CriarSeparador(abaHome);
            BotaoRibbonHelper.CriarBotao(abaHome, "Ligacao_Adicionar", Lang.Label("Inserir"), Lang.Label("Inserir_no_Diagrama_ML"), btnInserirNoDiagrama);

            this.abas.Add(abaHome);
        }

        List<Aba> abas = new List<Aba>();

        private void PrepararDados()
        {
            // The list passed to the constructor is changed in place. After RemoveAt the next item
            // shifts down into index i, so i is decremented to check it again: for sums [0, 0, 5],
            // i=0 removes the first item, goes back to -1 and then to 0, and removes the second.
            for (int i = 0; i < Predicoes.Count; i++)
            {
                if (Predicoes[i].SomaDasMetricas == 0)
                {
                    Predicoes.RemoveAt(i);
                    i--;
                }
            }

            // A column is shown only when its normalized metric adds up to more than zero over the
            // remaining predictions; an empty list hides every column.
            col_CN.Visibility = (Predicoes.Sum(pre => pre.CN_Normalizado) > 0) ? Visibility.Visible : Visibility.Collapsed;
            col_JC.Visibility = (Predicoes.Sum(pre => pre.JC_Normalizado) > 0) ? Visibility.Visible : Visibility.Collapsed;
            col_SI.Visibility = (Predicoes.Sum(pre => pre.SI_Normalizado) > 0) ? Visibility.Visible : Visibility.Collapsed;
            col_SC.Visibility = (Predicoes.Sum(pre => pre.SC_Normalizado) > 0) ? Visibility.Visible : Visibility.Collapsed;
            col_HP.Visibility = (Predicoes.Sum(pre => pre.HP_Normalizado) > 0) ? Visibility.Visible : Visibility.Collapsed;
            col_HD.Visibility = (Predicoes.Sum(pre => pre.HD_Normalizado) > 0) ? Visibility.Visible : Visibility.Collapsed;
            col_LHN.Visibility = (Predicoes.Sum(pre => pre.LHN_Normalizado) > 0) ? Visibility.Visible : Visibility.Collapsed;
            col_PD.Visibility = (Predicoes.Sum(pre => pre.PD_Normalizado) > 0) ? Visibility.Visible : Visibility.Collapsed;
            col_AA.Visibility = (Predicoes.Sum(pre => pre.AA_Normalizado) > 0) ? Visibility.Visible : Visibility.Collapsed;
            col_PA.Visibility = (Predicoes.Sum(pre => pre.PA_Normalizado) > 0) ? Visibility.Visible : Visibility.Collapsed;
            col_RA.Visibility = (Predicoes.Sum(pre => pre.RA_Normalizado) > 0) ? Visibility.Visible : Visibility.Collapsed;

            // OrderByDescending is lazy, so the grid enumerates Predicoes as it stands when the
            // grid reads it.
            this.dgPredicoes.ItemsSource = Predicoes.OrderByDescending(pre => pre.SomaDasMetricas);
        }
        
        public void LimparPredicoesNoBoard()
        {
            // Only the link property of each prediction is changed, not the list, so the Where
            // enumeration stays valid while links are deleted.
            foreach (Predicao predicao in Predicoes.Where(pre => pre.LigacaoVisualPredita != null))
            {
                this.AnaliseDeVinculos.Board.ExcluirLigacaoVisual(predicao.LigacaoVisualPredita, true);
                predicao.LigacaoVisualPredita = null;
            }
        }

        /// <summary>
        /// Replaces earlier previews with one red dashed link for each selected row, then selects
        /// the links and their endpoint entities and zooms to them.
        /// </summary>
        public void MostrarNoDiagrama()
        {
            if (this.dgPredicoes.SelectedItems == null)
                return;

            List<EntidadeVisual> entidadesVisuaisPredicao = new List<EntidadeVisual>();
            List<LigacaoVisual> ligacoesVisuaisPredicao = new List<LigacaoVisual>();

            // Earlier previews are deleted first, so the board shows only the rows selected now;
            // this happens even if the generic link model is missing and the method returns below.
            LimparPredicoesNoBoard();

            foreach (Predicao predicao in this.dgPredicoes.SelectedItems.OfType<Predicao>())
            {
                LigacaoModelo ligacaoModelo = App.Modelo.LigacaoGenerica;
                if (ligacaoModelo == null)
                    return;


                // Each link joins the entities of the prediction's two neighbourhoods; the user id
                // is null when no user is logged in.
                Ligacao ligacao = new Ligacao(ligacaoModelo, predicao.VizinhancaEntidadeA.EntidadeVisual.Entidade, predicao.VizinhancaEntidadeB.EntidadeVisual.Entidade, App.UsuarioLogado?.UsuarioID);
                ligacao.Cor = Brushes.Red;
                ligacao.CorContornoSetas = Brushes.Red;
                ligacao.CorPreenchimentoSetas = Brushes.Red;
                ligacao.Espessura = 2;
                ligacao.EstiloDaLinha = EstiloLinha.Tracejado;

                predicao.LigacaoVisualPredita = AnaliseDeVinculos.Board.InserirLigacaoVisual(ligacao, false, true);

                ligacoesVisuaisPredicao.Add(predicao.LigacaoVisualPredita);

                entidadesVisuaisPredicao.Add(predicao.LigacaoVisualPredita.EntidadeVisualA);
                entidadesVisuaisPredicao.Add(predicao.LigacaoVisualPredita.EntidadeVisualB);
            }


            // The board selection and zoom are changed only when at least one preview link was
            // drawn.
            if (ligacoesVisuaisPredicao.Any())
            {

                AnaliseDeVinculos.Board.RetirarSelecaoTodos(true, true);
                AnaliseDeVinculos.Board.AdicionarASelecao(entidadesVisuaisPredicao);
                AnaliseDeVinculos.Board.AdicionarASelecao(ligacoesVisuaisPredicao);
                this.AnaliseDeVinculos.Board.ZoomNosSelecionados();
            }
        }

        /// <summary>
        /// Turns the selected predictions into black links on the board and drops them from the
        /// grid.
        /// </summary>
        public void InserirSelecionados()
        {
            if (this.dgPredicoes.SelectedItems == null)
                return;

            List<Ligacao> ligacoesSelecionadasPredicao = new List<Ligacao>();

            // Deletes preview links so that a dashed preview and the inserted link of the same
            // pair are not both on the board.
            LimparPredicoesNoBoard();
            List<Predicao> predicoesParaRemover = new List<Predicao>();
            foreach (Predicao predicao in this.dgPredicoes.SelectedItems.OfType<Predicao>())
            {                          
                LigacaoModelo ligacaoModelo = App.Modelo.LigacaoGenerica;
                
                if (ligacaoModelo == null)
                    return;

                Ligacao ligacao = new Ligacao(ligacaoModelo, predicao.VizinhancaEntidadeA.EntidadeVisual.Entidade, predicao.VizinhancaEntidadeB.EntidadeVisual.Entidade, App.UsuarioLogado?.UsuarioID);
                ligacao.Cor = Brushes.Black;
                ligacao.CorContornoSetas = Brushes.Black;
                ligacao.CorPreenchimentoSetas = Brushes.Black;

                AtributoHelperSetParametros setParams = new AtributoHelperSetParametros()
                {
                    NomeObjeto = ligacao.LigacaoModelo.Nome,
                    GerarHash = false,
                    AtributoModelo = AtributoHelper.GetAtributosPadraoLigacao(false , false).FirstOrDefault(atr => atr.Nome == "Origem"),
                    ValorAtributo = Lang.Label("Predicao_de_ligacoes_MIN")
                };

                // A prediction is inserted and removed from the grid only when the default link
                // attributes include one named "Origem"; otherwise it is skipped and stays in the
                // grid.
                if (setParams.AtributoModelo != null)
                {
                    AtributoHelper.SetValorAtributo(ligacao, setParams);
                    ligacoesSelecionadasPredicao.Add(ligacao);
                    predicoesParaRemover.Add(predicao);
                }

            }

            // Called even when no link qualified, in which case it gets two empty lists.
            this.AnaliseDeVinculos.Board.InserirDados(new List<Entidade>(), ligacoesSelecionadasPredicao, false);

            for (int i = 0; i < predicoesParaRemover.Count; i++)
            {
                Predicoes.Remove(predicoesParaRemover[i]);
            }

            // The grid is reset to null before the new query is set, so it is refreshed, since
            // Predicoes is a plain List that raises no change events.
            this.dgPredicoes.ItemsSource = null;
            this.dgPredicoes.ItemsSource = Predicoes.OrderByDescending(pre => pre.SomaDasMetricas);
        }

        /// <summary>
        /// These static commands are shared by every window of this type; each instance binds its
        /// own handlers in CarregarEventosRoteados.
        /// </summary>
        public static RoutedCommand btnVerNoDiagrama = new RoutedCommand();
        public static RoutedCommand btnInserirNoDiagrama = new RoutedCommand();
        private void dgPredicoes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MostrarNoDiagrama();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnVerNoDiagrama_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            try
            {
                MostrarNoDiagrama();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnInserirNoDiagrama_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                InserirSelecionados();
                // Marks the board as edited whenever InserirSelecionados returns without throwing,
                // including when it returned early or inserted nothing.
                this.AnaliseDeVinculos.Board.Editado = true;
            }
            catch (Exception ex)
            {

                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            PreencherAbasERibbons();

            #region Ribbon
            // Depends on abas having been filled by PreencherAbasERibbons just above; the icon and
            // header images are looked up by the resource keys set in the constructor.
            UCRibbonAreaAbas ucRibbon = new UCRibbonAreaAbas(this.abas)
            {
                CorJanela = CorJanela,
                ImagemIcone = Application.Current.Resources[this.IconeJanela] as ImageSource,
                ImagemBackground = Application.Current.Resources[this.Topo] as ImageSource
            };

            this.borderTopo.Child = ucRibbon;
            #endregion Ribbon
        }

        private void ChromelessWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Preview links exist only while this window is open, so they are deleted from the
                // board before the window closes.
                this.LimparPredicoesNoBoard();
                this.Owner = null;
            }
            catch (Exception ex)
            {                
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
