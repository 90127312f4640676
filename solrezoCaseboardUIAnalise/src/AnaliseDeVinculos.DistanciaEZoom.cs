/*
 * Holds the window's handlers for link spacing, resetting links to their template style, zoom,
 * mouse mode, undo/redo and editing the selected item. Each command handler catches any exception
 * and shows its message in an error box, so a failure never escapes into the command system. The
 * spacing and reset handlers follow the same path. They read or fix a value, apply it to the links
 * selected on Board, copy it to unselected links that join the same entities, redraw each changed
 * link and then set Board.Editado. AtualizarSliderZoom turns Board's scale into a slider position,
 * the opposite direction from sliderZoom_ValueChanged.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AnaliseDeVinculos : ChromelessWindow, INotifyPropertyChanged
    {
        #region Distancia
        /// <summary>
        /// Raises the distance from the entities by one, using the text box as the current value. A
        /// value up to 100 is incremented, so 100 becomes 101 and 101 stays 101. Text that is not a
        /// number makes Convert.ToInt32 throw, which ends in the error box.
        /// </summary>
        private void btnMaisDistanciaEntidade_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                int distancia = Convert.ToInt32(ucFormatarLigacaoDistancias.txtDistanciaEntidades.Text);
                if (distancia <= 100) distancia++;
                // The text box is updated before the selection is checked, so the number still
                // changes when no link is selected.
                ucFormatarLigacaoDistancias.txtDistanciaEntidades.Text = distancia.ToString();

                var listaLigacoes = Board.GetLigacoesVisuaisSelecionadas(true);
                if (!listaLigacoes.Any()) return;

                // The undo action is registered once for the whole selection, and before any
                // distance is changed.
                Board.DesfazerRefazer.AddAcaoVisual(null, listaLigacoes, AtributoVisual.DistanciaEntidadesLigacao);
                foreach (var ligacao in listaLigacoes)
                {
                    ligacao.DistanciaDasEntidades = distancia;
                    ligacao.Desenhar();

                    // Other links between the same pair of entities are made to match, so the
                    // selected link and its unselected siblings end up with the same spacing.
                    // Selected siblings are skipped here because the outer loop handles them, and
                    // links already at the value are skipped to avoid a redundant redraw.
                    var ligacoesMesmasEntidades = LigacaoVisualHelper.GetLigacoesMesmasEntidades(ligacao).Where(lig =>
                        !lig.Selecionado && lig.DistanciaDasEntidades != distancia);
                    foreach (LigacaoVisual ligVisual in ligacoesMesmasEntidades)
                    {
                        ligVisual.DistanciaDasEntidades = distancia;
                        ligVisual.Desenhar();
                    }
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Lowers the spacing between parallel lines by one, never below zero: 1 becomes 0, and 0
        /// stays 0. Same flow as the entity-distance handler, but it works on txtDistanciaLigacoes
        /// and DistanciaEntreAsLinhas.
        /// </summary>
        private void btnMenosDistanciaLigacao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                int distancia = Convert.ToInt32(ucFormatarLigacaoDistancias.txtDistanciaLigacoes.Text);
                if (distancia > 0) distancia--;
                ucFormatarLigacaoDistancias.txtDistanciaLigacoes.Text = distancia.ToString();

                var listaLigacoes = Board.GetLigacoesVisuaisSelecionadas(true);
                if (!listaLigacoes.Any()) return;

                // Uses the between-links attribute, not the entity-distance one, so undo restores
                // DistanciaEntreAsLinhas.
                Board.DesfazerRefazer.AddAcaoVisual(null, listaLigacoes, AtributoVisual.DistanciaEntreLigacoesLigacao);
                foreach (var ligacao in listaLigacoes)
                {
                    ligacao.DistanciaEntreAsLinhas = distancia;
                    ligacao.Desenhar();

                    var ligacoesMesmasEntidades = LigacaoVisualHelper.GetLigacoesMesmasEntidades(ligacao).Where(lig =>
                    !lig.Selecionado && lig.DistanciaEntreAsLinhas != distancia);
                    foreach (LigacaoVisual ligVisual in ligacoesMesmasEntidades)
                    {
                        ligVisual.DistanciaEntreAsLinhas = distancia;
                        ligVisual.Desenhar();
                    }
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Raises the spacing between parallel lines by one, with the same bound as the entity
        /// distance: 100 becomes 101, and 101 or more is left as is.
        /// </summary>
        private void btnMaisDistanciaLigacao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                int distancia = Convert.ToInt32(ucFormatarLigacaoDistancias.txtDistanciaLigacoes.Text);
                if (distancia <= 100) distancia++;
                ucFormatarLigacaoDistancias.txtDistanciaLigacoes.Text = distancia.ToString();

                var listaLigacoes = Board.GetLigacoesVisuaisSelecionadas(true);
                if (!listaLigacoes.Any()) return;

                Board.DesfazerRefazer.AddAcaoVisual(null, listaLigacoes, AtributoVisual.DistanciaEntreLigacoesLigacao);
                foreach (var ligacao in listaLigacoes)
                {
                    ligacao.DistanciaEntreAsLinhas = distancia;
                    ligacao.Desenhar();

                    var ligacoesMesmasEntidades = LigacaoVisualHelper.GetLigacoesMesmasEntidades(ligacao).Where(lig =>
                        !lig.Selecionado && lig.DistanciaEntreAsLinhas != distancia);
                    foreach (LigacaoVisual ligVisual in ligacoesMesmasEntidades)
                    {
                        ligVisual.DistanciaEntreAsLinhas = distancia;
                        ligVisual.Desenhar();
                    }
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region Padrão de ligações
        /// <summary>
        /// Resets every selected link to its template's defaults. All three colours come from the
        /// template's CorPadrao, the thickness from EspessuraPadrao, the label is shown again, and
        /// both distances are set to 25. Unlike the spacing handlers, it registers no undo action.
        /// </summary>
        private void btnRestaurarPadraoVisualLigacao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var listaLigacoes = Board.GetLigacoesVisuaisSelecionadas(true);
                if (!listaLigacoes.Any()) return;

                foreach (var ligacao in listaLigacoes)
                {
                    // The same hex colour is converted three times, so the line, the arrow outline
                    // and the arrow fill each get their own brush from GetBrushFromHex.
                    ligacao.Ligacao.Cor = ImagemHelper.GetBrushFromHex(ligacao.Ligacao.LigacaoModelo.CorPadrao);
                    ligacao.Ligacao.CorContornoSetas = ImagemHelper.GetBrushFromHex(ligacao.Ligacao.LigacaoModelo.CorPadrao);
                    ligacao.Ligacao.CorPreenchimentoSetas = ImagemHelper.GetBrushFromHex(ligacao.Ligacao.LigacaoModelo.CorPadrao);
                    ligacao.Ligacao.Espessura = ligacao.Ligacao.LigacaoModelo.EspessuraPadrao;
                    ligacao.ExibirEtiqueta = true;
                    ligacao.DistanciaDasEntidades = 25;
                    ligacao.DistanciaEntreAsLinhas = 25;
                    // The template stores the style as a string. Any value not listed, including
                    // null, falls through to LinhaCheia, so an unknown name gives a solid line.
                    switch (ligacao.Ligacao.LigacaoModelo.EstiloPadrao)
                    {
                        case "Pontilhado":
                            ligacao.Ligacao.EstiloDaLinha = EstiloLinha.Pontilhado;
                            break;
                        case "PontoTracoPonto":
                            ligacao.Ligacao.EstiloDaLinha = EstiloLinha.PontoTracoPonto;
                            break;
                        case "Tracejado":
                            ligacao.Ligacao.EstiloDaLinha = EstiloLinha.Tracejado;
                            break;
                        case "TracoPonto":
                            ligacao.Ligacao.EstiloDaLinha = EstiloLinha.TracoPonto;
                            break;
                        case "LinhaCheia":
                        default:
                            ligacao.Ligacao.EstiloDaLinha = EstiloLinha.LinhaCheia;
                            break;
                    }
                    ligacao.Desenhar();

                    // An unselected sibling link is reset when either distance differs from 25.
                    var ligacoesMesmasEntidades = LigacaoVisualHelper.GetLigacoesMesmasEntidades(ligacao).Where(lig =>
                    !lig.Selecionado && (lig.DistanciaDasEntidades != 25 || lig.DistanciaEntreAsLinhas != 25));
                    foreach (LigacaoVisual ligVisual in ligacoesMesmasEntidades)
                    {
                        ligVisual.DistanciaDasEntidades = 25;
                        ligVisual.DistanciaEntreAsLinhas = 25;
                        ligVisual.Desenhar();
                    }
                }
                // Called once after every selected link has been reset and redrawn, not once per
                // link.
                SelecaoAlterada();
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region Zoom
        /// <summary>
        /// The zoom buttons pass straight through to Board. The only local logic is to show any
        /// exception in the error box.
        /// </summary>
        private void btnZoomMais_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Board.ZoomMais();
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
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Fires both on user drags and on programmatic changes that are not made inside
        /// AtualizarSliderZoom. The null check lets the event arrive while Board is not yet
        /// assigned without throwing.
        /// </summary>
        private void sliderZoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (Board is null) return;
                // Zooms with ZoomValue, not with e.NewValue. The false argument is passed through
                // to AplicarZoom unchanged.
                Board.AplicarZoom(ZoomValue, false);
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
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Maps Board's horizontal scale (M11) to a slider position. Up to 1 the mapping is linear,
        /// between 1 and 8 it is logarithmic, and from 8 up it is capped. Example: a scale of 2
        /// gives ln(2)/2 + 1 ≈ 1.35. At the two seams the formula is continuous: a scale of 1 gives
        /// ln(1)/2 + 1 = 1, and a scale of 8 gives ≈ 2.04, the cap value.
        /// </summary>
        public void AtualizarSliderZoom()
        {
            // The handler is detached while the slider is moved. Otherwise setting Value would run
            // sliderZoom_ValueChanged and call AplicarZoom again with the slider's value, feeding
            // back into the zoom that is only being displayed.
            sliderZoom.ValueChanged -= sliderZoom_ValueChanged;
            if (Board.MatrixTransform.Matrix.M11 <= 1)
                SliderValue = Board.MatrixTransform.Matrix.M11;
            else if (Board.MatrixTransform.Matrix.M11 >= 8)
                SliderValue = 2.04;
            else
                SliderValue = Math.Log(Board.MatrixTransform.Matrix.M11) / 2 + 1;
            sliderZoom.Value = SliderValue;
            // Reattached after the value is set so that later user moves zoom the board again.
            sliderZoom.ValueChanged += sliderZoom_ValueChanged;
        }
        #endregion

        #region Clique/Drag
        /// <summary>
        /// Toggles between the two modes. If the click button is checked it switches to Panning,
        /// and if the drag button is checked it switches to Arrow. DefinideMouseHandlingMode then
        /// checks the opposite button, so repeated calls alternate. With neither button checked,
        /// nothing changes.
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
                // The sender must be a ToggleButton, and its CommandParameter must be a boxed
                // MouseHandlingMode. Anything else throws InvalidCastException, which ends in the
                // error box.
                var btn = (ToggleButton)sender;
                DefinideMouseHandlingMode((MouseHandlingMode)btn.CommandParameter);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sets Board's mode and makes the two buttons act as a radio pair. Both are unchecked
        /// first, then only the active mode's button is checked. The active button gets a filled
        /// icon and the other an outline icon. A mode other than Arrow or Panning leaves both
        /// unchecked and changes neither Board's mode nor the buttons' content.
        /// </summary>
        private void DefinideMouseHandlingMode(MouseHandlingMode mode)
        {
            btnClicarComMouse.IsChecked = false;
            btnArrastarComMouse.IsChecked = false;

            // A new icon is created on each call and assigned as the content, replacing the
            // previous icon objects.
            MaterialDesignThemes.Wpf.PackIcon iconClique = new MaterialDesignThemes.Wpf.PackIcon();
            MaterialDesignThemes.Wpf.PackIcon iconMove = new MaterialDesignThemes.Wpf.PackIcon();

            switch (mode)
            {
                case MouseHandlingMode.Arrow:
                    Board.MouseHandlingMode = MouseHandlingMode.Arrow;
                    btnClicarComMouse.IsChecked = true;
                    iconClique.Kind = MaterialDesignThemes.Wpf.PackIconKind.CursorDefault;
                    btnClicarComMouse.Content = iconClique;
                    iconMove.Kind = MaterialDesignThemes.Wpf.PackIconKind.HandBackRightOutline;
                    btnArrastarComMouse.Content = iconMove;
                    break;
                case MouseHandlingMode.Panning:
                    Board.MouseHandlingMode = MouseHandlingMode.Panning;
                    btnArrastarComMouse.IsChecked = true;
                    iconClique.Kind = MaterialDesignThemes.Wpf.PackIconKind.CursorDefaultOutline;
                    btnClicarComMouse.Content = iconClique;
                    iconMove.Kind = MaterialDesignThemes.Wpf.PackIconKind.HandBackRight;
                    btnArrastarComMouse.Content = iconMove;
                    break;
            }
        }
        #endregion

        #region Desfazer/Refazer
        /// <summary>
        /// Hands Board and this window to the undo stack, then calls SelecaoAlterada and marks the
        /// board edited.
        /// </summary>
        private void btnDesfazerAcao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Board.DesfazerRefazer.Desfazer(Board, this);
                SelecaoAlterada();
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Mirror of undo: it replays the next action and then runs the same refresh and marks the
        /// board edited.
        /// </summary>
        private void btnRefazerAcao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Board.DesfazerRefazer.Refazer(Board, this);
                SelecaoAlterada();
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion

        /// <summary>
        /// Opens an editor for one selected item. Entities take priority, so with entities and
        /// links both selected only the first entity is edited. A link is edited only when no
        /// entity is selected.
        /// </summary>
        private void btnEditarSelecionado_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Board.GetEntidadesVisuaisSelecionadas().Any())
                {
                    var entidade = Board.GetEntidadesVisuaisSelecionadas().First();
                    Window entEditar = new EntidadeEditar(entidade)
                    {
                        Owner = this
                    };
                    entEditar.ShowDialog();
                    // Nothing is redrawn when the dialog is cancelled or closed, that is, when
                    // DialogResult is false or null.
                    if (entEditar.DialogResult == true)
                    {
                        // After an accepted edit the label is rebuilt, the visual is reinitialised
                        // and the entity is redrawn. Every link attached to the entity is then
                        // redrawn so the lines match the entity's new drawing.
                        entidade.InserirEtiqueta();
                        entidade.IniciarVisual();
                        entidade.Desenhar();

                        foreach (LigacaoVisual ligacao in entidade.LigacoesVisuais)
                        {
                            ligacao.Desenhar();
                        }
                    }
                }
                else if (Board.GetLigacoesVisuaisSelecionadas(true).Any())
                {
                    // Selected links are fetched a second time, with the same true argument, to
                    // take the first one for editing.
                    var lig = Board.GetLigacoesVisuaisSelecionadas(true).First();
                    Window ligEditar = new LigacaoEditar(lig)
                    {
                        Owner = this
                    };
                    ligEditar.ShowDialog();
                    if (ligEditar.DialogResult == true)
                    {
                        // For a link only the label and the drawing are refreshed. The entities at
                        // its ends are not redrawn.
                        lig.InserirEtiqueta();
                        lig.Desenhar();
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnFechar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }
    }
}
