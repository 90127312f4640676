/*
 * Command handlers for the link-analysis window that rearrange, align, space, nudge and layer the
 * items on its Board, expand the selected entities, and open two modal dialogs. Every layout
 * handler follows one pattern: under a WaitCursor it records an initial and a final entry in
 * Board.DesfazerRefazer around a single static OrganizarItens call, then sets Board.Editado once
 * that block has completed. The alignment and spacing handlers call OrganizarItens directly, with
 * no undo entries, then move keyboard focus and set Editado, while the nudge handlers only pass
 * fixed offsets. Every _Executed handler wraps its work in try/catch and reports failures through
 * CbMessageBox, so no exception escapes a command. Explodir runs its expansion on a thread-pool
 * task behind a cancellable progress bar and refreshes the item collection back on the UI thread.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI;
using Alturos.Yolo.Model;
using DlibDotNet;
using GenericParsing;
using MetadataExtractor;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using Tesseract;
using ColorConverter = System.Windows.Media.ColorConverter;
using Size = System.Windows.Size;
using FileInfo = System.IO.FileInfo;
using System.Windows.Controls;
using _solrezo.Caseboard.DAL;
using System.Data.SQLite;
using _solrezo.UTILS;
using _solrezo.Caseboard.SEC;
using System.Windows.Threading;
using _solrezo.Languages;


namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para AnaliseDeVinculos.xaml
    /// </summary>
    public partial class AnaliseDeVinculos : ChromelessWindow, INotifyPropertyChanged
    {

        /// <summary>
        /// Opens the Colab check-in dialog with the board's current entities and links, but only
        /// after App.VerificaSeLicencaPermiteUsoDaFerramenta approves the Colab tool; when the
        /// check returns false the handler ends at once and no dialog is created.
        /// </summary>
        private void btnCheckinNaBaseColab_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Colab, true))
                {
                    return;
                }

                // ToList turns both Select queries into lists, so the dialog gets the underlying
                // Entidade and Ligacao objects as they stand now, not lazy queries over the visual
                // items that would be re-run later.
                var frmCheckinColab = new CheckinColab(Board.GetEntidadesVisuais().Select(ent => ent.Entidade).ToList(), Board.GetLigacoesVisuais().Select(lig => lig.Ligacao).ToList());
                // Owner must be set before ShowDialog to tie the modal dialog to this window;
                // ShowDialog then blocks this handler until the dialog is closed.
                frmCheckinColab.Owner = this;
                frmCheckinColab.ShowDialog();
            }
            catch (Exception ex)
            {
                // Only the exception message is shown; the stack trace and exception type are not
                // kept anywhere by this handler.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #region | Analise |
        /// <summary>
        /// Opens ConfigurarParametros modally for the current Board. Unlike the layout handlers,
        /// this handler itself records no undo entries and does not set Board.Editado.
        /// </summary>
        private void btnConfigurarDistribuicao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var configurarParametros = new ConfigurarParametros(Board);
                configurarParametros.Owner = this;
                configurarParametros.ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Layout command: AddAcaoLayoutInicial and AddAcaoLayoutFinal form a pair around exactly
        /// one OrganizarItens call, and the same Board is passed to all three. Keep the layout call
        /// between them and keep both inside the using block, so the pair brackets the whole
        /// rearrangement.
        /// </summary>
        private void btnLeque_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The WaitCursor is disposed when the using block exits, whether the three calls
                // finish or one of them throws.
                using (var wait = new WaitCursor())
                {
                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarLeque(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                // Editado is set after the using block, so it runs only when all three calls
                // completed; if any of them throws, control jumps to the catch and this handler
                // does not flag the board as edited.
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                // This catch ends the command with an error box; the undo pair may then be
                // incomplete, because nothing here rolls back an entry already added.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same undo-bracketed layout pattern as btnLeque_Executed, with OrganizarLequeDelimitado
        /// as the middle step.
        /// </summary>
        private void btnLequeDelimitado_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                using (var wait = new WaitCursor())
                {
                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarLequeDelimitado(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same undo-bracketed pattern, with OrganizarLequeCompacto as the middle step.
        /// </summary>
        private void btnLequeCompacto_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                using (var wait = new WaitCursor())
                {
                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarLequeCompacto(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same undo-bracketed pattern around OrganizarCircular; this and the grouped and full
        /// variants below share one shape.
        /// </summary>
        private void btnCircular_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                using (var wait = new WaitCursor())
                {
                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarCircular(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Grouped circular layout, bracketed the same way; only the OrganizarItens method differs
        /// from btnCircular_Executed.
        /// </summary>
        private void btnCircularPorGrupos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                using (var wait = new WaitCursor())
                {
                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarCircularGrupos(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Full circular layout under the same undo bracket and WaitCursor.
        /// </summary>
        private void btnCircularCheio_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                using (var wait = new WaitCursor())
                {
                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarCircularCheio(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Grouped full circular layout; the sequence of undo, layout, undo and Editado is
        /// identical to the other layout handlers.
        /// </summary>
        private void btnCircularCheioPorGrupos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                using (var wait = new WaitCursor())
                {                    
                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarCircularCheioPorGrupos(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Hierarchical circular layout, bracketed by the undo pair like the rest.
        /// </summary>
        private void btnCircularHierarquico_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                using (var wait = new WaitCursor())
                {
                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarCircularHierarquico(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Tree layout through OrganizarArvore, with the same initial and final undo entries.
        /// </summary>
        private void btnArvore_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                using (var wait = new WaitCursor())
                {
                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarArvore(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Hierarchy layout through OrganizarHierarquia, same bracket.
        /// </summary>
        private void btnHierarquia_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                using (var wait = new WaitCursor())
                {
                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarHierarquia(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Indented layout through OrganizarIdentado, same bracket.
        /// </summary>
        private void btnIdentado_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                using (var wait = new WaitCursor())
                {
                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarIdentado(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Mind-map layout through OrganizarMapaMental, same bracket.
        /// </summary>
        private void btnMapaMental_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                using (var wait = new WaitCursor())
                {
                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarMapaMental(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Block layout; the horizontal and vertical block handlers below differ only in the
        /// OrganizarItens method they call.
        /// </summary>
        private void btnBloco_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                using (var wait = new WaitCursor())
                {
                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarBloco(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Horizontal block layout, same undo bracket and Editado rule.
        /// </summary>
        private void btnBlocoHorizontal_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                using (var wait = new WaitCursor())
                {

                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarBlocoHorizontal(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Vertical block layout, same undo bracket and Editado rule.
        /// </summary>
        private void btnBlocoVertical_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                using (var wait = new WaitCursor())
                {
                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarBlocoVertical(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Vertical theme-line layout via OrganizarLinhaDeTemaVerticalmente, bracketed by the undo
        /// pair.
        /// </summary>
        private void btnVertical_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                using (var wait = new WaitCursor())
                {
                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarLinhaDeTemaVerticalmente(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Vertical theme-line layout by groups, bracketed the same way.
        /// </summary>
        private void btnVerticalPorGrupos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                using (var wait = new WaitCursor())
                {
                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarLinhaDeTemaVerticalmentePorGrupos(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Horizontal theme-line layout, bracketed the same way.
        /// </summary>
        private void btnHorizontal_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                using (var wait = new WaitCursor())
                {
                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarLinhaDeTemaHorizontalmente(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Horizontal theme-line layout by date and time, bracketed the same way.
        /// </summary>
        private void btnHorizontalPorDataHora_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                using (var wait = new WaitCursor())
                {
                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarLinhaDeTemaHorizontalmentePorDataEHora(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Temporal grouping layout. The WaitCursor is not bound to a variable here, but the using
        /// statement still disposes it when the block exits, exactly as in the other handlers.
        /// </summary>
        private void btnAgrupamentoTemporal_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                using (new WaitCursor())
                {
                    Board.DesfazerRefazer.AddAcaoLayoutInicial(Board);
                    OrganizarItens.OrganizarAgrupamentoTemporal(Board);
                    Board.DesfazerRefazer.AddAcaoLayoutFinal(Board);
                }
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Calls TrazerParaFrente on the virtual board once for each selected entity, in the order
        /// GetEntidadesVisuaisSelecionadas yields them. No undo entry is recorded, and Editado is
        /// set even when the selection is empty and the loop does nothing.
        /// </summary>
        private void btnTrazerParaFrente_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                foreach (var item in Board.GetEntidadesVisuaisSelecionadas())
                    Board.BoardVisual.BoardVirtual.TrazerParaFrente(item);
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Mirror of btnTrazerParaFrente_Executed using EnviarParaTras; again no undo entry, and
        /// Editado is set even when nothing is selected.
        /// </summary>
        private void btnEnviarParaTras_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                foreach (var item in Board.GetEntidadesVisuaisSelecionadas())
                    Board.BoardVisual.BoardVirtual.EnviarParaTras(item);
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Alignment command: unlike the layout handlers it shows no WaitCursor and records no undo
        /// entries, leaving OrganizarItens to read what it needs from Board. Editado is set only if
        /// the alignment and the focus move both completed without throwing.
        /// </summary>
        private void btnAlinharAEsquerda_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.AlinharAEsquerda(Board);
                // UIElement.MoveFocus moves keyboard focus to the next element in traversal order
                // starting from this window; its bool result is ignored, so a failed move goes
                // unnoticed.
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same alignment pattern as btnAlinharAEsquerda_Executed, calling AlinharCentralizar.
        /// </summary>
        private void btnAlinharCentralizar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.AlinharCentralizar(Board);
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same alignment pattern, calling AlinharADireita.
        /// </summary>
        private void btnAlinharADireita_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.AlinharADireita(Board);
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same alignment pattern on the vertical axis, calling AlinharAcima.
        /// </summary>
        private void btnAlinharAcima_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.AlinharAcima(Board);
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same alignment pattern, calling AlinharAoMeio.
        /// </summary>
        private void btnAlinharAoMeio_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.AlinharAoMeio(Board);
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same alignment pattern, calling AlinharAbaixo.
        /// </summary>
        private void btnAlinharAbaixo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.AlinharAbaixo(Board);
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Spacing command: same shape as the alignment handlers, with no WaitCursor and no undo
        /// entry, followed by a focus move and Editado.
        /// </summary>
        private void btnDistribuirHorizontalmente_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.EspacarHorizontalmente(Board);
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Spacing variant that calls EspacarHorizontalmenteMais; the amount of extra space is
        /// decided inside OrganizarItens, since no value is passed from here.
        /// </summary>
        private void btnEspacarMaisNaHorizontal_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.EspacarHorizontalmenteMais(Board);
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Spacing variant that calls EspacarHorizontalmenteMenos; as with the Mais variant, only
        /// Board is passed.
        /// </summary>
        private void btnEspacarMenosNaHorizontal_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.EspacarHorizontalmenteMenos(Board);
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Vertical counterpart of btnDistribuirHorizontalmente_Executed.
        /// </summary>
        private void btnDistribuirVerticalmente_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.EspacarVerticalmente(Board);
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Vertical counterpart of btnEspacarMaisNaHorizontal_Executed.
        /// </summary>
        private void btnEspacarMaisNaVertical_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.EspacarVerticalmenteMais(Board);
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Vertical counterpart of btnEspacarMenosNaHorizontal_Executed.
        /// </summary>
        private void btnEspacarMenosNaVertical_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.EspacarVerticalmenteMenos(Board);
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Theme-line alignment that calls AlinharLinhaDeTemaEsquerda; it is a separate method from
        /// AlinharAEsquerda above, even though both handlers share the same focus-and-Editado tail.
        /// </summary>
        private void btnAlinharEsquerda_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.AlinharLinhaDeTemaEsquerda(Board);
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Theme-line alignment to the right, same tail.
        /// </summary>
        private void btnAlinharDireita_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.AlinharLinhaDeTemaDireita(Board);
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Theme-line alignment to the centre, same tail.
        /// </summary>
        private void btnAlinharAoCentro_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.AlinharLinhaDeTemaCentro(Board);
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Theme-line alignment that calls AlinharLinhaDeTemaPelaSelecao; as with the others, only
        /// Board is passed, so OrganizarItens reads the selection from it.
        /// </summary>
        private void btnAlinharPelaSelecao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.AlinharLinhaDeTemaPelaSelecao(Board);
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Nudge command: passes a fixed (dx, dy) of (-2, 0) to MovimentarSelecionados. Unlike the
        /// alignment handlers it neither moves focus nor sets Board.Editado here.
        /// </summary>
        private void btnMovimentarParaEsquerda_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.MovimentarSelecionados(Board, -2, 0);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Nudge right by (2, 0); the same MovimentarSelecionados call with a positive dx.
        /// </summary>
        private void btnMovimentarParaDireita_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.MovimentarSelecionados(Board, 2, 0);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// In WPF coordinates y grows downward, which is why moving up passes a negative dy of -2.
        /// </summary>
        private void btnMovimentarParaCima_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.MovimentarSelecionados(Board, 0, -2);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Nudge down by (0, 2), a positive dy.
        /// </summary>
        private void btnMovimentarParaBaixo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.MovimentarSelecionados(Board, 0, 2);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The "Mais" variants step four times as far: one command moves the selection by (-8, 0)
        /// instead of (-2, 0).
        /// </summary>
        private void btnMovimentarMaisParaEsquerda_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.MovimentarSelecionados(Board, -8, 0);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Larger step right, (8, 0).
        /// </summary>
        private void btnMovimentarMaisParaDireita_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.MovimentarSelecionados(Board, 8, 0);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Larger step up, (0, -8).
        /// </summary>
        private void btnMovimentarMaisParaCima_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.MovimentarSelecionados(Board, 0, -8);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Larger step down, (0, 8).
        /// </summary>
        private void btnMovimentarMaisParaBaixo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OrganizarItens.MovimentarSelecionados(Board, 0, 8);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Async void command handler, so every exception must be caught here; the try/catch covers
        /// the awaited work as well, because await rethrows the task's failure at that point.
        /// </summary>
        private async void btnExplodir_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Guard: with no selected entity a warning is shown and the method returns before
                // any cursor, token or progress bar is set up.
                if (!Board.GetEntidadesVisuaisSelecionadas().Any())
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_ou_mais_entidades_antes_de_explodir"), Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // The WaitCursor spans the awaited expansion too, because the using block is
                // exited only after the await resumes and the two progress calls finish.
                using (new WaitCursor(TipoCursor.AnaliseDeVinculos))
                {
                    // The cancellation token is set up, with CancelarExpandir as its callback,
                    // before the progress bar and the cancel button are shown, so the button never
                    // appears without a token behind it.
                    App.InicializarTokenDeCancelamento(CancelarExpandir);
                    // The progress bar's maximum is 10 and the percentage is displayed; the steps
                    // toward that maximum are reported from inside the expansion.
                    ucProgressBar.InicializarProgressBar(Lang.Label("Expandindo_TP"), maximo: 10, exibirPercentual: true);
                    // Wires the cancel button to btnCancelarExpandir_Click; it is hidden again
                    // either after a successful run or in the catch.
                    ucProgressBar.MostrarBotaoCancelar(btnCancelarExpandir_Click);

                    // Chama a expansão das entidades em uma nova Thread, para não travar a execução do aplicativo.                    
                    await Task.Run(() => ExecutarFuncaoExpandir(App.PesquisarBaseCaseboard, App.ConexoesBasesIntegradas.Any(con => con.SelecionadoSessaoCaseboard), App.ConfiguracaoCaseboard.BancosTemporarios.Any(con => con.SelecionadoSessaoCaseboard == true && con.Valido), App.ConfiguracaoCaseboard.CredenciaisED.Any(cred => cred.SelecionadoSessaoCaseboard)));
                    // Runs after the await, back on the UI thread, because await resumes on WPF's
                    // dispatcher context. The four flags given to ExecutarFuncaoExpandir were
                    // evaluated inside the Task.Run lambda, so they were read on the worker thread
                    // rather than before the task started.
                    ColecaoDeItensAlterada();
                    // The progress bar is finalized and the cancel button hidden only on success;
                    // on failure or cancellation the catch collapses the bar instead.
                    ucProgressBar.FinalizarProgresso();
                    ucProgressBar.EsconderBotaoCancelar();
                }
            }
            catch (Exception ex)
            {
                // The bar and button are cleared first, so they are gone even in the cancellation
                // branches that return without a message.
                ucProgressBar.Visibility = Visibility.Collapsed;
                ucProgressBar.EsconderBotaoCancelar();

                // Await rethrows the task's first inner exception rather than an
                // AggregateException, so this branch only applies when the expansion itself throws
                // an AggregateException. A cancellation found in either form ends the handler
                // silently, and TaskCanceledException also matches because it derives from
                // OperationCanceledException.
                if (ex is AggregateException)
                {
                    if ((ex as AggregateException).InnerExceptions.Any(a => a is OperationCanceledException))
                        return;
                }
                else if (ex is OperationCanceledException)
                    return;


                // Any other failure is reported with its message only.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Passed as the callback to App.InicializarTokenDeCancelamento in btnExplodir_Executed. It
        /// collapses the progress bar and shows the cancelled message; because the catch there
        /// returns silently on OperationCanceledException, the user sees this message and no
        /// separate error box.
        /// </summary>
        private void CancelarExpandir()
        {
            ucProgressBar.Visibility = Visibility.Collapsed;
            CbMessageBox.Show(Lang.Message("Operacao_cancelada"), MessageBoxImagem.Sorry);
        }
        #endregion
    }
}
