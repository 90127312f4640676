/*
 * Wires formatting controls for a link to handlers and commands the caller supplies, so the
 * control itself holds no formatting logic. The constructor attaches the caller's code to three
 * colour pickers, a thickness slider and three checkboxes. Each checkbox passes one handler to
 * both Checked and Unchecked, so that handler runs on every toggle and must read the box's current
 * state itself. When the control loads, the three colour pickers get a theme.
 */
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{

    public partial class UCFormatarLigacao : UserControl
    {
        /// <summary>
        /// Handlers are attached after InitializeComponent because the named pickers, slider and
        /// checkboxes do not exist before it runs.
        /// </summary>
        public UCFormatarLigacao(EventHandler<SelectedBrushChangedEventArgs> iSelectCorDaLinha, ICommand ibtnCorLinha, EventHandler<SelectedBrushChangedEventArgs> iSelectCorLinhaSeta, ICommand ibtnCorLinhaSeta,
                                 EventHandler<SelectedBrushChangedEventArgs> iSelectCorPreenchimentoSeta, ICommand ibtnCorPreenchimentoSeta, RoutedPropertyChangedEventHandler<double> iSelectEspesuraLinha,
                                                     RoutedEventHandler iCheckedCorUnica, RoutedEventHandler iCheckedSetaSolida, RoutedEventHandler iCheckedMostrarEtiqueta)
        {
            InitializeComponent();
            cppCorLinha.SelectedBrushChanged += iSelectCorDaLinha;
            cppCorLinha.SelectedCommand = ibtnCorLinha;
            cppCorLinhaSeta.SelectedBrushChanged += iSelectCorLinhaSeta;
            cppCorLinhaSeta.SelectedCommand = ibtnCorLinhaSeta;
            cppCorPreenchimentoSeta.SelectedBrushChanged += iSelectCorPreenchimentoSeta;
            cppCorPreenchimentoSeta.SelectedCommand = ibtnCorPreenchimentoSeta;
            sldEspessuraLigacao.ValueChanged += iSelectEspesuraLinha;
            // One handler serves both events, so it cannot tell from which event it was called
            // whether the box was checked or cleared.
            cbCorUnica.Checked += iCheckedCorUnica; cbCorUnica.Unchecked += iCheckedCorUnica;
            cbSetaSolida.Checked += iCheckedSetaSolida; cbSetaSolida.Unchecked += iCheckedSetaSolida;
            cbMostrarEtiqueta.Checked += iCheckedMostrarEtiqueta; cbMostrarEtiqueta.Unchecked += iCheckedMostrarEtiqueta;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Each picker is themed separately, and each call passes a new Theme object with the
            // same name.
            Syncfusion.SfSkinManager.SfSkinManager.SetTheme(cppCorLinha, new Syncfusion.SfSkinManager.Theme("MaterialLight"));
            Syncfusion.SfSkinManager.SfSkinManager.SetTheme(cppCorLinhaSeta, new Syncfusion.SfSkinManager.Theme("MaterialLight"));
            Syncfusion.SfSkinManager.SfSkinManager.SetTheme(cppCorPreenchimentoSeta, new Syncfusion.SfSkinManager.Theme("MaterialLight"));
        }
    }
}
