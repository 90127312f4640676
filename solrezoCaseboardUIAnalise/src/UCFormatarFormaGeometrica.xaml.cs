/*
 * Provides the geometric shape formatting panel: a combo of circle, square and triangle icons,
 * outline and fill colour pickers, and a line thickness combo. The constructor fills the shape
 * combo, then attaches the caller's handlers and commands. All of this runs inside one try block
 * that reports errors in a message box.
 */
using _solrezo.Caseboard.Entities;
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.SfSkinManager;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MessageBox = _solrezo.Caseboard.UI.CbMessageBox;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCFormatarFormaGeometrica : UserControl
    {
        public UCFormatarFormaGeometrica(SelectionChangedEventHandler iSelectFormaGeometrica
                                          , EventHandler<SelectedBrushChangedEventArgs> iSelectCorContorno
                                          , ICommand ibtnCorContorno
                                          , EventHandler<SelectedBrushChangedEventArgs> iSelectCorCentro
                                          , ICommand ibtnCorCentro
                                          , SelectionChangedEventHandler iSelectEspessuraLinha)
        {
            InitializeComponent();
            try
            {
                // CarregarFormas runs first, so its default selection happens before
                // iSelectFormaGeometrica is attached. If it throws, the catch skips every later
                // line, and none of the handlers or commands get attached.
                CarregarFormas();
                cbFormasGeometricas.SelectionChanged += iSelectFormaGeometrica;
                cppCorContorno.SelectedBrushChanged += iSelectCorContorno;
                cppCorContorno.SelectedCommand = ibtnCorContorno;
                cppCorCentro.SelectedBrushChanged += iSelectCorCentro;
                cppCorCentro.SelectedCommand = ibtnCorCentro;
                cbEspessuraLinha.SelectionChanged += iSelectEspessuraLinha;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #region Métodos

        /// <summary>
        /// Builds three entries with Nome left empty. Each holds a DestaquesPadrao shape and an
        /// icon taken from application resources by key. The as cast leaves the icon null for a
        /// resource that is not an ImageSource.
        /// </summary>
        private void CarregarFormas()
        {
            ObservableCollection<DestaquesCBB> lstFormas = new ObservableCollection<DestaquesCBB>
            {
                new DestaquesCBB()
                {
                    Nome = "",
                    destaque = DestaquesPadrao.Circulo,
                    Icone = Application.Current.Resources["Circulo"] as ImageSource
                },
                new DestaquesCBB()
                {
                    Nome = "",
                    destaque = DestaquesPadrao.Quadrado,
                    Icone = Application.Current.Resources["Quadrado"] as ImageSource
                },
                new DestaquesCBB()
                {
                    Nome = "",
                    destaque = DestaquesPadrao.Triangulo,
                    Icone = Application.Current.Resources["Triangulo"] as ImageSource
                }
            };

            this.cbFormasGeometricas.ItemsSource = null;
            this.cbFormasGeometricas.ItemsSource = lstFormas;
            // Index 0 makes the circle the starting shape.
            this.cbFormasGeometricas.SelectedIndex = 0;
        }
        #endregion

        #region Eventos

        /// <summary>
        /// Skins both colour pickers with MaterialLight each time the control raises Loaded.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SfSkinManager.SetTheme(cppCorContorno, new Theme("MaterialLight"));
            SfSkinManager.SetTheme(cppCorCentro, new Theme("MaterialLight"));
        }

        #endregion
    }
}
