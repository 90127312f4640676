/*
 * Hosts the event box formatting controls for line style, line thickness, line colour and fill
 * colour. It forwards their events and commands to handlers the caller passes in and holds no
 * formatting state of its own.
 */
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.SfSkinManager;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCFormatarCaixaDeEvento : UserControl
    {
        public UCFormatarCaixaDeEvento(SelectionChangedEventHandler iSelectEstiloLinha
                                          , EventHandler<SelectedBrushChangedEventArgs> iSelectCorLinha
                                          , ICommand ibtnCorLinha
                                          , EventHandler<SelectedBrushChangedEventArgs> iSelectCorFundo
                                          , ICommand ibtnCorFundo
                                          , SelectionChangedEventHandler iSelectEspessuraLinha)
        {
            InitializeComponent();
            // The line style combo lives inside the nested cbEstiloDaLinha control, so the handler
            // is attached to that inner combo.
            this.cbEstiloDaLinha.cbEstilosLinha.SelectionChanged += iSelectEstiloLinha;
            cppCorLinha.SelectedBrushChanged += iSelectCorLinha;
            cppCorLinha.SelectedCommand = ibtnCorLinha;
            cppCorFundo.SelectedBrushChanged += iSelectCorFundo;
            cppCorFundo.SelectedCommand = ibtnCorFundo;
            cbEspessuraLinha.SelectionChanged += iSelectEspessuraLinha;
        }

        #region Eventos

        /// <summary>
        /// Applies the MaterialLight skin to both colour pickers on each Loaded event, which WPF
        /// can raise again when the control re-enters the visual tree.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SfSkinManager.SetTheme(cppCorLinha, new Theme("MaterialLight"));
            SfSkinManager.SetTheme(cppCorFundo, new Theme("MaterialLight"));
        }

        #endregion
    }
}
