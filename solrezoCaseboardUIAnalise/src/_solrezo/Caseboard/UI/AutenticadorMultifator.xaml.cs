/*
 * Hosts a multifactor login confirmation window. Its DataContext, an AmbienteAutenticador, is
 * loaded for the given login in the constructor and asked to validate the entered code on confirm.
 * The constructor also sets the title, the resource keys for the icon and top image, and the
 * window colour. On load these build a UCRibbonAreaAbas that is placed in borderTopo and then
 * collapsed. Exceptions from loading or validation are shown in a message box, and the window
 * stays open.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using _solrezo.Languages;
using MessageBox = System.Windows.MessageBox;
using Syncfusion.Windows.Shared;
using _solrezo.UTILS;
using _solrezo.Caseboard.UI.Analise;

namespace _solrezo.Caseboard.UI
{
    public partial class AutenticadorMultifator : ChromelessWindow
    {
        public string TituloJanela { get { return Title; } set { Title = value; } }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela by ImagemHelper.EscurecerCor on every read.
        /// </summary>
        public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(this.CorJanela); } }

        public List<Aba> abas { get; set; } = new List<Aba>();

        /// <summary>
        /// The DataContext set up by InitializeComponent must be an AmbienteAutenticador before the
        /// constructor calls Carregar; otherwise this is null.
        /// </summary>
        private AmbienteAutenticador _ambiente {
            get { return this.DataContext as AmbienteAutenticador; }
        }

        public AutenticadorMultifator(string login)
        {
            InitializeComponent();

            _ambiente.Carregar(login);

            TituloJanela = Lang.Label("Confirmar_Login");
            IconeJanela = "Google_Authenticator";
            Topo = "Topo_Administrador_Licencas";
            // If the resource is missing or isn't a SolidColorBrush, CorJanela is null and so are
            // both backgrounds set from it.
            CorJanela = System.Windows.Application.Current.Resources["CorGerenciaradorDeLicencas"] as SolidColorBrush;
            this.Background = CorJanela;
            this.sbStatusBar.Background = CorJanela;
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                UCRibbonAreaAbas uc = new UCRibbonAreaAbas(this.abas)
                {
                    CorJanela = this.CorJanela,
                    ImagemIcone = System.Windows.Application.Current.Resources[this.IconeJanela] as ImageSource,
                    ImagemBackground = System.Windows.Application.Current.Resources[this.Topo] as ImageSource
                };
                this.borderTopo.Child = uc;

                // The ribbon is built and attached but then collapsed, so the top area takes no
                // layout space.
                this.borderTopo.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Confirmar_Login"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // ValidarCodigo reports failure by throwing; the catch shows the message and
                // leaves the dialog open for another attempt.
                _ambiente.ValidarCodigo();

                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Confirmar_Login"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
