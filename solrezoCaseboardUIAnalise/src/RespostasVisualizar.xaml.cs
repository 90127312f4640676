/*
 * Shows a Colab answers window whose top area is a ribbon tab built in code. The constructor
 * registers window-level bindings for three private routed commands, then sets the title, icon
 * key, top-image key and colour. When the window loads, one tab is filled with buttons tied to
 * those commands and handed to a UCRibbonAreaAbas hosted in borderTopo. The icon and top-image
 * keys set in the constructor are looked up as resources only at that point, so changing them
 * after Loaded has no visible effect.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para RespostasVisualizar.xaml
    /// </summary>
    public partial class RespostasVisualizar
    {

        /// <summary>
        /// Each window owns its own command instances, so only the bindings registered in
        /// CarregarEventosRoteados on this window can serve the ribbon buttons created from them.
        /// </summary>
        private RoutedCommand _btnAbrirRequisicao = new RoutedCommand();
        private RoutedCommand _btnSalvarArquivos = new RoutedCommand();
        private RoutedCommand _btnExcluirResposta = new RoutedCommand();
        #region Propriedades 
        public string TituloJanela
        {
            set
            {
                Title = value;
            }
            get
            {
                return Title;
            }
        }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public System.Windows.Media.Brush CorJanela { get; set; }
        /// <summary>
        /// Computed on every read from the current CorJanela, so it follows any later change to
        /// CorJanela.
        /// </summary>
        public System.Windows.Media.Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }

        /// <summary>
        /// Filled by PreencherAbasERibbons during Loaded and passed to UCRibbonAreaAbas.
        /// </summary>
        private List<Aba> abas = new List<Aba>();
        #endregion
        #region Construtores
        public RespostasVisualizar()
        {
            InitializeComponent();
            // Bindings are registered before the ribbon exists. A RoutedCommand with no binding on
            // its route reports that it cannot execute, which would leave its buttons disabled.
            CarregarEventosRoteados();
            TituloJanela = Languages.Lang.Label("Colab");
            IconeJanela = "BaseDeInteligenciaCompartilhada";
            Topo = "Topo_Base_Inteligencia_Compartilhada";
            // The as cast yields null when the resource is not a SolidColorBrush. That null then
            // reaches Background, the status bar and the ribbon.
            CorJanela = Application.Current.Resources["CorInteligenciaCompartilhada"] as System.Windows.Media.SolidColorBrush;

            Background = CorJanela;
            sbStatusBar.Background = CorJanela;

        }
        #endregion
        #region Eventos, Comandos e Aferições

        private void CarregarEventosRoteados()
        {
            CommandBindings.Add(new CommandBinding(_btnAbrirRequisicao, new ExecutedRoutedEventHandler(btnAbrirRequisicao_Executed)));
            CommandBindings.Add(new CommandBinding(_btnSalvarArquivos, new ExecutedRoutedEventHandler(btnSalvarArquivos_Executed)));
            CommandBindings.Add(new CommandBinding(_btnExcluirResposta, new ExecutedRoutedEventHandler(btnExcluirResposta_Executed)));

        }

        private void PreencherAbasERibbons()
        {
            // Holds, in order, the requests button, a separator and the two answer buttons. Each
            // button carries one of the window's commands.
            var abaColab = new Aba("", false, true);

            //ABA COLAB RIBBON REQUISIÇÕES
            BotaoRibbonHelper.CriarBotao(abaColab, "Abrir", Languages.Lang.Label("Requisicoes"), Languages.Lang.Label("Abrir"), _btnAbrirRequisicao);

            // SEPARADOR RIBBON COLAB
            BotaoRibbonHelper.CriarSeparador(abaColab);

            // RIBBON RESPOSTAS
            BotaoRibbonHelper.CriarBotao(abaColab, "Salvar", Languages.Lang.Label("Respostas"), Languages.Lang.Label("Salvar_Arquivos_ML"), _btnSalvarArquivos);
            BotaoRibbonHelper.CriarBotao(abaColab, "Excluir", Languages.Lang.Label("Respostas"), Languages.Lang.Label("Excluir"), _btnExcluirResposta);
            abas.Add(abaColab);

        }
        /// <summary>
        /// Errors while building the ribbon are shown in a message box titled with the Colab label
        /// instead of propagating. borderTopo then keeps whatever child it had.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PreencherAbasERibbons();
                var areaRibbonAbas = new UCRibbonAreaAbas(abas)
                {
                    CorJanela = CorJanela,
                    ImagemIcone = Application.Current.Resources[IconeJanela] as System.Windows.Media.ImageSource,
                    ImagemBackground = Application.Current.Resources[Topo] as System.Windows.Media.ImageSource,
                };
                borderTopo.Child = areaRibbonAbas;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        
        #endregion 
        internal void MenuItemExcluir_Click(object arg1, RoutedEventArgs arg2)
        {
        }

        internal void MenuItemSalvarArquivosResposta_Click(object s, RoutedEventArgs e, List<Arquivo> arquivosAnexos)
        {

        }

        private void btnAbrirRequisicao_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }

        private void btnSalvarArquivos_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }

        private void btnExcluirResposta_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }

    }
}
