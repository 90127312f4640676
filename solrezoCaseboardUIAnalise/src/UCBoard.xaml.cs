/*
 * Hosts the diagram board and its toolbar. Loading entities and links clears the board, inserts
 * the objects, arranges them by the format chosen in the combo, positions them and fits the view.
 * Changing the combo selection reruns only the arrangement step. Zoom buttons and the slider
 * change the board's transform and then call AtualizarSliderZoom, which maps the resulting scale
 * back onto the slider while the slider's ValueChanged handler is detached. Two toggle buttons
 * switch the board's mouse handling mode, and exceptions in handlers are shown in a message box.
 */
using _solrezo.Caseboard.Entities;
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCBoard.xaml
    /// </summary>
    public partial class UCBoard : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised only from the SliderValue setter, and only with the name ZoomValue.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raw slider position, starting at 1, which ZoomValue maps to a zoom of 1;
        /// AtualizarSliderZoom sets it back from the board's actual scale.
        /// </summary>
        private double _sliderValue = 1;
        /// <summary>
        /// Maps the slider position to a zoom factor: linear up to 1, exponential above it, so 0.5
        /// gives 0.5 and 1.5 gives e^1 ≈ 2.72; both pieces give 1 at position 1, so the curve has
        /// no jump there.
        /// </summary>
        public double ZoomValue
        {
            get
            {
                if (_sliderValue <= 1)
                    return _sliderValue;

                // From 2.04 upward the result stops following the slider and a fixed value is
                // returned.
                if (_sliderValue < 2.04)
                    return Math.Exp((_sliderValue - 1) * 2);
                return Math.Exp(2.079441545);
            }
        }

        public double SliderValue
        {
            get { return _sliderValue; }
            // Only ZoomValue is announced, as it is the value derived from this field; bindings on
            // SliderValue itself get no notice from this setter.
            set
            {
                _sliderValue = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("ZoomValue"));  // <-- Use ZoomValue  
            }
        }

        /// <summary>
        /// Each read builds a new list and a new CollectionViewSource, so two reads never return
        /// the same instance.
        /// </summary>
        public CollectionViewSource ListaFormatos
        {
            get
            {
                return GetListaFormatos();
            }
        }

        public UCBoard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Formats offered in cbFormasDiagrama, grouped by their Grupo property; with no sort
        /// description, items keep the order written here.
        /// </summary>
        CollectionViewSource GetListaFormatos()
        {
            List<ItemFormatoDiagrama> lista = new List<ItemFormatoDiagrama>()
            {
                new ItemFormatoDiagrama(FormatosDiagrama.Leque),
                new ItemFormatoDiagrama(FormatosDiagrama.LequeDelimitado),
                new ItemFormatoDiagrama(FormatosDiagrama.LequeCompacto),
                new ItemFormatoDiagrama(FormatosDiagrama.Circular),
                new ItemFormatoDiagrama(FormatosDiagrama.CircularPorGrupos),
                new ItemFormatoDiagrama(FormatosDiagrama.CircularCheio),
                new ItemFormatoDiagrama(FormatosDiagrama.CircularCheioPorGrupos),
                new ItemFormatoDiagrama(FormatosDiagrama.CircularHierarquico),
                new ItemFormatoDiagrama(FormatosDiagrama.Bloco),
                new ItemFormatoDiagrama(FormatosDiagrama.BlocoHorizontal),
                new ItemFormatoDiagrama(FormatosDiagrama.BlocoVertical),
                new ItemFormatoDiagrama(FormatosDiagrama.Vertical),
                new ItemFormatoDiagrama(FormatosDiagrama.VerticalPorGrupos),
                new ItemFormatoDiagrama(FormatosDiagrama.Horizontal),
                new ItemFormatoDiagrama(FormatosDiagrama.HorizontalPorDataHora),
                new ItemFormatoDiagrama(FormatosDiagrama.AgrupamentoTemporal),
                new ItemFormatoDiagrama(FormatosDiagrama.Arvore),
                new ItemFormatoDiagrama(FormatosDiagrama.Hierarquia),
                new ItemFormatoDiagrama(FormatosDiagrama.Indentado),
                new ItemFormatoDiagrama(FormatosDiagrama.MapaMental)
            };

            var colView = new CollectionViewSource()
            {
                GroupDescriptions = { new PropertyGroupDescription("Grupo") },
                Source = lista
            };

            return colView;
        }

        /// <summary>
        /// Rebuilds the board from scratch for the given data, and the steps must run in this
        /// order: the layout routines arrange objects already on the board, positions are computed
        /// from that arrangement, and ZoomFit frames the final positions. If no format is selected,
        /// arrangement is skipped but positioning and ZoomFit still run.
        /// </summary>
        public void AtualizarDadosNoBoard(List<Entidade> entidades, List<Ligacao> ligacoes)
        {
            #region primeiro, vamos colocar todos os itens na tela, pra fazer os cálculos de dimensão dos nós, etc, antes de organizar o layout
            Board.ZerarBoard();
            BoardHelper.InserirObjetosNoBoard(Board, entidades, ligacoes);
            #endregion

            #region agora vamos organizar o formato de visualização, seja leque, circular, etc
            AtualizarLayoutDoBoard();
            #endregion
            #region vamos agora calcular a posição de todos os objetos, e movê-los para essa posição
            Board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            #endregion

            #region agora vamos aplicar o ZoomFit
            Board.ZoomFit();
            #endregion
        }

        /// <summary>
        /// Dispatches the format selected in cbFormasDiagrama to its OrganizarItens routine. Used
        /// by a full data load and by a selection change; on the selection path it does not itself
        /// recompute positions or refit the zoom.
        /// </summary>
        private void AtualizarLayoutDoBoard()
        {
            #region se não existir um board, não faz nada
            if (Board == null)
                return;
            #endregion

            #region recuperando o layout a ser organizado
            ItemFormatoDiagrama itemFormatoDiagrama = cbFormasDiagrama.SelectedItem as ItemFormatoDiagrama;
            if (itemFormatoDiagrama == null)
                return;
            #endregion

            #region organizando os itens conforme o layout selecionado
            // Every format in GetListaFormatos has a case here; any other value reaches default
            // and leaves the board as it is.
            switch (itemFormatoDiagrama.Formato)
            {
                case FormatosDiagrama.Leque:
                    OrganizarItens.OrganizarLeque(Board);
                    break;
                case FormatosDiagrama.LequeDelimitado:
                    OrganizarItens.OrganizarLequeDelimitado(Board);
                    break;
                case FormatosDiagrama.LequeCompacto:
                    OrganizarItens.OrganizarLequeCompacto(Board);
                    break;
                case FormatosDiagrama.Circular:
                    OrganizarItens.OrganizarCircular(Board);
                    break;
                case FormatosDiagrama.CircularPorGrupos:
                    OrganizarItens.OrganizarCircularGrupos(Board);
                    break;
                case FormatosDiagrama.CircularCheio:
                    OrganizarItens.OrganizarCircularCheio(Board);
                    break;
                case FormatosDiagrama.CircularCheioPorGrupos:
                    OrganizarItens.OrganizarCircularCheioPorGrupos(Board);
                    break;
                case FormatosDiagrama.CircularHierarquico:
                    OrganizarItens.OrganizarCircularHierarquico(Board);
                    break;
                case FormatosDiagrama.Arvore:
                    OrganizarItens.OrganizarArvore(Board);
                    break;
                case FormatosDiagrama.Hierarquia:
                    OrganizarItens.OrganizarHierarquia(Board);
                    break;
                case FormatosDiagrama.Indentado:
                    OrganizarItens.OrganizarIdentado(Board);
                    break;
                case FormatosDiagrama.MapaMental:
                    OrganizarItens.OrganizarMapaMental(Board);
                    break;
                case FormatosDiagrama.Bloco:
                    OrganizarItens.OrganizarBloco(Board);
                    break;
                case FormatosDiagrama.BlocoHorizontal:
                    OrganizarItens.OrganizarBlocoHorizontal(Board);
                    break;
                case FormatosDiagrama.BlocoVertical:
                    OrganizarItens.OrganizarBlocoVertical(Board);
                    break;
                case FormatosDiagrama.Vertical:
                    OrganizarItens.OrganizarLinhaDeTemaVerticalmente(Board);
                    break;
                case FormatosDiagrama.VerticalPorGrupos:
                    OrganizarItens.OrganizarLinhaDeTemaVerticalmentePorGrupos(Board);
                    break;
                case FormatosDiagrama.Horizontal:
                    OrganizarItens.OrganizarLinhaDeTemaHorizontalmente(Board);
                    break;
                case FormatosDiagrama.HorizontalPorDataHora:
                    OrganizarItens.OrganizarLinhaDeTemaHorizontalmentePorDataEHora(Board);
                    break;
                case FormatosDiagrama.AgrupamentoTemporal:
                    OrganizarItens.OrganizarAgrupamentoTemporal(Board);
                    break;
                default:
                    break;
            }

            #endregion
        }

        /// <summary>
        /// All zoom buttons share this pattern: the board changes its own transform, then
        /// AtualizarSliderZoom moves the slider to match without applying the zoom again, and any
        /// exception is shown instead of propagating.
        /// </summary>
        private void btnZoomMais_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Board.ZoomMais();
                AtualizarSliderZoom();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnZoomMenos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Board.ZoomMenos();
                AtualizarSliderZoom();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Reads ZoomValue, derived from the _sliderValue field rather than from e.NewValue, so it
        /// relies on SliderValue already holding the new position. The re-sync afterwards snaps the
        /// slider to the scale the board actually took.
        /// </summary>
        private void sliderZoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // Without a board there is nothing to zoom, and AtualizarSliderZoom, which reads
                // the board's transform, is skipped as well.
                if (Board == null)
                    return;

                Board.AplicarZoom(ZoomValue);
                AtualizarSliderZoom();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnZoom100_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Board.ZoomCemPorcento();
                AtualizarSliderZoom();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnZoomAltura_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Board.ZoomPelaAltura();
                AtualizarSliderZoom();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnZoomLargura_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Board.ZoomPelaLargura();
                AtualizarSliderZoom();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnZoomAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Board.ZoomFit();
                AtualizarSliderZoom();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnZoomSelecao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Board.ZoomNosSelecionados();
                AtualizarSliderZoom();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// A checked btnClicarComMouse selects Panning and a checked btnArrastarComMouse selects
        /// Arrow; since DefinideMouseHandlingMode then checks the other button, each run switches
        /// to the other mode, and with neither checked nothing happens.
        /// </summary>
        private void btnClicarOuArrastar_Execute(object sender, RoutedEventArgs e)
        {
            try
            {
                if (btnClicarComMouse.IsChecked == true)
                    DefinideMouseHandlingMode(MouseHandlingMode.Panning);
                else if (btnArrastarComMouse.IsChecked == true)
                    DefinideMouseHandlingMode(MouseHandlingMode.Arrow);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnClicarOuArrastarComMouse_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The sender must be a ToggleButton whose CommandParameter holds a
                // MouseHandlingMode, otherwise the cast throws and the message box shows the
                // error.
                var btn = (System.Windows.Controls.Primitives.ToggleButton)sender;
                DefinideMouseHandlingMode((MouseHandlingMode)btn.CommandParameter);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sets the board's mouse mode and mirrors it on the toolbar, so exactly one toggle ends up
        /// checked and both get fresh icons; an unknown mode leaves both unchecked and the board's
        /// mode and icons unchanged.
        /// </summary>
        private void DefinideMouseHandlingMode(MouseHandlingMode mode)
        {
            #region primeiro vamos desmarcar os botões, para marcar apenas o selecionado
            btnClicarComMouse.IsChecked = false;
            btnArrastarComMouse.IsChecked = false;
            // New icons are built on every call; the as cast leaves Foreground null if the
            // AzulEscuroCaseboard resource is not a SolidColorBrush.
            PackIcon btnClicarComMouseContent = 
                new PackIcon() { Foreground = System.Windows.Application.Current.Resources["AzulEscuroCaseboard"] as System.Windows.Media.SolidColorBrush };
            PackIcon btnArrastarComMouseContent =
                new PackIcon() { Foreground = System.Windows.Application.Current.Resources["AzulEscuroCaseboard"] as System.Windows.Media.SolidColorBrush };
            #endregion

            switch (mode)
            {
                // Arrow checks btnClicarComMouse with the filled mouse icon and shows a pointing
                // hand on the drag button; Panning checks btnArrastarComMouse with the open hand
                // and switches the click button to the outline mouse icon.
                case MouseHandlingMode.Arrow:
                    #region alterando o comportamento do mouse para clicar
                    Board.MouseHandlingMode = MouseHandlingMode.Arrow;
                    btnClicarComMouse.IsChecked = true;
                    btnClicarComMouseContent.Kind = PackIconKind.MouseLeft;
                    btnClicarComMouse.Content = btnClicarComMouseContent;
                    btnArrastarComMouseContent.Kind = PackIconKind.HandPointing;
                    btnArrastarComMouse.Content = btnArrastarComMouseContent;
                    #endregion
                    break;
                case MouseHandlingMode.Panning:
                    #region alterando o comportamento do mouse para arrastar
                    Board.MouseHandlingMode = MouseHandlingMode.Panning;
                    btnArrastarComMouse.IsChecked = true;
                    btnClicarComMouseContent.Kind = PackIconKind.MouseLeftOutline;
                    btnClicarComMouse.Content = btnClicarComMouseContent;
                    btnArrastarComMouseContent.Kind = PackIconKind.HandLeft;
                    btnArrastarComMouse.Content = btnArrastarComMouseContent;
                    #endregion
                    break;
                default:
                    break;
            }
        }

        private void cbFormasDiagrama_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                AtualizarLayoutDoBoard();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The lookup runs on a freshly built list from ListaFormatos, and First throws
        /// InvalidOperationException if no entry has that format.
        /// </summary>
        internal void SetLayout(FormatosDiagrama formato)
        {
            cbFormasDiagrama.Items.Refresh();
            cbFormasDiagrama.SelectedItem = (ListaFormatos.Source as List<ItemFormatoDiagrama>).First(i => i.Formato == formato);
        }

        /// <summary>
        /// Moves the slider to the board's scale, read from M11 of its transform, by inverting
        /// ZoomValue: 1 or less is used as is (0.4 gives 0.4), 8 or more pins the slider at 2.04,
        /// and values between give ln(M11)/2 + 1 (2.72 gives 1.5).
        /// </summary>
        public void AtualizarSliderZoom()
        {
            // Detached so that setting sliderZoom.Value below does not run sliderZoom_ValueChanged
            // and apply the zoom again; it is re-attached at the end.
            sliderZoom.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(sliderZoom_ValueChanged);

            if (Board.MatrixTransform.Matrix.M11 <= 1)
            {
                SliderValue = Board.MatrixTransform.Matrix.M11;
            }
            else if (Board.MatrixTransform.Matrix.M11 >= 8)
            {
                SliderValue = 2.04;
            }
            else
            {
                SliderValue = Math.Log(Board.MatrixTransform.Matrix.M11) / 2 + 1;
            }


            sliderZoom.Value = SliderValue;

            sliderZoom.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sliderZoom_ValueChanged);
        }
    }
}
