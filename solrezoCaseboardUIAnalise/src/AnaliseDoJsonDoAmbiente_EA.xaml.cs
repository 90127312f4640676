/*
 * A window that shows, in the txtJson text box, the JSON string given to its constructor, on the
 * file explorer background color.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Syncfusion.Windows.Shared;

using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para AnaliseDoJsonDoAmbiente_EA.xaml
    /// </summary>
    public partial class AnaliseDoJsonDoAmbiente_EA : ChromelessWindow
    {
        public string TituloJanela { get { return Title; } set { Title = value; } }
        public string Topo { get; set; }
        public string IconeJanela { get; set; }

        public Brush CorJanela { get; set; } = null;
        /// <summary>
        /// Recomputed from CorJanela on every read, so it follows any later change to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }

        /// <summary>
        /// Get-only, so it can be assigned only in the constructor. The text box is filled from it
        /// once there.
        /// </summary>
        private string Json { get; } = null;

        #region Construtor
        public List<Aba> abas { get; set; } = new List<Aba>();

        public AnaliseDoJsonDoAmbiente_EA(String json)
        {
            InitializeComponent();

            CorJanela = Application.Current.Resources["CorExploradorArquivos"] as SolidColorBrush;

            IconeJanela = "ExploradorDeArquivos";
            Topo = "Topo_Cadastro_Rapido";

            Background = CorJanela;

            Json = json;
            txtJson.Text = Json;
        }

        #endregion Construtor

        #region Eventos

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        #endregion Eventos
    }
}
