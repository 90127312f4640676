/*
 * Builds a chromeless dialog whose top border hosts a ribbon with one tab of file and visibility
 * commands. The caller sets CorJanela, IconeJanela and Topo after construction and before the
 * window loads, because ChromelessWindow_Loaded reads the backing fields when it fills the tab
 * list and creates the UCRibbonAreaAbas. Ribbon buttons carry the static RoutedCommands, and the
 * CommandBindings added in the constructor connect those commands to a handler on this window.
 * Escape is caught before child controls see it and sets a negative dialog result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using Syncfusion.Windows.Shared;
using _solrezo.UTILS;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.Caseboard.UI.Analise.Controls;
using Syncfusion.Windows.Tools.Controls;
using System.Windows.Controls;
using Syncfusion.UI.Xaml.Grid;
using System.Data.Common;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AbrirConexoesBasesIntegradas : ChromelessWindow
    {
        public static RoutedCommand btnAbrir = new RoutedCommand();
        public static RoutedCommand btnExcluir = new RoutedCommand();

        public static RoutedCommand btnTornarPublico = new RoutedCommand();
        public static RoutedCommand btnTornarPrivado = new RoutedCommand();
        public static RoutedCommand btnTornarPesquisaVisualPublica = new RoutedCommand();
        public static RoutedCommand btnTornarPesquisaVisualPrivada = new RoutedCommand();

        public string TituloJanela { get { return this.Title; } set { this.Title = value; } }

        public string IconeJanela { get { return this._iconeJanela; } set { this._iconeJanela = value; } }

        public string ImagemBackground { get { return this._imagemBackground; } set { this._imagemBackground = value; } }

        public string Topo { get { return this._topo; } set { this._topo = value; } }

        /// <summary>
        /// Accepts any string BrushConverter understands, such as "#FF2B579A" or "Red"; the getter
        /// returns the brush's ToString, so a SolidColorBrush set from "Red" reads back as
        /// "#FFFF0000".
        /// </summary>
        public string CorJanela
        {
            get { return _corJanela.ToString(); }
            set
            {
                BrushConverter brushConverter = new BrushConverter();
                var convertFromString = brushConverter.ConvertFrom(value);
                // The as-cast yields null if the converted object is not a Brush, and that null
                // then flows into every background assigned below.
                var cor = convertFromString as Brush;

                this._corJanela = cor;
                // The darker shade is recomputed on every assignment and kept in the public
                // _corJanelaEscura for use outside this setter.
                this._corJanelaEscura = ImagemHelper.EscurecerCor(cor);
                this.Background = _corJanela;
                // borderTopo and sbStatusBar come from the XAML, so this setter only works after
                // InitializeComponent has run.
                borderTopo.Background = _corJanela;
                sbStatusBar.Background = _corJanela;
            }
        }

        private Brush _corJanela { get; set; }
        public Brush _corJanelaEscura { get; set; }

        private string _iconeJanela { get; set; }
        private string _imagemBackground { get; set; }
        private string _topo { get; set; }

        List<Aba> abas = new List<Aba>();

        public AbrirConexoesBasesIntegradas()
        {
            InitializeComponent();

            CarregarEventosRoteados();

            // PreviewKeyDown tunnels from the window down, so Escape reaches this handler even
            // when a focused child control would otherwise handle the key.
            PreviewKeyDown += HandleEsc;
        }

        /// <summary>
        /// Bindings on the window catch a routed command as it bubbles up from the ribbon button
        /// that raised it.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            this.CommandBindings.Add(new CommandBinding(btnAbrir, btnAbrir_Executed));
            this.CommandBindings.Add(new CommandBinding(btnExcluir, btnAbrir_Executed));
            this.CommandBindings.Add(new CommandBinding(btnAbrir, btnAbrir_Executed));

            this.CommandBindings.Add(new CommandBinding(btnTornarPublico, btnAbrir_Executed));
            this.CommandBindings.Add(new CommandBinding(btnTornarPrivado, btnAbrir_Executed));
            this.CommandBindings.Add(new CommandBinding(btnTornarPesquisaVisualPublica, btnAbrir_Executed));
            this.CommandBindings.Add(new CommandBinding(btnTornarPesquisaVisualPrivada, btnAbrir_Executed));
        }

        private void btnAbrir_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// Builds the single tab "Página Inicial": the Arquivo group holds Abrir and Excluir, then
        /// a separator, then four Visibilidade buttons that all use the Mapa icon.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            Aba ab = new Aba();

            ab.NomeAba = "Página Inicial";

            // The local variable shares the static field's name, so the command is qualified with
            // the class name to reach the static rather than the local.
            UCRibbonButton btnAbrir = CriaBotaoRibbon("Abrir", Lang.Label("Arquivo"), Lang.Label("Abrir"), AbrirConexoesBasesIntegradas.btnAbrir);
            ab.ItemMenu.Add(btnAbrir);

            UCRibbonButton btnExcluir = CriaBotaoRibbon("Excluir", Lang.Label("Arquivo"), Lang.Label("Excluir"), AbrirConexoesBasesIntegradas.btnExcluir);
            ab.ItemMenu.Add(btnExcluir);

            UCRibbonSeparador separador = new UCRibbonSeparador();
            ab.ItemMenu.Add(separador);

            UCRibbonButton btnTornarPublico = CriaBotaoRibbon("Mapa", Lang.Label("Visibilidade"), Lang.Label("Tornar_publico"), AbrirConexoesBasesIntegradas.btnTornarPublico);
            ab.ItemMenu.Add(btnTornarPublico);

            UCRibbonButton btnTornarPrivado = CriaBotaoRibbon("Mapa", Lang.Label("Visibilidade"), Lang.Label("Tornar_privado"), AbrirConexoesBasesIntegradas.btnTornarPrivado);
            ab.ItemMenu.Add(btnTornarPrivado);

            UCRibbonButton btnTornarPesquisaVisualPublica = CriaBotaoRibbon("Mapa", Lang.Label("Visibilidade"), Lang.Label("Tornar_Pesquisa_Visual_Publica"), AbrirConexoesBasesIntegradas.btnTornarPesquisaVisualPublica);
            ab.ItemMenu.Add(btnTornarPesquisaVisualPublica);

            UCRibbonButton btnTornarPesquisaVisualPrivada = CriaBotaoRibbon("Mapa", Lang.Label("Visibilidade"), Lang.Label("Tornar_Pesquisa_Visual_Privada"), AbrirConexoesBasesIntegradas.btnTornarPesquisaVisualPrivada);
            ab.ItemMenu.Add(btnTornarPesquisaVisualPrivada);

            abas.Add(ab);
        }

        /// <summary>
        /// Only copies its arguments onto a new button; the group and button names arrive already
        /// localized through Lang.Label by the caller.
        /// </summary>
        private UCRibbonButton CriaBotaoRibbon(string pathIcone, string codigoNomeGrupoBotao, string codigoNomeBotao, ICommand commandoBotao)
        {
            UCRibbonButton button = new UCRibbonButton
            {
                ImageResource = pathIcone,
                NomeButton = codigoNomeBotao,
                CommandButton = commandoBotao,
                NomeGrupoButton = codigoNomeGrupoBotao
            };

            return button;
        }

        private UCRibbonButtonMini CriaBotaoMiniRibbon(string pathIcone, string codigoNomeGrupoBotao, string codigoNomeBotao, ICommand commandoBotao, bool resolverChave = true)
        {
            UCRibbonButtonMini button = new UCRibbonButtonMini
            {
                ImageResource = pathIcone,
                NomeButton = codigoNomeBotao,
                CommandButton = commandoBotao,
                NomeGrupoButton = codigoNomeGrupoBotao
            };

            return button;
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            try
            {
                // Setting DialogResult closes a window shown with ShowDialog; on a window opened
                // with Show, WPF throws InvalidOperationException, which the catch reports through
                // CbMessageBox.
                if (Key.Escape == e.Key)
                    this.DialogResult = false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs only once the window is loaded, so the colour, icon and top image set by the
            // caller are already in place.
            PreencherAbasERibbons();

            // Both images are looked up as application resource keys, and a missing key or a
            // non-image resource gives null; the ribbon's background image comes from Topo, not
            // from ImagemBackground.
            var areaRibbon = new UCRibbonAreaAbas(abas)
            {
                CorJanela = _corJanela,
                ImagemIcone = Application.Current.Resources[_iconeJanela] as ImageSource,
                ImagemBackground = Application.Current.Resources[_topo] as ImageSource
            };

            borderTopo.Child = areaRibbon;
        }
    }
}
