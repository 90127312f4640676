using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Input;
using Syncfusion.Windows.Tools.Controls;
using _solrezo.Caseboard.Entities;
using Syncfusion.SfSkinManager;
using System.Linq;
using _solrezo.Caseboard.DAL;
using Syncfusion.Windows.Shared;
using System.ComponentModel;
using System.Windows.Media;
using Syncfusion.UI.Xaml.Grid;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AnaliseDeVinculos : ChromelessWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Applies the palette's SelectedBrush as CorIcone of each selected entity, then sets
        /// AlterandoCorPelaRibbon so that an Executed handler running with the flag still set
        /// returns without applying or recording the colour a second time.
        /// </summary>
        private void CppCorOutlineEntidade_SelectedBrushChanged(object sender, Syncfusion.Windows.Tools.Controls.SelectedBrushChangedEventArgs e)
        {
            try
            {
                // While _executarAcoes is false the handler returns at once, so control changes
                // made in that state neither touch the board nor add undo entries.
                if (!_executarAcoes)
                    return;

                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                // Returning before AddAcaoVisual means an empty selection never produces an undo
                // entry.
                if (!entidadesDestacadas.Any())
                    return;

                // The brush is read from the sender, so only a ColorPickerPalette sender has any
                // effect; any other sender ends the handler with nothing changed.
                Syncfusion.Windows.Tools.Controls.ColorPickerPalette elemento = sender as Syncfusion.Windows.Tools.Controls.ColorPickerPalette;
                if (elemento == null)
                    return;

                // When AlterandoSelecaoBoard is true the colour is still applied to every entity,
                // but no undo entry is added. The entry is added before the loop, while the
                // entities still hold their previous colour.
                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesDestacadas, null, AtributoVisual.CorIconeEntidade);

                foreach (var eVisual in entidadesDestacadas)
                {
                    eVisual.CorIcone = elemento.SelectedBrush;
                    // IniciarVisual runs after the property is set and before Desenhar, so the
                    // redraw works from the new brush.
                    eVisual.IniciarVisual();
                    eVisual.Desenhar();
                }

                // Board.Editado is set only after every entity has been redrawn; an exception
                // inside the loop skips both this and the flag below.
                Board.Editado = true;

                // Stays set until an Executed handler next runs; that call sees true, clears it
                // and returns.
                AlterandoCorPelaRibbon = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Command path of the same palette. It applies the brush carried by the command parameter
        /// unless AlterandoCorPelaRibbon shows a SelectedBrushChanged handler already did. Example:
        /// if a pick first raises SelectedBrushChanged, that sets CorIcone and the flag; an
        /// Executed call after it clears the flag and returns, leaving one undo entry instead of
        /// two.
        /// </summary>
        private void CppCorOutlineEntidade_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                // The early return consumes the flag, so only the one Executed call after a
                // SelectedBrushChanged is skipped; a later command, finding the flag false,
                // applies its own brush.
                if (AlterandoCorPelaRibbon)
                {
                    AlterandoCorPelaRibbon = false;
                    return;
                }

                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidadesDestacadas.Any())
                    return;

                // Only a ColorSelectedCommandArgs parameter carries a brush. Any other parameter
                // records no undo step and changes nothing, yet the board is still marked edited
                // and the flag is still cleared below.
                if (e.Parameter is Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)
                {
                    // Unlike the SelectedBrushChanged path, this undo entry is added whatever
                    // AlterandoSelecaoBoard holds.
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesDestacadas, null, AtributoVisual.CorIconeEntidade);

                    foreach (var eVisual in entidadesDestacadas)
                    {
                        eVisual.CorIcone = ((Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)e.Parameter).Brush;
                        eVisual.IniciarVisual();
                        eVisual.Desenhar();
                    }
                }

                Board.Editado = true;

                // Clearing the flag here means the command handler that runs next for this control
                // applies its own colour.
                AlterandoCorPelaRibbon = false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same steps as CppCorOutlineEntidade_SelectedBrushChanged: the palette brush goes to
        /// CorIcone, a CorIconeEntidade undo entry is added unless AlterandoSelecaoBoard is set,
        /// and AlterandoCorPelaRibbon is raised.
        /// </summary>
        private void CppCorMonocromaticaEntidade_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidadesDestacadas.Any())
                    return;

                Syncfusion.Windows.Tools.Controls.ColorPickerPalette elemento = sender as Syncfusion.Windows.Tools.Controls.ColorPickerPalette;
                if (elemento == null)
                    return;

                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesDestacadas, null, AtributoVisual.CorIconeEntidade);

                foreach (var eVisual in entidadesDestacadas)
                {
                    eVisual.CorIcone = elemento.SelectedBrush;
                    eVisual.IniciarVisual();
                    eVisual.Desenhar();
                }

                Board.Editado = true;
                // AlterandoCorPelaRibbon is one member shared by every palette here, so the next
                // Executed handler of any palette, not only this one, sees it and clears it.
                AlterandoCorPelaRibbon = true;

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Command path paired with CppCorMonocromaticaEntidade_SelectedBrushChanged; a parameter
        /// of type ColorSelectedCommandArgs supplies the brush for CorIcone, with the undo entry
        /// added before any entity changes.
        /// </summary>
        private void CppCorMonocromaticaEntidade_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                // Returning while the flag is set keeps a brush already applied by a
                // SelectedBrushChanged handler from being applied and recorded again.
                if (AlterandoCorPelaRibbon)
                {
                    AlterandoCorPelaRibbon = false;
                    return;
                }

                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidadesDestacadas.Any())
                    return;

                // The parameter type is tested once here and the parameter is cast again inside
                // the loop for each entity; the cast cannot fail after this test.
                if (e.Parameter is Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)
                {
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesDestacadas, null, AtributoVisual.CorIconeEntidade);

                    foreach (var eVisual in entidadesDestacadas)
                    {
                        eVisual.CorIcone = ((Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)e.Parameter).Brush;
                        eVisual.IniciarVisual();
                        eVisual.Desenhar();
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
        /// Returns each selected entity to default formatting. Every type gets highlight off,
        /// display proportion 1 and label shown, then defaults by TipoDeEntidade. Geometric shapes
        /// get a black outline, white centre and thickness 1; event boxes a black solid line of
        /// thickness 1 on white; theme lines a black solid line of thickness 3 with a triangle
        /// start, square end and span Tudo. Other types get only the common resets.
        /// </summary>
        private void btnRestaurarPadraoVisualEntidade_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidadesDestacadas.Any())
                    return;

                foreach (var eVisual in entidadesDestacadas)
                {
                    eVisual.Destacado = false;

                    eVisual.ProporcaoImagemExibicao = 1;
                    eVisual.ExibirEtiqueta = true;

                    if (eVisual.TipoDeEntidade == TipoEntidade.FormaGeometrica)
                    {
                        eVisual.CorContornoFormaGeometrica = Brushes.Black;
                        eVisual.CorCentroFormaGeometrica = Brushes.White;
                        eVisual.EspessuraLinhaFormaGeometrica = 1;

                        // The shape is read back from the model's FormaSimplificada text: only the
                        // exact strings Circulo, Quadrado and Triangulo map to a shape, and any
                        // other value, null included, falls to default and leaves FormaGeometrica
                        // as it is.
                        switch (eVisual.Entidade.EntidadeModelo.FormaSimplificada)
                        {
                            case "Circulo":
                                eVisual.FormaGeometrica = FormaSimplificada.Circulo;
                                break;

                            case "Quadrado":
                                eVisual.FormaGeometrica = FormaSimplificada.Quadrado;
                                break;

                            case "Triangulo":
                                eVisual.FormaGeometrica = FormaSimplificada.Triangulo;
                                break;

                            default:
                                break;
                        }
                    }
                    else if (eVisual.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
                    {
                        eVisual.CorLinhaCaixaDeEvento = Brushes.Black;
                        eVisual.CorBackgroundCaixaDeEvento = Brushes.White;
                        eVisual.EspessuraLinhaCaixaDeEvento = 1;
                        eVisual.EstiloLinhaCaixaDeEvento = EstiloLinha.LinhaCheia;
                    }
                    else if (eVisual.TipoDeEntidade == TipoEntidade.LinhaDeTema)
                    {
                        eVisual.CorLinhaDeTema = Brushes.Black;
                        eVisual.EspessuraLinhaDeTema = 3;
                        eVisual.EstiloLinhaDeTema = EstiloLinha.LinhaCheia;
                        eVisual.FormaInicioLinhaDeTema = FormaTerminacaoLinhaDeTema.Triangulo;
                        eVisual.FormaFimLinhaDeTema = FormaTerminacaoLinhaDeTema.Quadrado;
                        eVisual.AbrangenciaDaLinhaDeTema = AbrangenciaLinhaDeTema.Tudo;
                    }

                    // Rebuild and redraw only after all properties above are set, then redraw each
                    // of the entity's LigacoesVisuais with Desenhar(false) after the entity
                    // itself.
                    eVisual.IniciarVisual();
                    eVisual.Desenhar();

                    foreach (var ligacaoVisual in eVisual.LigacoesVisuais)
                    {
                        ligacaoVisual.Desenhar(false);
                    }
                }

                Board.Editado = true;

                // SelecaoAlterada is called once, after every entity has been reset and redrawn.
                SelecaoAlterada();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sets the highlight shape of each selected entity from the DestaquesCBB chosen in the
        /// combo box, switching highlight on where it was off.
        /// </summary>
        private void CbFormaDestaqueEntidade_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidadesDestacadas.Any())
                    return;

                ComboBox elemento = sender as ComboBox;
                if (elemento == null)
                    return;

                // SelectedItem is null when the combo has no selection, for example after
                // SelectedIndex is set to -1; the check below turns that change into a no-op.
                var item = elemento.SelectedItem as DestaquesCBB;

                if (item == null)
                    return;

                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesDestacadas, null, AtributoVisual.EstiloDestaqueEntidade);

                foreach (var eVisual in entidadesDestacadas)
                {
                    // Only entities not yet highlighted take the colour currently in
                    // ucFormatarDestaqueEntidade.cppCorDestaque; an entity already highlighted
                    // keeps its CorDestaque and only its shape changes.
                    if (!eVisual.Destacado)
                    {
                        eVisual.CorDestaque = ucFormatarDestaqueEntidade.cppCorDestaque.SelectedBrush;
                        eVisual.Destacado = true;
                    }

                    // The name is the prefix plus the text of item.destaque; for instance a
                    // destaque whose text is Circulo gives Destaque_Circulo.
                    eVisual.NomeDestaque = "Destaque_" + item.destaque;

                    eVisual.IniciarVisual();
                    eVisual.Desenhar();

                    // As in the restore handler, the links are redrawn after the entity, each with
                    // Desenhar(false).
                    foreach (var ligacaoVisual in eVisual.LigacoesVisuais)
                    {
                        ligacaoVisual.Desenhar(false);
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
        /// Writes the palette brush to CorDestaque of each selected entity. Destacado is left as it
        /// is, so the brush is stored whether or not the entity is highlighted.
        /// </summary>
        private void CppCorDestaqueEntidade_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidadesDestacadas.Any())
                    return;

                Syncfusion.Windows.Tools.Controls.ColorPickerPalette elemento = sender as Syncfusion.Windows.Tools.Controls.ColorPickerPalette;
                if (elemento == null)
                    return;

                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesDestacadas, null, AtributoVisual.CorDestaqueEntidade);

                foreach (var eVisual in entidadesDestacadas)
                {
                    eVisual.CorDestaque = elemento.SelectedBrush;
                    eVisual.IniciarVisual();
                    eVisual.Desenhar();
                }

                Board.Editado = true;

                // Sets the shared flag so that the next Executed call returns without applying
                // this colour again.
                AlterandoCorPelaRibbon = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Command path for the highlight colour. If no SelectedBrushChanged handler left the flag
        /// set, the brush in a ColorSelectedCommandArgs parameter becomes CorDestaque of each
        /// selected entity after an undo entry is added.
        /// </summary>
        private void CppCorDestaqueEntidade_Executed(object sender, ExecutedRoutedEventArgs e)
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

                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidadesDestacadas.Any())
                    return;

                if (e.Parameter is Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)
                {
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesDestacadas, null, AtributoVisual.CorDestaqueEntidade);

                    foreach (var eVisual in entidadesDestacadas)
                    {
                        eVisual.CorDestaque = ((Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)e.Parameter).Brush;
                        eVisual.IniciarVisual();
                        eVisual.Desenhar();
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
        /// Turns highlight off for every selected entity and clears the highlight-shape combo. The
        /// undo entry, under DestacarEntidade, is added whatever AlterandoSelecaoBoard holds.
        /// </summary>
        private void btnRemoverDestaqueEntidade_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidadesDestacadas.Any())
                    return;

                Board.DesfazerRefazer.AddAcaoVisual(entidadesDestacadas, null, AtributoVisual.DestacarEntidade);

                foreach (var eVisual in entidadesDestacadas)
                {
                    eVisual.Destacado = false;
                    eVisual.IniciarVisual();
                    eVisual.Desenhar();

                    foreach (var ligacaoVisual in eVisual.LigacoesVisuais)
                    {
                        ligacaoVisual.Desenhar(false);
                    }
                }

                // Leaves no shape selected once highlight is off. If this change raises
                // CbFormaDestaqueEntidade_SelectionChanged, the null SelectedItem makes it return,
                // so highlight is not switched back on.
                ucFormatarDestaqueEntidade.cbFormasDestaques.SelectedIndex = -1;

                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Applies the EstiloLinha of the selected EstiloDeLinha item as EstiloLinhaDeTema. No
        /// TipoDeEntidade test is made, so every selected entity gets the value.
        /// </summary>
        private void CbEstiloLinhaDeTema_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidadesDestacadas.Any())
                    return;

                ComboBox elemento = sender as ComboBox;
                if (elemento == null)
                    return;

                var item = elemento.SelectedItem as EstiloDeLinha;

                if (item == null)
                    return;

                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesDestacadas, null, AtributoVisual.EstiloLinhaDeTema);

                foreach (var eVisual in entidadesDestacadas)
                {
                    eVisual.EstiloLinhaDeTema = item.EstiloLinha;

                    eVisual.IniciarVisual();
                    eVisual.Desenhar();
                }

                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Theme-line colour through the palette, with the same flag and undo rules as the other
        /// SelectedBrushChanged handlers, recorded under AtributoVisual.CorLinhaDeTema.
        /// </summary>
        private void CppCorLinhaDeTema_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidadesDestacadas.Any())
                    return;

                Syncfusion.Windows.Tools.Controls.ColorPickerPalette elemento = sender as Syncfusion.Windows.Tools.Controls.ColorPickerPalette;
                if (elemento == null)
                    return;

                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesDestacadas, null, AtributoVisual.CorLinhaDeTema);

                foreach (var eVisual in entidadesDestacadas)
                {
                    eVisual.CorLinhaDeTema = elemento.SelectedBrush;
                    eVisual.IniciarVisual();
                    eVisual.Desenhar();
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
        /// Applies a ColorSelectedCommandArgs brush as CorLinhaDeTema unless the shared flag shows
        /// a SelectedBrushChanged handler already applied the pick.
        /// </summary>
        private void CppCorLinhaDeTema_Executed(object sender, ExecutedRoutedEventArgs e)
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

                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidadesDestacadas.Any())
                    return;

                if (e.Parameter is Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)
                {
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesDestacadas, null, AtributoVisual.CorLinhaDeTema);

                    foreach (var eVisual in entidadesDestacadas)
                    {
                        eVisual.CorLinhaDeTema = ((Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)e.Parameter).Brush;
                        eVisual.IniciarVisual();
                        eVisual.Desenhar();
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
        /// Maps the chosen DestaquesCBB to the start shape of each selected entity: Triangulo,
        /// Circulo and Quadrado map to the terminal shape of the same name and any other destaque
        /// to Nenhum.
        /// </summary>
        private void CbTerminacaoEsquerdaLinhaDeTema_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidadesDestacadas.Any())
                    return;

                ComboBox elemento = sender as ComboBox;
                if (elemento == null)
                    return;

                var item = elemento.SelectedItem as DestaquesCBB;

                if (item == null)
                    return;

                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesDestacadas, null, AtributoVisual.FormaTerminalEsquerdoLinhaDeTema);

                foreach (var eVisual in entidadesDestacadas)
                {
                    // Example: a destaque of DestaquesPadrao.Quadrado sets FormaInicioLinhaDeTema
                    // to Quadrado; a value outside the three cases sets Nenhum.
                    switch (item.destaque)
                    {
                        case DestaquesPadrao.Triangulo:
                            eVisual.FormaInicioLinhaDeTema = FormaTerminacaoLinhaDeTema.Triangulo;
                            break;
                        case DestaquesPadrao.Circulo:
                            eVisual.FormaInicioLinhaDeTema = FormaTerminacaoLinhaDeTema.Círculo;
                            break;
                        case DestaquesPadrao.Quadrado:
                            eVisual.FormaInicioLinhaDeTema = FormaTerminacaoLinhaDeTema.Quadrado;
                            break;
                        default:
                            eVisual.FormaInicioLinhaDeTema = FormaTerminacaoLinhaDeTema.Nenhum;
                            break;
                    }

                    eVisual.IniciarVisual();
                    eVisual.Desenhar();
                }

                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same mapping as the left-end handler, but written to FormaFimLinhaDeTema and recorded
        /// under FormaTerminalDireitoLinhaDeTema.
        /// </summary>
        private void CbTerminacaoDireitaLinhaDeTema_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidadesDestacadas.Any())
                    return;

                ComboBox elemento = sender as ComboBox;
                if (elemento == null)
                    return;

                var item = elemento.SelectedItem as DestaquesCBB;

                if (item == null)
                    return;

                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesDestacadas, null, AtributoVisual.FormaTerminalDireitoLinhaDeTema);

                foreach (var eVisual in entidadesDestacadas)
                {
                    switch (item.destaque)
                    {
                        case DestaquesPadrao.Triangulo:
                            eVisual.FormaFimLinhaDeTema = FormaTerminacaoLinhaDeTema.Triangulo;
                            break;
                        case DestaquesPadrao.Circulo:
                            eVisual.FormaFimLinhaDeTema = FormaTerminacaoLinhaDeTema.Círculo;
                            break;
                        case DestaquesPadrao.Quadrado:
                            eVisual.FormaFimLinhaDeTema = FormaTerminacaoLinhaDeTema.Quadrado;
                            break;
                        default:
                            eVisual.FormaFimLinhaDeTema = FormaTerminacaoLinhaDeTema.Nenhum;
                            break;
                    }

                    eVisual.IniciarVisual();
                    eVisual.Desenhar();
                }

                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sets EspessuraLinhaDeTema from the content of the chosen ComboBoxItem and also redraws
        /// each entity's links.
        /// </summary>
        private void CbEspessuraLinhaDeTema_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidadesDestacadas.Any())
                    return;

                ComboBox elemento = sender as ComboBox;
                if (elemento == null)
                    return;

                var item = elemento.SelectedItem as ComboBoxItem;
                if (item == null)
                    return;

                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesDestacadas, null, AtributoVisual.EspessuraLinhaDeTema);

                foreach (var eVisual in entidadesDestacadas)
                {
                    // Convert.ToInt32 turns content "5" into thickness 5 and null content into 0;
                    // text that is not an integer throws FormatException, which the catch below
                    // shows in a message box.
                    eVisual.EspessuraLinhaDeTema = (Convert.ToInt32(item.Content));
                    eVisual.IniciarVisual();
                    eVisual.Desenhar();

                    foreach (var liggacaoVisual in eVisual.LigacoesVisuais)
                    {
                        liggacaoVisual.Desenhar(false);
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
        /// Chooses AbrangenciaDaLinhaDeTema by the combo's SelectedIndex, not by the item's
        /// content, so the item order in the combo must match the mapping: 0 Tudo, 1 TudoAEsquerda,
        /// 2 TudoADireita, 3 SomenteLigacoesDiretas.
        /// </summary>
        private void CbAbrangenciaLinhaDeTema_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidadesDestacadas.Any())
                    return;

                ComboBox elemento = sender as ComboBox;
                if (elemento == null)
                    return;

                // The item is only checked for presence; its content plays no part in the choice.
                var item = elemento.SelectedItem as ComboBoxItem;
                if (item == null)
                    return;

                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesDestacadas, null, AtributoVisual.AbrangenciaLinhaDeTema);

                foreach (var eVisual in entidadesDestacadas)
                {
                    // Example: index 2 gives TudoADireita; an index of 4 or more falls to the
                    // default and gives Tudo, the same as index 0.
                    switch (elemento.SelectedIndex)
                    {
                        case 0:
                            eVisual.AbrangenciaDaLinhaDeTema = AbrangenciaLinhaDeTema.Tudo;
                            break;
                        case 1:
                            eVisual.AbrangenciaDaLinhaDeTema = AbrangenciaLinhaDeTema.TudoAEsquerda;
                            break;
                        case 2:
                            eVisual.AbrangenciaDaLinhaDeTema = AbrangenciaLinhaDeTema.TudoADireita;
                            break;
                        case 3:
                            eVisual.AbrangenciaDaLinhaDeTema = AbrangenciaLinhaDeTema.SomenteLigacoesDiretas;
                            break;
                        default:
                            eVisual.AbrangenciaDaLinhaDeTema = AbrangenciaLinhaDeTema.Tudo;
                            break;
                    }

                    eVisual.IniciarVisual();
                    eVisual.Desenhar();
                }

                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Event-box counterpart of CbEstiloLinhaDeTema_SelectionChanged: the EstiloLinha of the
        /// selected EstiloDeLinha becomes EstiloLinhaCaixaDeEvento of every selected entity, with
        /// no type test.
        /// </summary>
        private void CbEstiloLinhaCaxaDeEvento_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidadesDestacadas.Any())
                    return;

                ComboBox elemento = sender as ComboBox;
                if (elemento == null)
                    return;

                var item = elemento.SelectedItem as EstiloDeLinha;

                if (item == null)
                    return;

                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesDestacadas, null, AtributoVisual.EstiloLinhaCaixaDeEvento);

                foreach (var eVisual in entidadesDestacadas)
                {
                    eVisual.EstiloLinhaCaixaDeEvento = item.EstiloLinha;

                    eVisual.IniciarVisual();
                    eVisual.Desenhar();
                }

                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Writes the palette brush to CorLinhaCaixaDeEvento and sets the shared flag, under the
        /// same undo rule as the other palette handlers.
        /// </summary>
        private void CppCorLinhaCaixaDeEvento_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidadesDestacadas.Any())
                    return;

                Syncfusion.Windows.Tools.Controls.ColorPickerPalette elemento = sender as Syncfusion.Windows.Tools.Controls.ColorPickerPalette;
                if (elemento == null)
                    return;

                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesDestacadas, null, AtributoVisual.CorLinhaCaixaDeEvento);

                foreach (var eVisual in entidadesDestacadas)
                {
                    eVisual.CorLinhaCaixaDeEvento = elemento.SelectedBrush;
                    eVisual.IniciarVisual();
                    eVisual.Desenhar();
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
        /// Command path for the event-box line colour; it is skipped once when the shared flag is
        /// set, and otherwise applies a ColorSelectedCommandArgs brush after adding an undo entry.
        /// </summary>
        private void CppCorLinhaCaixaDeEvento_Executed(object sender, ExecutedRoutedEventArgs e)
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

                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidadesDestacadas.Any())
                    return;

                if (e.Parameter is Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)
                {
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesDestacadas, null, AtributoVisual.CorLinhaCaixaDeEvento);

                    foreach (var eVisual in entidadesDestacadas)
                    {
                        eVisual.CorLinhaCaixaDeEvento = ((Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)e.Parameter).Brush;
                        eVisual.IniciarVisual();
                        eVisual.Desenhar();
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
        /// Fill colour of event boxes: the palette brush goes to CorBackgroundCaixaDeEvento,
        /// recorded under AtributoVisual.CorFundoCaixaDeEvento.
        /// </summary>
        private void CppCorFundoCaixaDeEvento_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                List<EntidadeVisual> entidadesDestacadas = Board.GetEntidadesVisuaisSelecionadas();

                if (!entidadesDestacadas.Any())
                    return;

                Syncfusion.Windows.Tools.Controls.ColorPickerPalette elemento = sender as Syncfusion.Windows.Tools.Controls.ColorPickerPalette;
                if (elemento == null)
                    return;

                if (!AlterandoSelecaoBoard)
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesDestacadas, null, AtributoVisual.CorFundoCaixaDeEvento);

                foreach (var eVisual in entidadesDestacadas)
                {
                    eVisual.CorBackgroundCaixaDeEvento = elemento.SelectedBrush;
                    eVisual.IniciarVisual();
                    eVisual.Desenhar();
                }

                Board.Editado = true;
                // The flag is left set for whichever Executed handler runs next, as with the other
                // palettes.
                AlterandoCorPelaRibbon = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

    }

}
