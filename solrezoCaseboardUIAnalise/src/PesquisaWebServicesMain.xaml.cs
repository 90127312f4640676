/*
 * Hosts the web-service search window. Its state lives in the AmbientePesquisaWebService that the
 * XAML sets as DataContext: the constructor loads the services into it, and choosing a tree node
 * loads that node's request fields. The search button then prepares parameters, runs the query and
 * turns the result into entity and link lists. Those lists open in SaidaDeDados, or an information
 * message appears when both are empty. On load, a header without ribbon or tabs is built from the
 * window's colour, icon and top image resource keys.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class PesquisaWebServicesMain : ChromelessWindow
    {
        #region Propriedades

        public string TituloJanela { set => Title = value; get => Title; }
        public string IconeJanela { set; get; }
        public string Topo { set; get; }
        public Brush CorJanela { set; get; }
        /// <summary>
        /// Recomputed from CorJanela on every read, so it follows later changes to the window
        /// colour.
        /// </summary>
        public Brush _corJanelaEscura => ImagemHelper.EscurecerCor(CorJanela);

        public static RoutedCommand btnAdicionar = new RoutedCommand();
        public static RoutedCommand btnImportar = new RoutedCommand();
        public static RoutedCommand btnSalvar = new RoutedCommand();
        public static RoutedCommand btnExportar = new RoutedCommand();
        //Comandos banco
        public static RoutedCommand btnAbrirDoBanco = new RoutedCommand();
        public static RoutedCommand btnSalvarNoBanco = new RoutedCommand();
        public static RoutedCommand btnSalvarComoBanco = new RoutedCommand();
        /// <summary>
        /// Null whenever DataContext is not an AmbientePesquisaWebService, so every handler below
        /// depends on the XAML having set that type.
        /// </summary>
        private AmbientePesquisaWebService ambiente => DataContext as AmbientePesquisaWebService;
        private string valorTagSelecionada;

        #endregion Propriedades
        /// <summary>
        /// Stays empty here; it is only handed to the header control, whose ribbon and tab grids
        /// are collapsed anyway.
        /// </summary>
        private List<Aba> abas = new List<Aba>();

        public PesquisaWebServicesMain()
        {
            InitializeComponent();
            // Must come after InitializeComponent, because the DataContext behind ambiente is only
            // assigned while the XAML loads.
            ambiente.CarregarServicos();
            TituloJanela = Lang.Label("Pesquisa_Web_Services");
            IconeJanela = "PesquisaIntegrada_WebServices";
            Topo = "Topo_Configuracao_Web_Services";
            // The same brush colours the window background and the status bar so that they match.
            CorJanela = Application.Current.Resources["CorConfigurarWebServices"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // IconeJanela and Topo hold resource keys set in the constructor; a missing key
                // leaves the image null rather than throwing.
                var ribbonArea = new UCRibbonAreaAbas(abas)
                {
                    CorJanela = CorJanela,
                    ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                    ImagemBackground = Application.Current.Resources[Topo] as ImageSource,
                };
                borderTopo.Child = ribbonArea;
                ribbonArea.gridRibbon.Visibility = Visibility.Collapsed;
                ribbonArea.gridAbas.Visibility = Visibility.Collapsed;
                ribbonArea.gridIcone.Height = 40;
                ribbonArea.ImgBackground.Width = 400;
                ribbonArea.gridRibbon.Visibility = Visibility.Collapsed;
                ribbonArea.gridAbas.Visibility = Visibility.Collapsed;
                ribbonArea.gridIcone.Height = 40;
                ribbonArea.ImgBackground.Width = 400;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Web_Services"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void tvFonteDeDados_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                var selectedItem = (sender as TreeView).SelectedItem;
                // The raw selected node is passed as is; the environment decides which request
                // fields belong to it.
                ambiente.CarregarCamposDaRequisicao(selectedItem);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private async void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // These empty lists are replaced by the tuple below, so the count checks work even
                // though they are set inside the using block.
                var ents = new List<Entidade>();
                var liga = new List<Ligacao>();
                // The wait cursor covers only the preparation, the query and the conversion; it is
                // disposed before any dialog opens.
                using (new WaitCursor())
                {
                    // Parameters are prepared before ExecutarPesquisa runs, since the query
                    // depends on them.
                    ambiente.PrepararParametros();
                    await ambiente.ExecutarPesquisa();
                    (ents, liga) = ambiente.GetListaDeObjetosCaseboard();
                }

                // The output window opens when either list has items, so a result with only links
                // still counts.
                if (ents.Count > 0 || liga.Count > 0)
                {
                    new SaidaDeDados(ents, liga, Ferramenta.PesquisaWebServices).ShowDialog();
                }
                else
                {
                    CbMessageBox.Show(
                        Lang.Message("A_pesquisa_nao_retornou_dados"),
                        Lang.Label("Pesquisa_Web_Services"),
                        MessageBoxBotao.OK,
                        MessageBoxImagem.Informacao);
                }
            }
            catch (Exception ex)
            {
                // The stack trace is copied to the clipboard so it can be pasted elsewhere, while
                // the dialog shows only the message.
                Clipboard.SetText(ex.StackTrace);
                CbMessageBox.Show(
                        Lang.Message("Erro_ao_realizar_a_pesquisa") + "\n" + ex.Message,
                        Lang.Label("Pesquisa_Web_Services"),
                        MessageBoxBotao.OK,
                        MessageBoxImagem.Erro);
            }
        }
    }
}
