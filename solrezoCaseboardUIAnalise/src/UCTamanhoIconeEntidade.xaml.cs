/*
 * Wires handlers and commands supplied by the caller to the entity size slider, the label
 * checkbox, the icon style selector and two colour pickers. The control holds no logic of its own,
 * so every reaction lives in the caller's delegates.
 */
using Syncfusion.Windows.Tools.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCTamanhoIconeEntidade.xam
    /// </summary>
    public partial class UCTamanhoIconeEntidade : UserControl
    {
        public UCTamanhoIconeEntidade(
            RoutedPropertyChangedEventHandler<double> iSelecionarTamanhoEntidade,
            RoutedEventHandler iCheckedMostrarEtiqueta,
            SelectionChangedEventHandler iSelectEstiloIcone,
            System.EventHandler<SelectedBrushChangedEventArgs> iSelectCorOutile,
            ICommand ibtnCorOutline,
            System.EventHandler<SelectedBrushChangedEventArgs> iSelectCorMonocromatica,
            ICommand ibtnCorMonocromatica)
        {   
            InitializeComponent();

            sldTamanhoEntidade.ValueChanged += iSelecionarTamanhoEntidade;
            // One handler serves both Checked and Unchecked, so it has to read the checkbox state
            // itself to know which happened.
            cbMostrarEtiqueta.Checked += iCheckedMostrarEtiqueta;
            cbMostrarEtiqueta.Unchecked += iCheckedMostrarEtiqueta;
            cbEstiloIcone.SelectionChanged += iSelectEstiloIcone;
            cppCorOutline.SelectedBrushChanged += iSelectCorOutile;
            // Each colour picker gets both a brush-changed handler and a command, and the two can
            // fire separately.
            cppCorOutline.SelectedCommand = ibtnCorOutline;
            cppCorMonocromatica.SelectedBrushChanged += iSelectCorMonocromatica;
            cppCorMonocromatica.SelectedCommand = ibtnCorMonocromatica;
        }
    }
}
