/*
 * Builds a window for analysing a phone operation: the constructor calls CarregarEventosRoteados,
 * sets up the map control and applies the window colors, and stores the selected operation in
 * OperacaoSelecionada. When the window loads, it builds the ribbon from the tabs that
 * PreencherAbasERibbons puts in abas. It then fills two tree views from that operation's Alvos and
 * Envolvidos, with each item's related entities as child nodes. Selecting a node whose Tag is an
 * ItemAlvoEnvolvido clears the fields and runs the display and filter steps one after another on
 * background tasks. Five command handlers each forward to FiltrarOperacaoTelefonica with a
 * different Ferramenta value.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AnaliseOperacoesTelefonicas : ChromelessWindow
    {
        /// <summary>
        /// Starts as an empty list, so readers get an empty collection rather than null unless a
        /// caller assigns null.
        /// </summary>
        public List<Entidade> ItemGraficos
        {
            get;
            set;
        } = new List<Entidade>();
        public ConfiguracaoImportador ConfiguracaoDaImportacao = new ConfiguracaoImportador();

        public string NomeDoArquivoImportadorSalvo = "";
        /// <summary>
        /// Passed to UCRibbonAreaAbas in ChromelessWindow_Loaded, after PreencherAbasERibbons has
        /// run.
        /// </summary>
        List<Aba> abas = new List<Aba>();

        #region ROTEAMENTOS EVENTOS
     
            /// <summary>
            /// Each of the five command handlers differs only in the Ferramenta value it passes,
            /// and shows any exception's message in a CbMessageBox so the error does not leave the
            /// command.
            /// </summary>
            private void btnEnviarParaAnalise_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
              
                FiltrarOperacaoTelefonica(Ferramenta.AnaliseDeVinculos);

            }
            catch (Exception ex)
            {                
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnEnviarParaGrafico_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
            FiltrarOperacaoTelefonica(Ferramenta.Grafico);
            }
            catch (Exception ex)
            {                
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnEnviarParaMapa_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                FiltrarOperacaoTelefonica(Ferramenta.Mapa);
            }
            catch (Exception ex)
            {                
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnEnviarParaPadroesTemporais_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                FiltrarOperacaoTelefonica(Ferramenta.PadroesTemporais);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnEnviarParaConjuntos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                FiltrarOperacaoTelefonica(Ferramenta.Conjuntos);
            }
            catch (Exception ex)
            {                
                CbMessageBox.Show(ex.Message);
            }
        }

        #endregion
        /// <summary>
        /// InitializeComponent must run first, because CarregarMapas and the color setup use
        /// mapView and sbStatusBar from the markup; OperacaoSelecionada is read later, when the
        /// window has loaded.
        /// </summary>
        public AnaliseOperacoesTelefonicas(OperacaoTelefonica operacaoSelecionada)
        {
            InitializeComponent();
            CarregarEventosRoteados();
            CarregarMapas();

            // IconeJanela and Topo are resource keys, looked up as ImageSource values when the
            // window loads to build the ribbon.
            TituloJanela = Lang.Label("Operacoes_Telefonicas");
            IconeJanela = "Operacoes_Telefonicas";
            Topo = "Operacoes_Telefonicas_FundoMenu";

            // The as cast gives null if the resource is missing or is not a SolidColorBrush, and
            // that null then becomes the window and status bar background.
            CorJanela = Application.Current.Resources["CorOperacoesTelefonicas"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            OperacaoSelecionada = operacaoSelecionada;
        }


        #region CARREGAR MAPAS

        /// <summary>
        /// Any exception during setup is shown as an error message box, so the window still opens
        /// with whatever settings were applied before the failure.
        /// </summary>
        private void CarregarMapas()
        {
            try
            {
                var cor = "#FF999999";

                // ServerAndCache lets tiles come from the server and also be kept in the local
                // cache, whose folder is set below to the application's startup path.
                GMap.NET.GMaps.Instance.Mode = AccessMode.ServerAndCache;
                GMapProvider.Language = LanguageType.PortugueseBrazil;

                mapView.MapProvider = GMapProviders.GoogleMap;
                mapView.MinZoom = 3;
                mapView.MaxZoom = 20;

                mapView.CacheLocation = System.Windows.Forms.Application.StartupPath;

                // Starting center is latitude -8.35, longitude -55.32 (negative values are south
                // and west).
                mapView.Position = new GMap.NET.PointLatLng(-8.352310049356104, -55.31686399773168);

                mapView.ShowTileGridLines = false;

                mapView.Zoom = 2;

                // The map zooms around the cursor position and does not move the view center to
                // it.
                mapView.MouseWheelZoomType = MouseWheelZoomType.MousePositionWithoutCenter;
                mapView.CanDragMap = true;
                mapView.ShowCenter = false;
                mapView.DragButton = System.Windows.Input.MouseButton.Left;
                mapView.IgnoreMarkerOnMouseWheel = true;

                mapView.OnMapDrag += MapView_OnMapDrag;

                // A zero-width selection outline leaves only the translucent fill visible.
                mapView.SelectionPen.Thickness = 0;
                mapView.SelectionPen.Brush = ImagemHelper.GetBrushFromHex(cor);
                // Replacing the alpha byte turns "#FF999999" into "#59999999"; 0x59 is 89 of 255,
                // about 35% opacity, for the same grey.
                mapView.SelectedAreaFill = ImagemHelper.GetBrushFromHex(cor.Replace("#FF", "#59"));
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
     

        /// <summary>
        /// Only sets the hand cursor while dragging; nothing in this code sets it back.
        /// </summary>
        private void MapView_OnMapDrag()
        {
            mapView.Cursor = System.Windows.Input.Cursors.Hand;
        }
        private void btnArrastarComMouse_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnClicarComMouse_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion


        #region EVENTOS TELA

        private void ChromelessWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }


        private void ChromelessWindow_ContentRendered(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Builds the ribbon first, then the two trees; exceptions are only written to the console,
        /// so a failure part way can leave a tree partly filled.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PreencherAbasERibbons();

                // The icon and background lookups use as, so a missing resource gives a null image
                // rather than an exception.
                UCRibbonAreaAbas ucRibbonAreaAbas = new UCRibbonAreaAbas(abas)
                {
                    CorJanela = CorJanela,
                    ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                    ImagemBackground = Application.Current.Resources[Topo] as ImageSource
                };

                borderTopo.Child = ucRibbonAreaAbas;


                //  ALVOS
                tviAlvos.Items.Clear();
                // Each target becomes a parent node tagged with its item, with one child node per
                // related entity tagged with that entity; the selection handler acts only on nodes
                // whose Tag is an ItemAlvoEnvolvido.
                foreach (var item in OperacaoSelecionada.Alvos)
                {
                    var entidade = new UCTreeViewItemEntidadeLigacao(item.Entidade, true);
                    // populando lista principal (dados brutos)
                    TreeViewItem parent = new TreeViewItem();
                    parent.Header = entidade;
                    parent.Tag = item;
                    tviAlvos.Items.Add(parent);

                    // poulando registros do (list interlocutores)
                    foreach (var interlocutor in item.EntidadesRelacionadas)
                    {
                        var entidadeInterlocutor = new UCTreeViewItemEntidadeLigacao(interlocutor, true);
                        TreeViewItem filho = new TreeViewItem();

                        filho.Header = entidadeInterlocutor;
                        filho.Tag = interlocutor;

                        parent.Items.Add(filho);
                    }
                }

                //  ALVOS ENVOLVIDOS
                tviEnvolvidos.Items.Clear();
                // Same two-level layout as the targets tree, built from the operation's involved
                // parties into tviEnvolvidos.
                foreach (var item in OperacaoSelecionada.Envolvidos)
                {
                    var entidade = new UCTreeViewItemEntidadeLigacao(item.Entidade, true);
                    // populando lista principal (dados brutos)
                    TreeViewItem parent = new TreeViewItem();
                    parent.Header = entidade;
                    parent.Tag = item;
                    tviEnvolvidos.Items.Add(parent);

                    // poulando registros do (list interlocutores)
                    foreach (var interlocutor in item.EntidadesRelacionadas)
                    {
                        var entidadeInterlocutor = new UCTreeViewItemEntidadeLigacao(interlocutor, true);
                        TreeViewItem filho = new TreeViewItem();

                        filho.Header = entidadeInterlocutor;
                        filho.Tag = interlocutor;

                        parent.Items.Add(filho);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }


        }

        #endregion

        /// <summary>
        /// The data panel is shown and the splash hidden before the Tag check, so selecting a node
        /// that is skipped still switches the view; if SelectedItem is not a TreeViewItem, the
        /// dereference throws and the catch writes the message to the console.
        /// </summary>
        private async void tvAlvos_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                gDadosAnalise.Visibility = Visibility.Visible;
                UCSplash.Visibility = Visibility.Collapsed;

                var treeViewItem = tvAlvos.SelectedItem as TreeViewItem;

                if (!(treeViewItem.Tag is ItemAlvoEnvolvido))
                {
                    return;
                }

                var itemSelecionado = treeViewItem.Tag as ItemAlvoEnvolvido;

                //Limpar campos
                LimparTodos();



                #region RESULTADOS

                //LISTAR RESULTADOS A DIREITA
                await Task.Run(() =>
                {
                    // The three tasks run one at a time, since each await finishes before the next
                    // Task.Run starts: item details, then the interlocutors grid, then filtering.
                    VisualizarDadosDoItem(itemSelecionado.Entidade, false);
                });

                await Task.Run(() =>
                {
                    VisualizarDadoSelecionado(itemSelecionado.Entidade, false, this.dtInterlocutoresAlvos);
                });

                #endregion

                await Task.Run(() =>
                {
                    // Filters using the selected item's related entities together with its
                    // imported calls.
                    FiltrarDadosImportados(itemSelecionado.EntidadesRelacionadas, itemSelecionado.LigacoesImportadas);
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }
    }
}
