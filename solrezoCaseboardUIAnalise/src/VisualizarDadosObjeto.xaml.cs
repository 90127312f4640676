/*
 * Shows one entity's data in a window. The constructor stores the entity and a window color. The
 * Loaded handler has AtributoUIHelper fill the stkEspecificos and stkPadrao panels, then sets the
 * icon and display name. CorJanela, NomeExibicao and Icone are dependency properties, which WPF
 * bindings follow for changes.
 */
using _solrezo.Caseboard.Entities;
using Syncfusion.Windows.Shared;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for VisualizarDadosObjeto.xaml
    /// </summary>
    public partial class VisualizarDadosObjeto : ChromelessWindow
    {
        #region Propriedades
        public SolidColorBrush CorJanela
        {
            get { return (SolidColorBrush)GetValue(CorJanelaProperty); }
            set { SetValue(CorJanelaProperty, value); }
        }
        private static readonly DependencyProperty CorJanelaProperty =
            DependencyProperty.Register("CorJanela", typeof(SolidColorBrush), typeof(VisualizarDadosObjeto));

        /// <summary>
        /// Nome do entidade
        /// </summary>
        public string NomeExibicao
        {
            get { return (string)GetValue(NomeExibicaoProperty); }
            set { SetValue(NomeExibicaoProperty, value); }
        }
        private static readonly DependencyProperty NomeExibicaoProperty =
            DependencyProperty.Register("NomeExibicao", typeof(string), typeof(VisualizarDadosObjeto));

        /// <summary>
        /// Ícone da entidade
        /// </summary>
        public ImageSource Icone
        {
            get { return (ImageSource)GetValue(IconeProperty); }
            set { SetValue(IconeProperty, value); }
        }
        private static readonly DependencyProperty IconeProperty =
            DependencyProperty.Register("Icone", typeof(ImageSource), typeof(VisualizarDadosObjeto));

        /// <summary>
        /// Held from the constructor and read only in the Loaded handler, so the fields fill only
        /// when the window is shown.
        /// </summary>
        private Entidade Entidade { get; set; }

        #endregion

        #region Construtor
        public VisualizarDadosObjeto(Entidade entidade, SolidColorBrush corJanela = null)
        {
            InitializeComponent();
            Entidade = entidade;
            // Without a brush argument, the window falls back to a fixed color that BrushConverter
            // parses from a hex string.
            if (corJanela != null)
            {
                CorJanela = corJanela;
            }
            else
            {
                CorJanela = (SolidColorBrush)new BrushConverter().ConvertFrom("#306684");
            }
        }

        #endregion

        #region Métodos privados

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both helper calls receive the same entity and panels, first
                // PreencherTelaComCamposDaEntidadeLigacao and then
                // PreencherCamposDeEntidadeLigacaoNaUI. An exception in either, or in reading the
                // entity's icon or model name, skips the remaining steps and is shown in a message
                // box.
                AtributoUIHelper.PreencherTelaComCamposDaEntidadeLigacao(Entidade, stkEspecificos, stkPadrao);
                AtributoUIHelper.PreencherCamposDeEntidadeLigacaoNaUI(Entidade, stkEspecificos, stkPadrao);
                Icone = IconeHelper.GetIcone(Entidade.Icone);
                NomeExibicao = Entidade.EntidadeModelo.NomeExibicao;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion
    }
}
