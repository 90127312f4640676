/*
 * Context-menu handlers for the link-analysis window. They keep the per-session source selections
 * (integrated bases, temporary banks, data-enrichment services) in step with menu checkboxes. They
 * also run the expand, common-link and common-neighbour searches and delete selected board items
 * from the databases. Each menu handler reads which sources are ticked, calls the business layer
 * and then calls ColecaoDeItensAlterada to refresh the board. The expand handlers run their search
 * on a worker thread behind a progress bar and a cancel button. Every handler shows errors in a
 * message box rather than letting them escape.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using Newtonsoft.Json;
using Syncfusion.Data.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Reflection.Emit;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Xml.Linq;
using System.Xml.XPath;
using GMap.NET.WindowsPresentation;
using GMap.NET;
using GMap.NET.MapProviders;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra;
using System.Numerics;
using Syncfusion.Windows.Tools.Controls;
using Alturos.Yolo;
using SharpCompress.Readers;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para AnaliseDeVinculos.xaml
    /// </summary>
    public partial class AnaliseDeVinculos : Syncfusion.Windows.Shared.ChromelessWindow, INotifyPropertyChanged
    {
        #region Métodos

        #region Menu

        /// <summary>
        /// Handles one integrated-base checkbox. Its Tag carries the connection ID. The handler
        /// copies the tick state into that connection's session flag and then asks the App to
        /// refresh every window's view of the integrated bases.
        /// </summary>
        private void CbBaseIntegrada_Checked1(object sender, RoutedEventArgs e)
        {
            try
            {
                var chkBaseIntegrada = (CheckBox)sender;
                // Tag must hold a boxed int, or the unboxing cast throws and the error is shown in
                // the message box.
                var baseIntegrada = App.ConexoesBasesIntegradas.FirstOrDefault(con => con.ID == (int)chkBaseIntegrada.Tag);

                // IsChecked is a nullable bool, so an indeterminate (null) state goes to the else
                // branch and clears the flag, the same as unchecked.
                if (chkBaseIntegrada.IsChecked == true)
                {
                    baseIntegrada.SelecionadoSessaoCaseboard = true;
                }
                else
                {
                    baseIntegrada.SelecionadoSessaoCaseboard = false;
                }

                // Runs after the flag is set, so the refreshed windows see the new selection; the
                // current window is passed in as the source of the change.
                App.AtualizarVisualizacaoBasesIntegradasNasJanelas(this);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Handles one data-enrichment checkbox whose Tag is a CredencialED. The credential is
        /// looked up by its Servico value rather than by reference, so the Tag object need not be
        /// the same instance stored in the configuration.
        /// </summary>
        private void CbEnriquecimentoDeDados_Checked1(object sender, RoutedEventArgs e)
        {
            try
            {
                var chkBaseIntegrada = (CheckBox)sender;
                var baseIntegrada = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(con => con.Servico == ((CredencialED)chkBaseIntegrada.Tag).Servico);

                if (chkBaseIntegrada.IsChecked == true)
                {
                    baseIntegrada.SelecionadoSessaoCaseboard = true;
                }
                else
                {
                    baseIntegrada.SelecionadoSessaoCaseboard = false;
                }

                App.AtualizarVisualizacaoEnriquecimentoDeDadosNasJanelas(this);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Handles the parent checkbox that turns every temporary-bank child on or off while
        /// remembering the previous choice. For example, children with IDs 3, 5 and 8 where 3 and 8
        /// are ticked: unchecking the parent stores [3, 8] in its Tag and clears all three.
        /// Checking it again re-ticks 3 and 8 and leaves 5 off.
        /// </summary>
        private void CbBancosTemporarios_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox rootCheckBox = (CheckBox)sender;
                if (rootCheckBox == null)
                {
                    return;
                }

                // The parent checkbox is expected to be the Header of a MenuItem whose Items are
                // the child MenuItems, each with a CheckBox header.
                MenuItem parentItem = (MenuItem)rootCheckBox.Parent;

                if (parentItem == null)
                {
                    return;
                }

                // Only an explicit false takes the save-and-clear path; true or an indeterminate
                // null goes to the restore path.
                if (rootCheckBox.IsChecked == false)
                {
                    List<int> idsSelecionados = new List<int>();
                    foreach (var item in parentItem.Items.OfType<MenuItem>())
                    {
                        if (item.Header is CheckBox)
                        {
                            CheckBox checkBox = (CheckBox)item.Header;
                            if (checkBox.IsChecked == true)
                            {
                                idsSelecionados.Add((int)checkBox.Tag);
                            }

                            // Every child is cleared, ticked or not. In WPF, changing IsChecked
                            // raises that child's own Checked/Unchecked events, so any handler
                            // attached to the children runs once per changed child.
                            checkBox.IsChecked = false;
                        }
                    }

                    // The parent's Tag is reused as storage, so the remembered IDs survive until
                    // the parent is checked again.
                    rootCheckBox.Tag = idsSelecionados;
                }
                else
                {
                    // If the parent has never been unchecked, its Tag is not a List<int> and
                    // nothing is restored.
                    List<int> idsBasesConectarNoChecked = rootCheckBox.Tag as List<int>;
                    if (idsBasesConectarNoChecked == null)
                    {
                        return;
                    }

                    // Each remembered ID is matched against the children's int Tags; the lambda
                    // casts every child's Header to CheckBox while searching.
                    foreach (var idBaseConectada in idsBasesConectarNoChecked)
                    {
                        (parentItem.Items.OfType<MenuItem>().FirstOrDefault(mi => (int)((CheckBox)mi.Header).Tag == idBaseConectada).Header as CheckBox).IsChecked = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Handles one temporary-bank checkbox: finds the bank by the int ID in the Tag, copies the
        /// tick state into its session flag and refreshes that view in all windows.
        /// </summary>
        private void CbBancosTemporarios_Checked1(object sender, RoutedEventArgs e)
        {
            try
            {
                var chkBancoTemporario = (CheckBox)sender;
                var bancoTemporario = App.ConfiguracaoCaseboard.BancosTemporarios.FirstOrDefault(con => con.ID == (int)chkBancoTemporario.Tag);

                if (chkBancoTemporario.IsChecked == true)
                {
                    bancoTemporario.SelecionadoSessaoCaseboard = true;
                }
                else
                {
                    bancoTemporario.SelecionadoSessaoCaseboard = false;
                }

                App.AtualizarVisualizacaoBancosTemporariosNasJanelas(this);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same save-and-restore pattern as the temporary-bank parent checkbox, but it stores the
        /// ticked CredencialED objects. On restore it matches children by Servico, so credentials
        /// compare by service name, not by object identity.
        /// </summary>
        private void CbEnriquecimentoDeDados_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox rootCheckBox = (CheckBox)sender;
                if (rootCheckBox == null)
                {
                    return;
                }

                MenuItem parentItem = (MenuItem)rootCheckBox.Parent;

                if (parentItem == null)
                {
                    return;
                }

                if (rootCheckBox.IsChecked == false)
                {
                    var credenciaisSelecionadas = new List<CredencialED>();
                    foreach (var item in parentItem.Items.OfType<MenuItem>())
                    {
                        if (item.Header is CheckBox)
                        {
                            var checkBox = (CheckBox)item.Header;
                            if (checkBox.IsChecked == true)
                            {
                                credenciaisSelecionadas.Add((CredencialED)checkBox.Tag);
                            }

                            checkBox.IsChecked = false;
                        }
                    }

                    // The parent's Tag now holds the saved credentials list until the next check.
                    rootCheckBox.Tag = credenciaisSelecionadas;
                }
                else
                {
                    var credenciaisConectarNoChecked = rootCheckBox.Tag as List<CredencialED>;
                    if (credenciaisConectarNoChecked == null)
                    {
                        return;
                    }

                    // For each saved credential, the first child whose credential has the same
                    // Servico is ticked again.
                    foreach (var credencial in credenciaisConectarNoChecked)
                    {
                        (parentItem.Items.OfType<MenuItem>().FirstOrDefault(mi => ((CredencialED)((CheckBox)mi.Header).Tag).Servico == credencial.Servico).Header as CheckBox).IsChecked = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Shared cancel action: it is passed to the progress bar as the cancel button's click
        /// handler and forwards to the App's cancellation.
        /// </summary>
        private void btnCancelarExpandir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.CancelarAcao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Expands the board from the sources ticked under this menu. It reads the options on the
        /// UI thread, runs the expansion on a worker thread, then refreshes the board and closes
        /// the progress bar.
        /// </summary>
        private async void MiExecutarExplodir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The wait cursor is disposed when the using block ends, including on the early
                // return and when an exception leaves the block.
                using (new WaitCursor(TipoCursor.AnaliseDeVinculos))
                {
                    var miExecutarExplodir = sender as MenuItem;
                    // The clicked item's parent menu holds the source checkboxes that
                    // GetOpcoesSelecionarBancosExplodir reads.
                    var ctxExplodir = miExecutarExplodir.Parent as MenuItem;
                    if (ctxExplodir == null)
                    {
                        return;
                    }
                    // The cancellation token is set up before any work starts, so the cancel
                    // button shown next can stop the background expansion.
                    App.InicializarTokenDeCancelamento(CancelarExpandir);

                    ucProgressBar.InicializarProgressBar(Lang.Label("Expandindo_TP"), 10, true);
                    ucProgressBar.MostrarBotaoCancelar(btnCancelarExpandir_Click);

                    // The options are copied into locals on the UI thread because WPF controls
                    // cannot be read from the worker thread used below.
                    bool baseDeInteligencia, basesIntegradas, bancoTemporario, enriquecimentoDeDados;
                    var retornoSelecioanarOpcoesExplodir = GetOpcoesSelecionarBancosExplodir(ctxExplodir);
                    baseDeInteligencia = retornoSelecioanarOpcoesExplodir.BaseDeInteligencia;
                    basesIntegradas = retornoSelecioanarOpcoesExplodir.BasesIntegradas;
                    bancoTemporario = retornoSelecioanarOpcoesExplodir.BancoTemporario;
                    enriquecimentoDeDados = retornoSelecioanarOpcoesExplodir.EnriquecimentoDeDados;

                    // Awaiting returns to the UI thread, so the board refresh and progress-bar
                    // calls after it run where the controls live.
                    await Task.Run(() =>
                    {
                        ExecutarFuncaoExpandir(baseDeInteligencia, basesIntegradas, bancoTemporario, enriquecimentoDeDados);
                    });
                    ColecaoDeItensAlterada();

                    ucProgressBar.FinalizarProgresso();
                    ucProgressBar.EsconderBotaoCancelar();
                }
            }
            catch (Exception ex)
            {
                // On failure the progress bar is collapsed directly and the cancel button hidden
                // before deciding whether to report the error.
                ucProgressBar.Visibility = System.Windows.Visibility.Collapsed;
                ucProgressBar.EsconderBotaoCancelar();

                // Cancellation is silent: an OperationCanceledException, or an AggregateException
                // containing at least one, ends the handler without a message; any other error is
                // shown.
                if (ex is AggregateException)
                {
                    if ((ex as AggregateException).InnerExceptions.Any(a => a is OperationCanceledException))
                    {
                        return;
                    }
                }
                else if (ex is OperationCanceledException)
                {
                    return;
                }

                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Expands using the choices made in the ExplodirComFiltro dialog. The dialog is modal, so
        /// the handler waits until it closes and does nothing unless Continuar is set.
        /// </summary>
        private async void MiExplodirComFiltro_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var formExplodirComFiltro = new ExplodirComFiltro
                {
                    Owner = this
                };
                formExplodirComFiltro.ShowDialog();

                if (!formExplodirComFiltro.Continuar)
                {
                    return;
                }

                using (new WaitCursor(TipoCursor.AnaliseDeVinculos))
                {
                    // Builds a quoted, comma-separated list, for example ["Pessoa", "Telefone"]
                    // becomes 'Pessoa','Telefone'; an empty list yields two quote characters only.
                    var tabelasEntidadesFiltradas = "'" + string.Join("','", formExplodirComFiltro.EntidadesFiltradas) + "'";
                    var tabelasLigacoesFiltradas = "'" + string.Join("','", formExplodirComFiltro.LigacoesFiltradas) + "'";
                    // Each source is searched only when the dialog returned at least one item for
                    // it.
                    var pesquisarBaseCaseboard = formExplodirComFiltro.BasesCaseboardFiltradas.Any();
                    var pesquisarBasesIntegradas = formExplodirComFiltro.BasesIntegradasFiltradas.Any();
                    var pesquisarBaseTemporaria = formExplodirComFiltro.BancosTemporariosFiltrados.Any();
                    var pesquisarBaseColab = formExplodirComFiltro.ColabFiltrados.Any();
                    var pesquisarEnriquecimentoDeDados = formExplodirComFiltro.EnriquecimentosDeDadosFiltrados.Any();

                    ucProgressBar.MostrarBotaoCancelar(btnCancelarExpandir_Click);
                    ucProgressBar.InicializarProgressBar(Lang.Label("Expandindo_TP"), 10, true);
                    // Both the quoted strings and the original lists go to the worker-thread
                    // expansion, so it can use either form.
                    await Task.Run(() =>
                    {
                        ExecutarFuncaoExpandirComFiltro(tabelasEntidadesFiltradas, tabelasLigacoesFiltradas, pesquisarBaseCaseboard, pesquisarBasesIntegradas, pesquisarBaseTemporaria,
                                                        pesquisarBaseColab, pesquisarEnriquecimentoDeDados, formExplodirComFiltro.EntidadesFiltradas, formExplodirComFiltro.LigacoesFiltradas);
                    });
                    ColecaoDeItensAlterada();

                    ucProgressBar.FinalizarProgresso();
                    ucProgressBar.EsconderBotaoCancelar();
                }
            }
            catch (Exception ex)
            {
                // Unlike the unfiltered expansion, the error path finishes the progress bar rather
                // than collapsing it, then applies the same silent-cancellation rule.
                ucProgressBar.FinalizarProgresso();
                ucProgressBar.EsconderBotaoCancelar();

                if (ex is AggregateException)
                {
                    if ((ex as AggregateException).InnerExceptions.Any(a => a is OperationCanceledException))
                    {
                        return;
                    }
                }
                else if (ex is OperationCanceledException)
                {
                    return;
                }

                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Finds common links among the board items, querying each ticked source in turn: main
        /// base, then integrated bases, then temporary banks. It runs on the UI thread with no
        /// progress bar or cancellation, and passes empty filters, then refreshes the board once at
        /// the end.
        /// </summary>
        private void MiExecutarLigacoesEmComum_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var miExecutarLigacoesEmComum = sender as MenuItem;
                MenuItem ctxLigacoesEmComum = miExecutarLigacoesEmComum.Parent as MenuItem;
                if (ctxLigacoesEmComum == null)
                {
                    return;
                }

                using (new WaitCursor(TipoCursor.AnaliseDeVinculos))
                {
                    bool pesquisarBaseCaseboard, pesquisarBasesIntegradas, pesquisarBaseTemporaria;
                    var retornoSelecionarOpcoesLigacoesOuVizinhos = GetOpcoesSelecionarLigacoesOuVizinhosEmComum(ctxLigacoesEmComum);
                    pesquisarBaseCaseboard = retornoSelecionarOpcoesLigacoesOuVizinhos.BaseDeInteligencia;
                    pesquisarBasesIntegradas = retornoSelecionarOpcoesLigacoesOuVizinhos.BasesIntegradas;
                    pesquisarBaseTemporaria = retornoSelecionarOpcoesLigacoesOuVizinhos.BancoTemporario;

                    if (pesquisarBaseCaseboard)
                    {
                        ItensRelacionados.LigacoesEmComum(Board, "", "");
                    }

                    if (pesquisarBasesIntegradas)
                    {
                        ItensRelacionados.LigacoesEmcomumBasesIntegradas(Board, new List<string>());
                    }

                    if (pesquisarBaseTemporaria)
                    {
                        ItensRelacionados.LigacoesEmComumBancoTemporario(Board, "", "");
                    }
                    ColecaoDeItensAlterada();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Common-neighbour search over the ticked sources with empty filters. The final false
        /// argument is the only difference from the simultaneous variant below.
        /// </summary>
        private void MiExecutarVizinhosEmComum_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var miExecutarVizinhosEmComum = sender as MenuItem;
                MenuItem ctxVizinhosEmComum = miExecutarVizinhosEmComum.Parent as MenuItem;
                if (ctxVizinhosEmComum == null)
                {
                    return;
                }

                using (new WaitCursor(TipoCursor.AnaliseDeVinculos))
                {
                    bool pesquisarBaseCaseboard, pesquisarBasesIntegradas, pesquisarBaseTemporaria;
                    var retornoSelecionarOpcoesLigacoesOuVizinhos = GetOpcoesSelecionarLigacoesOuVizinhosEmComum(ctxVizinhosEmComum);
                    pesquisarBaseCaseboard = retornoSelecionarOpcoesLigacoesOuVizinhos.BaseDeInteligencia;
                    pesquisarBasesIntegradas = retornoSelecionarOpcoesLigacoesOuVizinhos.BasesIntegradas;
                    pesquisarBaseTemporaria = retornoSelecionarOpcoesLigacoesOuVizinhos.BancoTemporario;

                    if (pesquisarBaseCaseboard)
                    {
                        ItensRelacionados.VizinhosEmComumBanco(Board, "", "", false);
                    }

                    if (pesquisarBasesIntegradas)
                    {
                        ItensRelacionados.VizinhosEmComumBasesIntegradas(Board, new List<string>(), new List<string>(), false);
                    }

                    if (pesquisarBaseTemporaria)
                    {
                        ItensRelacionados.VizinhosEmComumBancoTemporario(Board, "", "", false);
                    }
                    ColecaoDeItensAlterada();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same as the common-neighbour search but passes true as the last argument to each source
        /// query.
        /// </summary>
        private void MiExecutarVizinhosEmComumSimultaneos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var miExecutarVizinhosEmComumSimultaneos = sender as MenuItem;
                MenuItem ctxVizinhosEmComum = miExecutarVizinhosEmComumSimultaneos.Parent as MenuItem;
                if (ctxVizinhosEmComum == null)
                {
                    return;
                }

                using (new WaitCursor(TipoCursor.AnaliseDeVinculos))
                {
                    bool pesquisarBaseCaseboard, pesquisarBasesIntegradas, pesquisarBaseTemporaria;
                    var retornoSelecionarOpcoesVizinhos = GetOpcoesSelecionarLigacoesOuVizinhosEmComum(ctxVizinhosEmComum);
                    pesquisarBaseCaseboard = retornoSelecionarOpcoesVizinhos.BaseDeInteligencia;
                    pesquisarBasesIntegradas = retornoSelecionarOpcoesVizinhos.BasesIntegradas;
                    pesquisarBaseTemporaria = retornoSelecionarOpcoesVizinhos.BancoTemporario;

                    if (pesquisarBaseCaseboard)
                    {
                        ItensRelacionados.VizinhosEmComumBanco(Board, "", "", true);
                    }

                    if (pesquisarBasesIntegradas)
                    {
                        ItensRelacionados.VizinhosEmComumBasesIntegradas(Board, new List<string>(), new List<string>(), true);
                    }

                    if (pesquisarBaseTemporaria)
                    {
                        ItensRelacionados.VizinhosEmComumBancoTemporario(Board, "", "", true);
                    }
                    ColecaoDeItensAlterada();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void MiPesquisarRegistrosSemelhantes_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Deletes the selected entities and links from the databases after validation and
        /// confirmation, then removes the selection from the board.
        /// </summary>
        private void MiExecutarExcluirDoBanco_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<EntidadeVisual> entidadesExcluir = Board.GetEntidadesVisuaisSelecionadas();
                List<LigacaoVisual> ligacoesExcluir = Board.GetLigacoesVisuaisSelecionadas(true);

                // Entity validation runs only when entities are selected; a false result aborts
                // before any prompt.
                if (entidadesExcluir.Any())
                {
                    if (!AnaliseHelper.ValidarExclusaoDeEntidades(entidadesExcluir.Select(ent => ent.Entidade).ToList()))
                    {
                        return;
                    }
                }

                // The deletion cannot be undone, so No or Cancel stops here.
                MessageBoxResult result = CbMessageBox.Show(Lang.Message("Depois_de_finalizada_a_exclusao_do_banco_de_dados_nao_pode_ser_desfeita_Deseja_continuar"),
                    Lang.Label("Excluir_do_banco_de_dados"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);
                if (result == MessageBoxResult.No || result == MessageBoxResult.Cancel)
                {
                    return;
                }

                // Permission filtering and main-database deletion happen only when the main base
                // is in use for the session.
                if (App.PesquisarBaseCaseboard)
                {
                    // Only items with IdBanco greater than zero are checked for permissions; items
                    // without a positive ID are never marked forbidden.
                    List<Segmentacao> listaEntidadeNaoPermitida = SegmentacaoBO.GetPermissoesEntidade(entidadesExcluir.Where(ent => ent.Entidade.IdBanco > 0).Select(ent => ent.Entidade.IdBanco).ToList(), App.ConfiguracaoCaseboard.Conexao);
                    List<Segmentacao> listaLigacoesNaoPermitida = SegmentacaoBO.GetPermissoesLigacao(ligacoesExcluir.Where(lig => lig.Ligacao.IdBanco > 0).Select(lig => lig.Ligacao.IdBanco).ToList(), App.ConfiguracaoCaseboard.Conexao);

                    // If either list has any item marked NaoRemover, the user must agree to delete
                    // only the permitted items.
                    if (listaEntidadeNaoPermitida.Any(seg => seg.NaoRemover) || listaLigacoesNaoPermitida.Any(seg => seg.NaoRemover))
                    {
                        result = CbMessageBox.Show(Lang.Message("Alguns_itens_nao_poderao_ser_excluidos_porque_este_usuario_nao_possui_autorizacao_para_exclui_los_Deseja_continuar_e_excluir_somente_os_itens_permitidos"), Lang.Label("Seguranca"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Aviso);
                        if (result == MessageBoxResult.No || result == MessageBoxResult.Cancel)
                        {
                            return;
                        }
                    }

                    if (listaEntidadeNaoPermitida.Any(seg => seg.NaoRemover))
                    {
                        // Each forbidden ObjetoID is expected to match an entity in the list,
                        // since First throws when nothing matches.
                        foreach (var segmentacao in listaEntidadeNaoPermitida.Where(seg => seg.NaoRemover))
                        {
                            entidadesExcluir.Remove(entidadesExcluir.First(ent => ent.Entidade.IdBanco == segmentacao.ObjetoID));
                        }
                    }

                    if (listaLigacoesNaoPermitida.Any(seg => seg.NaoRemover))
                    {
                        foreach (var segmentacao in listaLigacoesNaoPermitida.Where(seg => seg.NaoRemover))
                        {
                            ligacoesExcluir.Remove(ligacoesExcluir.First(lig => lig.Ligacao.IdBanco == segmentacao.ObjetoID));
                        }
                    }

                    // The filtered lists are deleted along with the logged-in user, the tool and
                    // the machine IP.
                    EntidadeBO.Excluir(entidadesExcluir.Select(ent => ent.Entidade).ToList(), App.UsuarioLogado, Ferramenta.AnaliseDeVinculos, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    LigacaoBO.Excluir(ligacoesExcluir.Select(lig => lig.Ligacao).ToList(), App.UsuarioLogado, Ferramenta.AnaliseDeVinculos, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                }

                // Every temporary bank selected for the session receives the same deletions. The
                // lists are the permission-filtered ones only when the main-base branch ran above.
                foreach (var bancoTemporario in App.ConfiguracaoCaseboard.BancosTemporarios.Where(ban => ban.SelecionadoSessaoCaseboard))
                {
                    BancoTemporarioBO.ExcluirEntidade(entidadesExcluir.Select(ent => ent.Entidade).ToList(), bancoTemporario.GuidBanco, App.UsuarioLogado, bancoTemporario);
                    BancoTemporarioBO.ExcluirLigacao(ligacoesExcluir.Select(lig => lig.Ligacao).ToList(), bancoTemporario.GuidBanco, App.UsuarioLogado, bancoTemporario);
                }

                // Board removal uses the board's current selection, not the filtered lists passed
                // to the deletes.
                Board.ExcluirSelecionados();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion Menu

        #endregion Métodos
    }
}
