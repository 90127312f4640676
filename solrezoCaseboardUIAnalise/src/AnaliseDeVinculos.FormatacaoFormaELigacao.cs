/*
 * Ribbon and side-panel handlers that format the selected items on the analysis board. They cover
 * the event-box background colour and border thickness; an entity's shape, with its outline, fill
 * and thickness; and a link's style, colour, arrow colours, direction, thickness and distance from
 * its entities. Most handlers read the current selection from Board and return early when nothing
 * applicable is selected or the sender is not the expected control. They then record one undo
 * action on Board.DesfazerRefazer, write the new value to every selected item, redraw it and set
 * Board.Editado. Two shared flags steer this: AlterandoSelecaoBoard suppresses undo recording
 * (and, for direction, the whole change), and AlterandoCorPelaRibbon is set by a palette's
 * brush-changed handler so the next colour command only clears it. Exceptions are caught in each
 * handler and shown in a message box.
 */
using Syncfusion.Windows.Shared;
using System.Windows.Controls.Ribbon;
using System;
using _solrezo.Caseboard.Entities;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using Syncfusion.Windows.Tools.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AnaliseDeVinculos
    {
        #region CAIXA DE EVENTO

        /// <summary>
        /// Applies the colour carried by the event-box background command to every selected entity.
        /// Unlike the brush-changed handlers, it records undo without looking at
        /// AlterandoSelecaoBoard.
        /// </summary>
        private void CppCorFundoCaixaDeEvento_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // When _executarAcoes is false the handler does nothing; every entity handler in
                // this file checks it first, while none of the link handlers do.
                if (!_executarAcoes)
                    return;
                  
                // The palette's brush-changed handler leaves this flag set. When it is set, this
                // run only clears it and returns, so the next command from the palette is applied
                // again.
                if(AlterandoCorPelaRibbon)
                {
                    AlterandoCorPelaRibbon = false;
                    return;
                }


                // The selection is read fresh on each run; with no entity selected the method
                // returns before marking the board edited.
                var entidades = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidades.Any())
                    return;
                // Only a colour-selection argument carries a brush. With any other parameter
                // nothing is recorded or redrawn, but the board is still marked edited and the
                // flag below is still cleared.
                if (e.Parameter is Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)
                {
                    // The undo action is recorded once, before the loop changes any entity, and
                    // covers the whole selection.
                    Board.DesfazerRefazer.AddAcaoVisual(entidades, null, AtributoVisual.CorFundoCaixaDeEvento);
                    foreach (var ev in entidades)
                    {
                        var color = ((Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)e.Parameter);
                        ev.CorBackgroundCaixaDeEvento = color.Brush;
                        // After the property is set, IniciarVisual and then Desenhar are called on
                        // the entity so the new value shows on the board.
                        ev.IniciarVisual();
                        ev.Desenhar();
                    }
                }
                Board.Editado = true;
                // Clearing the flag here means the next colour command applies its own colour.
                AlterandoCorPelaRibbon = false;


            }
            catch (Exception ex)
            {
                // Exceptions from reading the selection, recording undo or redrawing end here and
                // are shown as an error; entities already changed earlier in the loop keep their
                // new value.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Sets the event-box border thickness of every selected entity from the content of the
        /// chosen combo-box item.
        /// </summary>
        private void CbEspessuraLinhaCaixaDeEvento_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;
              
                var entidades = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidades.Any())
                    return;

                // The sender is cast with as, so a sender that is not a ComboBox makes the handler
                // return quietly instead of throwing.
                var comboBox = sender as ComboBox;

                if (comboBox == null)
                    return;

                ComboBoxItem selectedComboBoxItem = comboBox.SelectedItem as ComboBoxItem;

                if (selectedComboBoxItem == null)
                    return;

                // While AlterandoSelecaoBoard is true the value is still applied to the entities,
                // but no undo step is added.
                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(entidades, null, AtributoVisual.EspessuraLinhaCaixaDeEvento);

                foreach (var ev in entidades)
                {
                    // Convert.ToInt32 turns item content "3" into thickness 3 and null content
                    // into 0. Text that is not an integer throws FormatException, which the catch
                    // below shows as an error.
                    ev.EspessuraLinhaCaixaDeEvento = Convert.ToInt32(selectedComboBoxItem.Content);
                    ev.IniciarVisual();
                    ev.Desenhar();
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region FORMA GEOMÉTRICA

        /// <summary>
        /// Changes the shape drawn for every selected entity to the one chosen in the shape combo,
        /// whose items are DestaquesCBB objects.
        /// </summary>
        private void CbFormaGeometrica_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;
                
                var entidades = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidades.Any())
                    return;

                var comboBox = sender as ComboBox;

                if (comboBox == null)
                    return;

                // Items of any other type give null here, and the handler returns without changing
                // anything.
                DestaquesCBB selectedDestaque = comboBox.SelectedItem as DestaquesCBB;

                if (selectedDestaque == null)
                    return;

                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(entidades, null, AtributoVisual.FormaGeometrica);

                foreach (var ev in entidades)
                {
                    // The third shape of the list (the triangle) is the one left for the else
                    // branch.
                    if (selectedDestaque.destaque == DestaquesPadrao.Quadrado)
                        ev.FormaGeometrica = FormaSimplificada.Quadrado;
                    else if (selectedDestaque.destaque == DestaquesPadrao.Circulo)
                        ev.FormaGeometrica = FormaSimplificada.Circulo;
                    else
                        ev.FormaGeometrica = FormaSimplificada.Triangulo;
                    ev.IniciarVisual();
                    ev.Desenhar();
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Brush-changed path for the shape outline colour. It applies the palette's SelectedBrush
        /// to every selected entity, then leaves AlterandoCorPelaRibbon set, so the next Executed
        /// colour handler that checks the flag only clears it.
        /// </summary>
        private void CppCorLinhaFormaGeometrica_SelectedBrushChanged(object sender, Syncfusion.Windows.Tools.Controls.SelectedBrushChangedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                var entidades = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidades.Any())
                    return;

                // The brush is read from the sender rather than from e, so the handler only acts
                // when raised by a ColorPickerPalette.
                if (!(sender is Syncfusion.Windows.Tools.Controls.ColorPickerPalette colorPicker))
                    return;

                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(entidades, null, AtributoVisual.CorContornoFormaGeometrica);

                foreach (var ev in entidades)
                {
                    ev.CorContornoFormaGeometrica = colorPicker.SelectedBrush;
                    ev.IniciarVisual();
                    ev.Desenhar();
                }
                Board.Editado = true;
                // The flag is set only after the loop completes; if an exception is thrown
                // earlier, it keeps its previous value.
                AlterandoCorPelaRibbon = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Command path for the shape outline colour. A run that finds the flag set only clears it;
        /// otherwise it applies the brush carried by the command argument.
        /// </summary>
        private void CppCorContornoFormaGeometrica_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                if (AlterandoCorPelaRibbon)
                {
                    AlterandoCorPelaRibbon = false;
                    return;
                }

                var entidades = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidades.Any())
                    return;

                if (e.Parameter is Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)
                {
                    // As in the other Executed handlers, undo is recorded here without checking
                    // AlterandoSelecaoBoard.
                    Board.DesfazerRefazer.AddAcaoVisual(entidades, null, AtributoVisual.CorContornoFormaGeometrica);
                    foreach (var ev in entidades)
                    {
                        var color = ((Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)e.Parameter);
                        ev.CorContornoFormaGeometrica = color.Brush;
                        ev.IniciarVisual();
                        ev.Desenhar();
                    }
                }
                Board.Editado = true;
                AlterandoCorPelaRibbon = false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Brush-changed path for the shape fill. The brush is stored in CorCentroFormaGeometrica,
        /// while the undo action is tagged CorFundoFormaGeometrica, the same attribute the matching
        /// Executed handler uses.
        /// </summary>
        private void CppCorCentroFormaGeometrica_SelectedBrushChanged(object sender, Syncfusion.Windows.Tools.Controls.SelectedBrushChangedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                var entidades = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidades.Any())
                    return;

                if (!(sender is Syncfusion.Windows.Tools.Controls.ColorPickerPalette colorPicker))
                    return;

                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(entidades, null, AtributoVisual.CorFundoFormaGeometrica);

                foreach (var ev in entidades)
                {
                    ev.CorCentroFormaGeometrica = colorPicker.SelectedBrush;
                    ev.IniciarVisual();
                    ev.Desenhar();
                }
                Board.Editado = true;
                AlterandoCorPelaRibbon = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Command path for the shape fill; it follows CppCorContornoFormaGeometrica_Executed step
        /// for step but writes CorCentroFormaGeometrica.
        /// </summary>
        private void CppCorCentroFormaGeometrica_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                if (AlterandoCorPelaRibbon)
                {
                    AlterandoCorPelaRibbon = false;
                    return;
                }

                var entidades = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidades.Any())
                    return;
                if (e.Parameter is Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)
                {
                    Board.DesfazerRefazer.AddAcaoVisual(entidades, null, AtributoVisual.CorFundoFormaGeometrica);
                    foreach (var ev in entidades)
                    {
                        var color = ((Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)e.Parameter);
                        ev.CorCentroFormaGeometrica = color.Brush;
                        ev.IniciarVisual();
                        ev.Desenhar();
                    }
                }
                Board.Editado = true;
                AlterandoCorPelaRibbon = false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sets the shape outline thickness from the combo item content, with the same conversion
        /// as the event-box thickness handler: content "2" gives 2 and null content gives 0.
        /// </summary>
        private void CbEspessuraLinhaFormaGeometrica_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                var entidades = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidades.Any())
                    return;

                var comboBox = sender as ComboBox;

                if (comboBox == null)
                    return;

                ComboBoxItem selectedComboBoxItem = comboBox.SelectedItem as ComboBoxItem;

                if (selectedComboBoxItem == null)
                    return;

                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(entidades, null, AtributoVisual.EspessuraContornoFormaGeometrica);

                foreach (var ev in entidades)
                {
                    ev.EspessuraLinhaFormaGeometrica = Convert.ToInt32(selectedComboBoxItem.Content);
                    ev.IniciarVisual();
                    ev.Desenhar();
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region LIGAÇÃO

        #region ESPECIFICAÇÕES GERAIS
        /// <summary>
        /// Applies the chosen line style to every selected link. Unlike the entity handlers it does
        /// not check _executarAcoes, so it acts whenever a link is selected.
        /// </summary>
        private void CbEstiloLigacao_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var LigacoesVisuaisSelecionadas = Board.GetLigacoesVisuaisSelecionadas(true);

                if (!LigacoesVisuaisSelecionadas.Any())
                    return;

                var comboBox = sender as ComboBox;

                if (comboBox == null)
                    return;

                EstiloDeLinha selectedEstiloLinha = comboBox.SelectedItem as EstiloDeLinha;
                if (selectedEstiloLinha == null)
                    return;

                // The link list goes in the second argument with null for entities, the reverse of
                // the entity handlers' call.
                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(null, LigacoesVisuaisSelecionadas, AtributoVisual.EstiloLinhaLigacao);
                foreach (var lig in LigacoesVisuaisSelecionadas)
                {
                    // The style is written to the underlying Ligacao model, and Desenhar(false)
                    // redraws the visual link from it.
                    lig.Ligacao.EstiloDaLinha = selectedEstiloLinha.EstiloLinha;
                    lig.Desenhar(false);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Brush-changed path for the link colour. When the single-colour box is checked, the arrow
        /// outline and fill take the same brush, and both arrow palettes in the formatting panel
        /// are set to it so they show what the links now use.
        /// </summary>
        private void CppCorLigacao_SelectedBrushChanged(object sender, Syncfusion.Windows.Tools.Controls.SelectedBrushChangedEventArgs e)
        {
            try
            {
                var LigacoesVisuaisSelecionadas = Board.GetLigacoesVisuaisSelecionadas(true);

                if (!LigacoesVisuaisSelecionadas.Any())
                    return;

                if (!(sender is Syncfusion.Windows.Tools.Controls.ColorPickerPalette colorPicker))
                    return;

                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(null, LigacoesVisuaisSelecionadas, AtributoVisual.CorLigacao);
                foreach (var lig in LigacoesVisuaisSelecionadas)
                {
                    lig.Ligacao.Cor = colorPicker.SelectedBrush;

                    // IsChecked is a nullable bool, so comparing it with true treats the
                    // indeterminate state like unchecked.
                    if (ucFormatarLigacao.cbCorUnica.IsChecked == true)
                    {
                        lig.Ligacao.CorContornoSetas = colorPicker.SelectedBrush;
                        lig.Ligacao.CorPreenchimentoSetas = colorPicker.SelectedBrush;
                        // The arrow palettes are set inside the loop, once per selected link, each
                        // time with the same brush.
                        ucFormatarLigacao.cppCorLinhaSeta.SelectedBrush = colorPicker.SelectedBrush;
                        ucFormatarLigacao.cppCorPreenchimentoSeta.SelectedBrush = colorPicker.SelectedBrush;
                    }
                    lig.Desenhar(false);
                }
                Board.Editado = true;
                // Leaves the flag set for the next handler that checks it. The arrow palettes'
                // brush-changed handlers check it too, so whichever checking handler runs next is
                // the one that clears it.
                AlterandoCorPelaRibbon = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Command path for the link colour. It makes the same writes as the brush-changed handler,
        /// including the single-colour copy to the arrows, but takes the brush from the command
        /// argument.
        /// </summary>
        private void CppCorLigacao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (AlterandoCorPelaRibbon)
                {
                    AlterandoCorPelaRibbon = false;
                    return;
                }

                var LigacoesVisuaisSelecionadas = Board.GetLigacoesVisuaisSelecionadas(true);

                if (!LigacoesVisuaisSelecionadas.Any())
                    return;

                if (e.Parameter is Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)
                {
                    Board.DesfazerRefazer.AddAcaoVisual(null, LigacoesVisuaisSelecionadas, AtributoVisual.CorLigacao);
                    foreach (var lig in LigacoesVisuaisSelecionadas)
                    {
                        // The argument's Brush is cast to the WPF Brush type before being stored
                        // on each link.
                        lig.Ligacao.Cor = (Brush)((Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)e.Parameter).Brush;
                        if (ucFormatarLigacao.cbCorUnica.IsChecked == true)
                        {
                            lig.Ligacao.CorContornoSetas = (Brush)((Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)e.Parameter).Brush;
                            lig.Ligacao.CorPreenchimentoSetas = (Brush)((Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)e.Parameter).Brush;
                            ucFormatarLigacao.cppCorLinhaSeta.SelectedBrush = (Brush)((Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)e.Parameter).Brush;
                            ucFormatarLigacao.cppCorPreenchimentoSeta.SelectedBrush = (Brush)((Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)e.Parameter).Brush;
                        }
                        lig.Desenhar(false);
                    }
                }
                Board.Editado = true;
                AlterandoCorPelaRibbon = false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Brush-changed path for the arrow outline colour. Unlike the shape and link-colour
        /// brush-changed handlers, it checks AlterandoCorPelaRibbon first: if the flag is still
        /// set, this change only clears it and is not applied to the links.
        /// </summary>
        private void CppCorLinhaSetaLigacao_SelectedBrushChanged(object sender, Syncfusion.Windows.Tools.Controls.SelectedBrushChangedEventArgs e)
        {
            try
            {
                if (AlterandoCorPelaRibbon)
                {
                    AlterandoCorPelaRibbon = false;
                    return;
                }

                var LigacoesVisuaisSelecionadas = Board.GetLigacoesVisuaisSelecionadas(true);

                if (!LigacoesVisuaisSelecionadas.Any())
                    return;

                if (!(sender is Syncfusion.Windows.Tools.Controls.ColorPickerPalette colorPicker))
                    return;

                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(null, LigacoesVisuaisSelecionadas, AtributoVisual.CorContornoSetaLigacao);
                foreach (var lig in LigacoesVisuaisSelecionadas)
                {
                    lig.Ligacao.CorContornoSetas = colorPicker.SelectedBrush;
                    // With solid arrows checked, the fill follows the outline colour and the fill
                    // palette is moved to match; otherwise only the outline changes.
                    if (ucFormatarLigacao.cbSetaSolida.IsChecked == true)
                    {
                        lig.Ligacao.CorPreenchimentoSetas = colorPicker.SelectedBrush;
                        ucFormatarLigacao.cppCorPreenchimentoSeta.SelectedBrush = colorPicker.SelectedBrush;
                    }
                    lig.Desenhar(false);
                }
                Board.Editado = true;
                AlterandoCorPelaRibbon = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Command path for the arrow outline colour, with the same solid-arrow rule as the
        /// brush-changed handler.
        /// </summary>
        private void CppCorLinhaSetaLigacao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (AlterandoCorPelaRibbon)
                {
                    AlterandoCorPelaRibbon = false;
                    return;
                }

                var LigacoesVisuaisSelecionadas = Board.GetLigacoesVisuaisSelecionadas(true);

                if (!LigacoesVisuaisSelecionadas.Any())
                    return;

                if (e.Parameter is Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)
                {
                    Board.DesfazerRefazer.AddAcaoVisual(null, LigacoesVisuaisSelecionadas, AtributoVisual.CorContornoSetaLigacao);
                    foreach (var lig in LigacoesVisuaisSelecionadas)
                    {
                        lig.Ligacao.CorContornoSetas = (Brush)((Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)e.Parameter).Brush;
                        if (ucFormatarLigacao.cbSetaSolida.IsChecked == true)
                        {
                            lig.Ligacao.CorPreenchimentoSetas = (Brush)((Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)e.Parameter).Brush;
                            ucFormatarLigacao.cppCorPreenchimentoSeta.SelectedBrush = (Brush)((Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)e.Parameter).Brush;
                        }
                        lig.Desenhar(false);
                    }
                }
                Board.Editado = true;
                AlterandoCorPelaRibbon = false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Brush-changed path for the arrow fill. Like the arrow-outline handler, it first consumes
        /// a pending AlterandoCorPelaRibbon instead of applying the brush.
        /// </summary>
        private void CppCorPreenchimentoSetaLigacao_SelectedBrushChanged(object sender, Syncfusion.Windows.Tools.Controls.SelectedBrushChangedEventArgs e)
        {
            try
            {
                if (AlterandoCorPelaRibbon)
                {
                    AlterandoCorPelaRibbon = false;
                    return;
                }

                var LigacoesVisuaisSelecionadas = Board.GetLigacoesVisuaisSelecionadas(true);

                if (!LigacoesVisuaisSelecionadas.Any())
                    return;

                if (!(sender is Syncfusion.Windows.Tools.Controls.ColorPickerPalette colorPicker))
                    return;

                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(null, LigacoesVisuaisSelecionadas, AtributoVisual.CorFundoSetaLigacao);
                foreach (var lig in LigacoesVisuaisSelecionadas)
                {
                    // Only the fill is changed here; this handler reads neither the solid-arrow
                    // box nor the single-colour box.
                    lig.Ligacao.CorPreenchimentoSetas = colorPicker.SelectedBrush;
                    lig.Desenhar(false);
                }
                Board.Editado = true;
                AlterandoCorPelaRibbon = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Command path for the arrow fill; it records CorFundoSetaLigacao and writes only
        /// CorPreenchimentoSetas.
        /// </summary>
        private void CppCorPreenchimentoSetaLigacao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (AlterandoCorPelaRibbon)
                {
                    AlterandoCorPelaRibbon = false;
                    return;
                }

                var LigacoesVisuaisSelecionadas = Board.GetLigacoesVisuaisSelecionadas(true);

                if (!LigacoesVisuaisSelecionadas.Any())
                    return;

                if (e.Parameter is Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)
                {
                    Board.DesfazerRefazer.AddAcaoVisual(null, LigacoesVisuaisSelecionadas, AtributoVisual.CorFundoSetaLigacao);
                    foreach (var lig in LigacoesVisuaisSelecionadas)
                    {
                        lig.Ligacao.CorPreenchimentoSetas = (Brush)((Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)e.Parameter).Brush;
                        lig.Desenhar(false);
                    }
                }
                Board.Editado = true;
                AlterandoCorPelaRibbon = false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Keeps the arrow palettes in step with the single-colour box. It reads IsChecked itself,
        /// so the same body handles the box being on or off.
        /// </summary>
        private void CbCorUnicaLigacao_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Single colour on: the arrows take the link colour, so solid is forced on and
                // both arrow palettes are disabled and dimmed to half opacity.
                if (ucFormatarLigacao.cbCorUnica.IsChecked == true)
                {
                    ucFormatarLigacao.cbSetaSolida.IsChecked = true;
                    ucFormatarLigacao.cbSetaSolida.Opacity = 1;
                    ucFormatarLigacao.cppCorLinhaSeta.IsEnabled = false;
                    ucFormatarLigacao.cppCorLinhaSeta.Opacity = 0.5;
                    ucFormatarLigacao.cppCorPreenchimentoSeta.IsEnabled = false;
                    ucFormatarLigacao.cppCorPreenchimentoSeta.Opacity = 0.5;
                }
                else
                {
                    // Single colour off with solid on: the outline palette can be used again,
                    // while the fill palette stays disabled because the fill follows the outline.
                    if (ucFormatarLigacao.cbSetaSolida.IsChecked == true)
                    {
                        ucFormatarLigacao.cppCorLinhaSeta.IsEnabled = true;
                        ucFormatarLigacao.cppCorLinhaSeta.Opacity = 1;
                        ucFormatarLigacao.cppCorPreenchimentoSeta.IsEnabled = false;
                        ucFormatarLigacao.cppCorPreenchimentoSeta.Opacity = 0.5;
                    }
                    else
                    {
                        // Neither box is checked, so both arrow colours can be picked separately.
                        ucFormatarLigacao.cppCorLinhaSeta.IsEnabled = true;
                        ucFormatarLigacao.cppCorLinhaSeta.Opacity = 1;
                        ucFormatarLigacao.cppCorPreenchimentoSeta.IsEnabled = true;
                        ucFormatarLigacao.cppCorPreenchimentoSeta.Opacity = 1;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Enables or disables the arrow fill palette from the solid-arrow box, and keeps the
        /// single-colour box consistent with it.
        /// </summary>
        private void CbCorSolidaSetaLigacao_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Solid on: the fill follows the outline colour, so its palette is disabled; the
                // outline palette's state is left as it was.
                if (ucFormatarLigacao.cbSetaSolida.IsChecked == true)
                {
                    ucFormatarLigacao.cppCorPreenchimentoSeta.IsEnabled = false;
                    ucFormatarLigacao.cppCorPreenchimentoSeta.Opacity = 0.5;
                }
                else
                {
                    // Checking single colour forces solid on, so turning solid off here also turns
                    // single colour off to keep that pairing.
                    if (ucFormatarLigacao.cbCorUnica.IsChecked == true)
                        ucFormatarLigacao.cbCorUnica.IsChecked = false;
                    ucFormatarLigacao.cppCorLinhaSeta.IsEnabled = true;
                    ucFormatarLigacao.cppCorLinhaSeta.Opacity = 1;
                    ucFormatarLigacao.cppCorPreenchimentoSeta.IsEnabled = true;
                    ucFormatarLigacao.cppCorPreenchimentoSeta.Opacity = 1;
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Changes the direction of the selected links to the value held in the chosen item's Tag.
        /// </summary>
        private void CbDirecaoLigacao_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Unlike the other handlers, while AlterandoSelecaoBoard is true the whole change
                // is skipped, not just the undo record.
                if (AlterandoSelecaoBoard)
                    return;

                var LigacoesVisuaisSelecionadas = Board.GetLigacoesVisuaisSelecionadas(true);
                
                if (!LigacoesVisuaisSelecionadas.Any())
                    return;

                var comboBox = sender as ComboBox;
                
                if (comboBox == null)
                    return;

                ComboBoxItem selectedComboBoxItem = comboBox.SelectedItem as ComboBoxItem;
                
                if (selectedComboBoxItem == null)
                    return;

                // Undo is recorded before AlterarDirecao changes the links.
                Board.DesfazerRefazer.AddAcaoVisual(null, LigacoesVisuaisSelecionadas, AtributoVisual.DirecaoLigacao);

                // The Tag is turned into a string with ToString; an item whose Tag is null throws
                // NullReferenceException, which the catch shows as an error after the undo step
                // has been added.
                AlterarDirecao(LigacoesVisuaisSelecionadas, selectedComboBoxItem.Tag.ToString());

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sets link thickness from the slider and mirrors the slider value into the thickness text
        /// box.
        /// </summary>
        private void SldEspessuraLigacao_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                var LigacoesVisuaisSelecionadas = Board.GetLigacoesVisuaisSelecionadas(true);

                if (!LigacoesVisuaisSelecionadas.Any())
                    return;

                var slider = sender as Slider;
                if (slider == null)
                    return;

                // This runs only when a link is selected, but before the AlterandoSelecaoBoard
                // check, so the text follows the slider even when no undo step is recorded.
                ucFormatarLigacao.txtEspessuraLigacao.Text = slider.Value.ToString();


                if(!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(null, LigacoesVisuaisSelecionadas, AtributoVisual.EspessuraLigacao);
                foreach (var lig in LigacoesVisuaisSelecionadas)
                {
                    // The cast truncates the fraction: a slider value of 2.7 gives thickness 2 on
                    // every selected link.
                    lig.Ligacao.Espessura = (int)slider.Value;
                    lig.Desenhar(false);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region ESPECIFICAÇÕES ESPECÍFICAS (MENSAGEM DE LIGAÇÃO)
        
        /// <summary>
        /// Lowers by one the distance kept between the selected links and their entities, taking
        /// the current value from the distance text box.
        /// </summary>
        private void btnMenosDistanciaEntidade_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Text that is not an integer throws FormatException here, before anything
                // changes, and the catch shows it as an error.
                int distancia = Convert.ToInt32(ucFormatarLigacaoDistancias.txtDistanciaEntidades.Text);

                // The decrement stops at zero: 5 becomes 4, 1 becomes 0 and 0 stays 0; a negative
                // value typed in is left as it is.
                if (distancia > 0)
                    distancia--;

                // The text box is rewritten before the selection is checked, so the displayed
                // value drops even when no link is selected.
                ucFormatarLigacaoDistancias.txtDistanciaEntidades.Text = distancia.ToString();

                var LigacoesVisuaisSelecionadas = Board.GetLigacoesVisuaisSelecionadas(true);
                
                if (!LigacoesVisuaisSelecionadas.Any())
                    return;

                // Undo is recorded for the selected links only, with no AlterandoSelecaoBoard
                // check.
                Board.DesfazerRefazer.AddAcaoVisual(null, LigacoesVisuaisSelecionadas, AtributoVisual.DistanciaEntidadesLigacao);
                
                foreach (var lig in LigacoesVisuaisSelecionadas)
                {
                    lig.DistanciaDasEntidades = distancia;
                    lig.Desenhar(false);

                    //Se tem alguma ligação entre as mesmas entidades a aplica também
                    foreach (var ligDuplicada in LigacaoVisualHelper.GetLigacoesMesmasEntidades(lig).Where(lig => !lig.Selecionado && lig.DistanciaDasEntidades != distancia))
                    {
                        // Only unselected links whose distance differs are touched here, since the
                        // selected ones are set by the outer loop. These links are not in the list
                        // handed to the undo action above.
                        ligDuplicada.DistanciaDasEntidades = distancia;
                        ligDuplicada.Desenhar(false);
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
        #endregion
    }
}
