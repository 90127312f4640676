/*
 * Handles ribbon events of the map window. It shows or hides the label image on marker pins, and
 * applies font family, size, colour, bold, italic, underline, strikethrough and alignment to the
 * labels of the selected entities and links. It also opens the search, enrichment, import and
 * configuration windows. The formatting handlers share one pattern over the shared
 * entidadesSelecionadas and ligacoesSelecionadas collections: change one property on each item's
 * EtiquetaVisual, call FormatarTexto, rebuild the item (IniciarVisual for entities,
 * InserirEtiqueta for links), then pass it to the matching AtualizarEtiqueta method. The search,
 * enrichment and import launchers check login and then license, and clear tviCamadaImportacao,
 * before opening their window. Every handler catches any exception and reports its message in an
 * error box titled with the localized "Mapa" label.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using DlibDotNet;
using GMap.NET.WindowsPresentation;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Linq;
using System.Security.Policy;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class MapaMain
    {
        #region Eventos

        #region Rede

        /// <summary>
        /// Shows or hides the label image on the pins of marker layers when the checkbox changes.
        /// Only layers whose TipoCamada equals the text returned by Lang.Label("Marcador") are
        /// touched, so the match depends on the current language string. A sender that is not a
        /// CheckBox is ignored.
        /// </summary>
        private void CbMostrarEtiquetaEntidade_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is System.Windows.Controls.CheckBox s)
                {
                    // IsChecked is a nullable bool and only an explicit true shows the images. An
                    // indeterminate (null) state falls into the else branch and hides them, the
                    // same as false.
                    if (s.IsChecked == true)
                    {
                        foreach (Camada camada in lstCamadas)
                        {
                            if (camada.TipoCamada == Lang.Label("Marcador"))
                            {
                                foreach (GMapMarker g in camada.Marcadores)
                                {
                                    // Markers whose Tag is a Camada are skipped. Every other
                                    // marker in the layer is cast to UCPin, so each such marker is
                                    // expected to have a UCPin as its Shape.
                                    if (!(g.Tag is Camada))
                                    {
                                        ((UCPin)g.Shape).imgEtiqueta.Visibility = Visibility.Visible;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Collapsed is used rather than Hidden, so the hidden image also gives up
                        // its layout space inside the pin.
                        foreach (Camada camada in lstCamadas)
                        {
                            if (camada.TipoCamada == Lang.Label("Marcador"))
                            {
                                foreach (GMapMarker g in camada.Marcadores)
                                {
                                    if (!(g.Tag is Camada))
                                    {
                                        ((UCPin)g.Shape).imgEtiqueta.Visibility = Visibility.Collapsed;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception raised while walking the layers is reported here and not rethrown.
                // Markers already updated before the failure keep their new visibility.
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region Formatação de Fonte

        /// <summary>
        /// Applies the font family of the chosen ComboBoxItem to the labels of every selected
        /// entity and link. When both selections are empty the handler returns at once, so picking
        /// a font with nothing selected changes only the combo.
        /// </summary>
        private void CbNomeFonte_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!entidadesSelecionadas.Any() && !ligacoesSelecionadas.Any()) return;

                System.Windows.Controls.ComboBox cb = (System.Windows.Controls.ComboBox)sender;
                if (cb == null) return;

                // The item's own FontFamily property is used, not its text, so each entry of the
                // combo must carry the family it represents.
                ComboBoxItem cbi = (ComboBoxItem)cb.SelectedItem;
                if (cbi == null) return;

                foreach (EntidadeVisual entidade in entidadesSelecionadas)
                {
                    // GetTypefaces().First() takes the first typeface the family reports. A family
                    // with no typefaces makes First throw, and the catch below turns that into an
                    // error message.
                    entidade.EtiquetaVisual.Fonte = cbi.FontFamily.GetTypefaces().First();
                    // The current text is passed back so FormatarTexto rebuilds it with the new
                    // font. Here every entity, AgregacaoXor included, is formatted as
                    // TipoEntidade.Icone with empty upper and lower texts, unlike in the colour
                    // and alignment handlers.
                    entidade.EtiquetaVisual.FormatarTexto(entidade.EtiquetaVisual.TextoFormatado.Text, true, TipoEntidade.Icone, "", "");
                    // For entities the rebuild order is FormatarTexto, IniciarVisual, then
                    // AtualizarEtiquetaEntidadeVisual. The links below use InserirEtiqueta and
                    // AtualizarEtiquetaLigacaoVisual in the same positions.
                    entidade.IniciarVisual();
                    AtualizarEtiquetaEntidadeVisual(entidade);
                }
                foreach (LigacaoVisual ligacao in ligacoesSelecionadas)
                {
                    ligacao.EtiquetaVisual.Fonte = cbi.FontFamily.GetTypefaces().First();
                    ligacao.EtiquetaVisual.FormatarTexto(ligacao.EtiquetaVisual.TextoFormatado.Text, true, TipoEntidade.Icone, "", "");
                    ligacao.InserirEtiqueta();
                    AtualizarEtiquetaLigacaoVisual(ligacao);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Applies the chosen font size to every selected entity and link label. It uses the same
        /// empty-selection guard and rebuild order as the font-family handler.
        /// </summary>
        private void CbTamanhoFonte_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!entidadesSelecionadas.Any() && !ligacoesSelecionadas.Any()) return;

                System.Windows.Controls.ComboBox cb = (System.Windows.Controls.ComboBox)sender;
                if (cb == null) return;

                ComboBoxItem cbi = (ComboBoxItem)cb.SelectedItem;
                if (cbi == null) return;

                foreach (EntidadeVisual entidade in entidadesSelecionadas)
                {
                    // The size is parsed from the item's content text. An item showing "14" gives
                    // 14, while "14.5" or any non-integer text makes Convert.ToInt32 throw a
                    // FormatException, which the catch reports. Every item gets the same value, so
                    // a parse failure happens on the first item, before any label changes.
                    entidade.EtiquetaVisual.TamanhoFonte = Convert.ToInt32(cbi.Content.ToString());
                    entidade.EtiquetaVisual.FormatarTexto(entidade.EtiquetaVisual.TextoFormatado.Text, true, TipoEntidade.Icone, "", "");
                    entidade.IniciarVisual();
                    AtualizarEtiquetaEntidadeVisual(entidade);
                }
                foreach (LigacaoVisual ligacao in ligacoesSelecionadas)
                {
                    ligacao.EtiquetaVisual.TamanhoFonte = Convert.ToInt32(cbi.Content.ToString());
                    ligacao.EtiquetaVisual.FormatarTexto(ligacao.EtiquetaVisual.TextoFormatado.Text, true, TipoEntidade.Icone, "", "");
                    ligacao.InserirEtiqueta();
                    AtualizarEtiquetaLigacaoVisual(ligacao);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Recolours the labels of the selected entities and links when a palette brush is picked.
        /// The shared alterarCor flag must be true; when it is false, the change is ignored here
        /// and in CppCorFonte_Executed alike.
        /// </summary>
        private void CppCorFonte_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e)
        {
            try
            {
                if (!alterarCor) return;
                if (!entidadesSelecionadas.Any() && !ligacoesSelecionadas.Any()) return;

                // An as-cast is used here, so a sender of another type ends the handler quietly
                // instead of throwing.
                ColorPickerPalette colorPickerPalette = sender as ColorPickerPalette;
                if (colorPickerPalette == null) return;

                foreach (EntidadeVisual entidade in entidadesSelecionadas)
                {
                    // The same SelectedBrush instance is assigned to every selected label.
                    entidade.EtiquetaVisual.Cor = colorPickerPalette.SelectedBrush;
                    // AgregacaoXor entities are reformatted with their own type plus their upper
                    // and lower texts, so those extra text parts take part in the new formatting.
                    // Every other entity type is formatted as TipoEntidade.Icone with empty
                    // strings.
                    if (entidade.TipoDeEntidade != TipoEntidade.AgregacaoXor)
                    {
                        entidade.EtiquetaVisual.FormatarTexto(entidade.EtiquetaVisual.TextoFormatado.Text, true, TipoEntidade.Icone, "", "");
                    }
                    else
                    {
                        entidade.EtiquetaVisual.FormatarTexto(entidade.EtiquetaVisual.TextoFormatado.Text,
                            true, entidade.TipoDeEntidade, entidade.EtiquetaVisual.TextoFormatadoSuperior.Text, entidade.EtiquetaVisual.TextoFormatadoInferior.Text);
                    }
                    entidade.IniciarVisual();
                    AtualizarEtiquetaEntidadeVisual(entidade);
                }
                // Links have no such special case and are always formatted as TipoEntidade.Icone.
                foreach (LigacaoVisual ligacao in ligacoesSelecionadas)
                {
                    ligacao.EtiquetaVisual.Cor = colorPickerPalette.SelectedBrush;
                    ligacao.EtiquetaVisual.FormatarTexto(ligacao.EtiquetaVisual.TextoFormatado.Text, true, TipoEntidade.Icone, "", "");
                    ligacao.InserirEtiqueta();
                    AtualizarEtiquetaLigacaoVisual(ligacao);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Command counterpart of CppCorFonte_SelectedBrushChanged. It takes the brush from a
        /// ColorSelectedCommandArgs parameter instead of the palette's SelectedBrush, and keeps the
        /// same alterarCor and empty-selection guards.
        /// </summary>
        private void CppCorFonte_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!alterarCor) return;
                if (!entidadesSelecionadas.Any() && !ligacoesSelecionadas.Any()) return;

                // The entity loop runs only when the command parameter is a
                // ColorSelectedCommandArgs.
                if (e.Parameter is ColorSelectedCommandArgs)
                {
                    foreach (EntidadeVisual entidade in entidadesSelecionadas)
                    {
                        entidade.EtiquetaVisual.Cor = ((ColorSelectedCommandArgs)e.Parameter).Brush;
                        if (entidade.TipoDeEntidade != TipoEntidade.AgregacaoXor)
                        {
                            entidade.EtiquetaVisual.FormatarTexto(entidade.EtiquetaVisual.TextoFormatado.Text, true, TipoEntidade.Icone, "", "");
                        }
                        else
                        {
                            entidade.EtiquetaVisual.FormatarTexto(entidade.EtiquetaVisual.TextoFormatado.Text,
                                true, entidade.TipoDeEntidade, entidade.EtiquetaVisual.TextoFormatadoSuperior.Text, entidade.EtiquetaVisual.TextoFormatadoInferior.Text);
                        }
                        entidade.IniciarVisual();
                        AtualizarEtiquetaEntidadeVisual(entidade);
                    }
                }
                // Each selected link takes the brush from the command parameter and is rebuilt
                // through InserirEtiqueta, as in the palette handler.
                foreach (LigacaoVisual ligacao in ligacoesSelecionadas)
                {
                    ligacao.EtiquetaVisual.Cor = ((ColorSelectedCommandArgs)e.Parameter).Brush;
                    ligacao.EtiquetaVisual.FormatarTexto(ligacao.EtiquetaVisual.TextoFormatado.Text, true, TipoEntidade.Icone, "", "");
                    ligacao.InserirEtiqueta();
                    AtualizarEtiquetaLigacaoVisual(ligacao);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Toggles bold on the labels of all selected entities and links. The new state is the
        /// inverse of the first selected entity's label, or of the first link's label when no
        /// entity is selected, and that one value is written to every item. For example, with two
        /// entities where the first is bold and the second is not, both end up not bold.
        /// </summary>
        private void btnEtiquetaNegrito_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!entidadesSelecionadas.Any() && !ligacoesSelecionadas.Any()) return;

                bool isBold = true;
                if (entidadesSelecionadas.Any())
                {
                    isBold = !entidadesSelecionadas.First().EtiquetaVisual.Negrito;
                }
                else if (ligacoesSelecionadas.Any())
                {
                    isBold = !ligacoesSelecionadas.First().EtiquetaVisual.Negrito;
                }

                foreach (EntidadeVisual entidade in entidadesSelecionadas)
                {
                    entidade.EtiquetaVisual.Negrito = isBold;
                    // Null is passed as the text here, where the font and size handlers pass the
                    // current TextoFormatado text. AgregacaoXor entities also go through the
                    // TipoEntidade.Icone path in this handler.
                    entidade.EtiquetaVisual.FormatarTexto(null, true, TipoEntidade.Icone, "", "");
                    entidade.IniciarVisual();
                    AtualizarEtiquetaEntidadeVisual(entidade);
                }
                foreach (LigacaoVisual ligacao in ligacoesSelecionadas)
                {
                    ligacao.EtiquetaVisual.Negrito = isBold;
                    ligacao.EtiquetaVisual.FormatarTexto(null, true, TipoEntidade.Icone, "", "");
                    ligacao.InserirEtiqueta();
                    AtualizarEtiquetaLigacaoVisual(ligacao);
                }

                // The button is set to LightGray when the value just written is bold and to
                // transparent otherwise. It mirrors that applied value, not each item's earlier
                // state.
                ucFormatarFonte.btnNegrito.Background = isBold ? Brushes.LightGray : Brushes.Transparent;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Toggles italic with the same rule as bold: the inverse of the first selected entity's
        /// label, or of the first link's when no entity is selected, is applied to all items.
        /// </summary>
        private void btnEtiquetaItalico_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!entidadesSelecionadas.Any() && !ligacoesSelecionadas.Any()) return;

                bool isItalic = true;
                if (entidadesSelecionadas.Any())
                {
                    isItalic = !entidadesSelecionadas.First().EtiquetaVisual.Italico;
                }
                else if (ligacoesSelecionadas.Any())
                {
                    isItalic = !ligacoesSelecionadas.First().EtiquetaVisual.Italico;
                }

                foreach (EntidadeVisual entidade in entidadesSelecionadas)
                {
                    entidade.EtiquetaVisual.Italico = isItalic;
                    entidade.EtiquetaVisual.FormatarTexto(null, true, TipoEntidade.Icone, "", "");
                    entidade.IniciarVisual();
                    AtualizarEtiquetaEntidadeVisual(entidade);
                }
                foreach (LigacaoVisual ligacao in ligacoesSelecionadas)
                {
                    ligacao.EtiquetaVisual.Italico = isItalic;
                    ligacao.EtiquetaVisual.FormatarTexto(null, true, TipoEntidade.Icone, "", "");
                    ligacao.InserirEtiqueta();
                    AtualizarEtiquetaLigacaoVisual(ligacao);
                }

                // Follows the same highlight rule as the bold button.
                ucFormatarFonte.btnItalico.Background = isItalic ? Brushes.LightGray : Brushes.Transparent;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Toggles underline, taking the new value from the first selected entity or link as the
        /// bold handler does. Underline and strikethrough are kept exclusive: each item's Tachado
        /// is cleared before Sublinhado is set.
        /// </summary>
        private void btnEtiquetaSublinhado_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!entidadesSelecionadas.Any() && !ligacoesSelecionadas.Any()) return;

                bool isUnderline = true;
                if (entidadesSelecionadas.Any())
                {
                    isUnderline = !entidadesSelecionadas.First().EtiquetaVisual.Sublinhado;
                }
                else if (ligacoesSelecionadas.Any())
                {
                    isUnderline = !ligacoesSelecionadas.First().EtiquetaVisual.Sublinhado;
                }

                foreach (EntidadeVisual entidade in entidadesSelecionadas)
                {
                    // Clearing Tachado here keeps the two decorations exclusive.
                    // btnEtiquetaTachado_Executed does the mirror image by clearing Sublinhado.
                    entidade.EtiquetaVisual.Tachado = false;
                    entidade.EtiquetaVisual.Sublinhado = isUnderline;
                    entidade.EtiquetaVisual.FormatarTexto(null, true, TipoEntidade.Icone, "", "");
                    entidade.IniciarVisual();
                    AtualizarEtiquetaEntidadeVisual(entidade);
                }
                foreach (LigacaoVisual ligacao in ligacoesSelecionadas)
                {
                    ligacao.EtiquetaVisual.Tachado = false;
                    ligacao.EtiquetaVisual.Sublinhado = isUnderline;
                    ligacao.EtiquetaVisual.FormatarTexto(null, true, TipoEntidade.Icone, "", "");
                    ligacao.InserirEtiqueta();
                    AtualizarEtiquetaLigacaoVisual(ligacao);
                }

                ucFormatarFonte.btnSublinhado.Background = isUnderline ? Brushes.LightGray : Brushes.Transparent;
                // The strikethrough button is always cleared, because no item keeps strikethrough
                // after this handler, whether underline was switched on or off.
                ucFormatarFonte.btnTachado.Background = Brushes.Transparent;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Toggles strikethrough as the mirror of the underline handler. The new value is the
        /// inverse of the first selected entity's Tachado (or, without entities, the first link's),
        /// and Sublinhado is cleared on every item.
        /// </summary>
        private void btnEtiquetaTachado_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!entidadesSelecionadas.Any() && !ligacoesSelecionadas.Any()) return;

                bool isStrikethrough = true;
                if (entidadesSelecionadas.Any())
                {
                    // For example, if the first entity has Tachado false, then isStrikethrough
                    // becomes true and every item gains strikethrough and loses underline.
                    // Clicking again reads true and turns strikethrough off.
                    isStrikethrough = !entidadesSelecionadas.First().EtiquetaVisual.Tachado;
                }
                else if (ligacoesSelecionadas.Any())
                {
                    isStrikethrough = !ligacoesSelecionadas.First().EtiquetaVisual.Tachado;
                }

                foreach (EntidadeVisual entidade in entidadesSelecionadas)
                {
                    entidade.EtiquetaVisual.Sublinhado = false;
                    entidade.EtiquetaVisual.Tachado = isStrikethrough;
                    entidade.EtiquetaVisual.FormatarTexto(null, true, TipoEntidade.Icone, "", "");
                    entidade.IniciarVisual();
                    AtualizarEtiquetaEntidadeVisual(entidade);
                }
                foreach (LigacaoVisual ligacao in ligacoesSelecionadas)
                {
                    ligacao.EtiquetaVisual.Sublinhado = false;
                    ligacao.EtiquetaVisual.Tachado = isStrikethrough;
                    ligacao.EtiquetaVisual.FormatarTexto(null, true, TipoEntidade.Icone, "", "");
                    ligacao.InserirEtiqueta();
                    AtualizarEtiquetaLigacaoVisual(ligacao);
                }

                ucFormatarFonte.btnTachado.Background = isStrikethrough ? Brushes.LightGray : Brushes.Transparent;
                // The underline button is cleared for the same reason the underline handler clears
                // the strikethrough button.
                ucFormatarFonte.btnSublinhado.Background = Brushes.Transparent;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Left-aligns the labels of all selected entities and links. There is no empty-selection
        /// guard: with nothing selected, both loops do nothing but the three alignment buttons
        /// still switch to show left as active.
        /// </summary>
        private void btnEtiquetaAlinharEsquerda_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                foreach (EntidadeVisual entidade in entidadesSelecionadas)
                {
                    entidade.EtiquetaVisual.Alinhamento = Alinhamento.Esquerda;
                    // AgregacaoXor entities keep their type and their upper and lower texts when
                    // reformatted, as in the colour handlers. Other entities get null text and
                    // TipoEntidade.Icone, as in the bold handler.
                    if (entidade.TipoDeEntidade != TipoEntidade.AgregacaoXor)
                    {
                        entidade.EtiquetaVisual.FormatarTexto(null, true, TipoEntidade.Icone, "", "");
                    }
                    else
                    {
                        entidade.EtiquetaVisual.FormatarTexto(entidade.EtiquetaVisual.TextoFormatado.Text,
                            true, entidade.TipoDeEntidade, entidade.EtiquetaVisual.TextoFormatadoSuperior.Text, entidade.EtiquetaVisual.TextoFormatadoInferior.Text);
                    }
                    entidade.IniciarVisual();
                    AtualizarEtiquetaEntidadeVisual(entidade);
                }
                foreach (LigacaoVisual ligacao in ligacoesSelecionadas)
                {
                    ligacao.EtiquetaVisual.Alinhamento = Alinhamento.Esquerda;
                    ligacao.EtiquetaVisual.FormatarTexto(null, true, TipoEntidade.Icone, "", "");
                    ligacao.InserirEtiqueta();
                    AtualizarEtiquetaLigacaoVisual(ligacao);
                }

                // Exactly one of the three alignment buttons ends up highlighted. The centre and
                // right handlers set the same three buttons with a different one active.
                ucFormatarFonte.btnEsquerda.Background = Brushes.LightGray;
                ucFormatarFonte.btnCentralizado.Background = Brushes.Transparent;
                ucFormatarFonte.btnDireita.Background = Brushes.Transparent;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Centre alignment uses the same steps, AgregacaoXor branch and button handling as
        /// btnEtiquetaAlinharEsquerda_Executed, with Alinhamento.Centralizado.
        /// </summary>
        private void btnEtiquetaAlinharCentro_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                foreach (EntidadeVisual entidade in entidadesSelecionadas)
                {
                    entidade.EtiquetaVisual.Alinhamento = Alinhamento.Centralizado;
                    if (entidade.TipoDeEntidade != TipoEntidade.AgregacaoXor)
                    {
                        entidade.EtiquetaVisual.FormatarTexto(null, true, TipoEntidade.Icone, "", "");
                    }
                    else
                    {
                        entidade.EtiquetaVisual.FormatarTexto(entidade.EtiquetaVisual.TextoFormatado.Text,
                            true, entidade.TipoDeEntidade, entidade.EtiquetaVisual.TextoFormatadoSuperior.Text, entidade.EtiquetaVisual.TextoFormatadoInferior.Text);
                    }
                    entidade.IniciarVisual();
                    AtualizarEtiquetaEntidadeVisual(entidade);
                }
                foreach (LigacaoVisual ligacao in ligacoesSelecionadas)
                {
                    ligacao.EtiquetaVisual.Alinhamento = Alinhamento.Centralizado;
                    ligacao.EtiquetaVisual.FormatarTexto(null, true, TipoEntidade.Icone, "", "");
                    ligacao.InserirEtiqueta();
                    AtualizarEtiquetaLigacaoVisual(ligacao);
                }

                ucFormatarFonte.btnEsquerda.Background = Brushes.Transparent;
                ucFormatarFonte.btnCentralizado.Background = Brushes.LightGray;
                ucFormatarFonte.btnDireita.Background = Brushes.Transparent;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Right alignment uses the same steps as the left and centre handlers, with
        /// Alinhamento.Direita and btnDireita highlighted.
        /// </summary>
        private void btnEtiquetaAlinharDireita_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                foreach (EntidadeVisual entidade in entidadesSelecionadas)
                {
                    entidade.EtiquetaVisual.Alinhamento = Alinhamento.Direita;
                    if (entidade.TipoDeEntidade != TipoEntidade.AgregacaoXor)
                    {
                        entidade.EtiquetaVisual.FormatarTexto(null, true, TipoEntidade.Icone, "", "");
                    }
                    else
                    {
                        entidade.EtiquetaVisual.FormatarTexto(entidade.EtiquetaVisual.TextoFormatado.Text,
                            true, entidade.TipoDeEntidade, entidade.EtiquetaVisual.TextoFormatadoSuperior.Text, entidade.EtiquetaVisual.TextoFormatadoInferior.Text);
                    }
                    entidade.IniciarVisual();
                    AtualizarEtiquetaEntidadeVisual(entidade);
                }
                foreach (LigacaoVisual ligacao in ligacoesSelecionadas)
                {
                    ligacao.EtiquetaVisual.Alinhamento = Alinhamento.Direita;
                    ligacao.EtiquetaVisual.FormatarTexto(null, true, TipoEntidade.Icone, "", "");
                    ligacao.InserirEtiqueta();
                    AtualizarEtiquetaLigacaoVisual(ligacao);
                }

                ucFormatarFonte.btnEsquerda.Background = Brushes.Transparent;
                ucFormatarFonte.btnCentralizado.Background = Brushes.Transparent;
                ucFormatarFonte.btnDireita.Background = Brushes.LightGray;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region Ferramenta Pesquisa / Matching

        /// <summary>
        /// Opens the ConfiguracaoDataHora dialog modally. Unlike the search tools below, it makes
        /// no login or license check first.
        /// </summary>
        private void btnConfiguracao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                (new ConfiguracaoDataHora()).ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Opens the visual search window modally after two gates: the user must be logged in, and
        /// the license must allow Ferramenta.PesquisaVisual. If either check fails, the handler
        /// ends without opening anything.
        /// </summary>
        private void btnPesquisaVisual_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado()) return;
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PesquisaVisual, true)) return;

                // Each search, enrichment and import launcher clears the shared
                // tviCamadaImportacao field before creating its window.
                tviCamadaImportacao = null;
                (new PesquisaVisual(null, this)).ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Scored visual search follows the same login, license (Ferramenta.PesquisaPontuada) and
        /// reset steps. Like PesquisaVisual, the window receives null and this map window.
        /// </summary>
        private void btnPesquisaVisualPontuada_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado()) return;
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PesquisaPontuada, true)) return;

                tviCamadaImportacao = null;
                (new PesquisaVisualPontuada(null, this)).ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Quick search is gated by Ferramenta.PesquisaRapida, and its window receives only this
        /// map window.
        /// </summary>
        private void btnPesquisaRapida_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado()) return;
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PesquisaRapida, true)) return;

                tviCamadaImportacao = null;
                (new PesquisaRapida(this)).ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Web services search is gated by Ferramenta.PesquisaWebServices, and its window is
        /// created without a reference to this map.
        /// </summary>
        private void btnPesquisaWebServices_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado()) return;
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PesquisaWebServices, true)) return;

                tviCamadaImportacao = null;
                (new PesquisaWebServicesMain()).ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Data enrichment is gated by Ferramenta.EnriquecimentoDeDados, and its window receives
        /// this map window.
        /// </summary>
        private void btnPesquisaEnriquecimentoDeDados_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado()) return;
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.EnriquecimentoDeDados, true)) return;

                tviCamadaImportacao = null;
                (new EnriquecimentoDeDados(this)).ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// The importer is gated by Ferramenta.Importador. Unlike the other launchers it opens with
        /// Show, not ShowDialog, so the handler returns at once and the map stays usable while the
        /// importer is open.
        /// </summary>
        private void btnImportarDados_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado()) return;
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Importador, true)) return;

                tviCamadaImportacao = null;
                (new Importador(this)).Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #endregion
    }
}
