/*
 * Marker-formatting panel with no behaviour of its own: the caller passes in handlers and
 * commands, and the constructor attaches them to the size slider, the two colour pickers and the
 * label checkbox.
 */
using _solrezo.UTILS;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Syncfusion.Windows.Tools.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCFormatarMarcador : UserControl
    {
        public UCFormatarMarcador(RoutedPropertyChangedEventHandler<double> iSelecionarTamanhoMarcador, EventHandler<SelectedBrushChangedEventArgs> iSelectCorMarcador, ICommand ibtnCorMarcador, EventHandler<SelectedBrushChangedEventArgs> iSelectCorIcone, ICommand ibtnCorIcone, RoutedEventHandler iCheckedMostrarEtiqueta)
        {
            InitializeComponent();

            sldTamanhoPin.ValueChanged += iSelecionarTamanhoMarcador;
            cppCorMarcador.SelectedBrushChanged += iSelectCorMarcador;
            cppCorMarcador.SelectedCommand = ibtnCorMarcador;
            cppCorIcone.SelectedBrushChanged += iSelectCorIcone;
            cppCorIcone.SelectedCommand = ibtnCorIcone;
            cbMostrarEtiqueta.Checked += iCheckedMostrarEtiqueta;
            // The same handler serves both Checked and Unchecked, so it has to read the checkbox
            // state itself.
            cbMostrarEtiqueta.Unchecked += iCheckedMostrarEtiqueta;
            // Set after the handlers are attached, so if the box starts unchecked the Checked
            // handler runs during construction.
            cbMostrarEtiqueta.IsChecked = true;
        }

    }
}
