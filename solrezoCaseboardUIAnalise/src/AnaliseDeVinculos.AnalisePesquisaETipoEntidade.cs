/*
 * Command handlers for the link-analysis window act on the board of visual entities it holds in
 * Board. The analysis handlers and the quick board search load a panel into the side column,
 * reopening the column if it is collapsed. The other search handlers, the sets handler and the
 * icon dialog open modal windows, most of them gated by a login or license check. The entity-type
 * and formatting handlers change the selected entities, add an undo entry before changing them,
 * then run IniciarVisual and Desenhar on each entity and redraw its links. Every handler shows any
 * exception in an error message box instead of rethrowing it.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using _solrezo.UTILS;
using GenericParsing;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using Newtonsoft.Json;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.Windows.Edit;
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AnaliseDeVinculos : ChromelessWindow, INotifyPropertyChanged
    {
        #region analises
        /// <summary>
        /// Opens the homophily panel in the side column. The check covers every visual entity on
        /// the board, not only the selected ones. The other four analysis handlers below follow the
        /// same steps and differ only in header label and panel type.
        /// </summary>
        private void btnHomofilia_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var entidadesVisuais = Board.GetEntidadesVisuais();
                // With an empty board, a localized message with the "Metricas" caption is shown
                // and the handler returns before touching the column, header or panel.
                if (!entidadesVisuais.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nao_existem_objetos_no_diagrama"), Lang.Label("Metricas"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }

                // A width of 0 means the column is collapsed, so it is reopened at 300; a nonzero
                // width is kept. For example, 0 becomes 300, while a width of 250 the user dragged
                // stays 250.
                if (colunaPropriedades.Width.Value == 0)
                    colunaPropriedades.Width = new GridLength(300);

                txtHeaderPropriedades.Text = Lang.Label("Homofilia");

                // Content is cleared before the new panel is built, so if the panel constructor
                // throws, the column is left empty and the catch below shows the error.
                gbPropriedades.Content = null;
                // The panel receives the window itself rather than only the board.
                SBHomofilia sbHomofilia = new SBHomofilia(this);
                gbPropriedades.Content = sbHomofilia;
            }
            catch (Exception erro)
            {
                // Exceptions are shown with the error image and not rethrown, so a failed command
                // leaves the window open and usable.
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Opens the link-prediction panel after the same empty-board check and column reopening as
        /// the homophily handler.
        /// </summary>
        private void btnPredicaoDeLigacoes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var entidadesVisuais = Board.GetEntidadesVisuais();
                if (!entidadesVisuais.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nao_existem_objetos_no_diagrama"), Lang.Label("Metricas"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }

                if (colunaPropriedades.Width.Value == 0)
                    colunaPropriedades.Width = new GridLength(300);

                txtHeaderPropriedades.Text = Lang.Label("Predicao_de_Ligacoes");

                gbPropriedades.Content = null;
                SBPredicaoDeLigacoes sbPredicaoDeLigacoes = new SBPredicaoDeLigacoes(this);
                gbPropriedades.Content = sbPredicaoDeLigacoes;
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Opens the community-detection panel after the same empty-board check and column
        /// reopening.
        /// </summary>
        private void btnDeteccaoDeComunidades_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var entidadesVisuais = Board.GetEntidadesVisuais();
                if (!entidadesVisuais.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nao_existem_objetos_no_diagrama"), Lang.Label("Metricas"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }

                if (colunaPropriedades.Width.Value == 0)
                    colunaPropriedades.Width = new GridLength(300);

                txtHeaderPropriedades.Text = Lang.Label("Deteccao_de_Comunidades");

                gbPropriedades.Content = null;
                SBDeteccaoDeComunidades sbDeteccaoDeComunidades = new SBDeteccaoDeComunidades(this);
                gbPropriedades.Content = sbDeteccaoDeComunidades;
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Opens the cliques panel after the same empty-board check and column reopening.
        /// </summary>
        private void btnDeteccaoDeCliques_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var entidadesVisuais = Board.GetEntidadesVisuais();
                if (!entidadesVisuais.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nao_existem_objetos_no_diagrama"), Lang.Label("Metricas"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }

                if (colunaPropriedades.Width.Value == 0)
                    colunaPropriedades.Width = new GridLength(300);

                txtHeaderPropriedades.Text = Lang.Label("Deteccao_de_Cliques");

                gbPropriedades.Content = null;
                // Unlike the other analysis panels, this one is constructed with Board rather than
                // with the window.
                SBCliques sbCliques = new SBCliques(Board);
                gbPropriedades.Content = sbCliques;
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Opens the core-and-periphery panel after the same empty-board check and column
        /// reopening.
        /// </summary>
        private void btnNucleoCentralEPeriferias_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var entidadesVisuais = Board.GetEntidadesVisuais();
                if (!entidadesVisuais.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nao_existem_objetos_no_diagrama"), Lang.Label("Metricas"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }

                if (colunaPropriedades.Width.Value == 0)
                    colunaPropriedades.Width = new GridLength(300);

                txtHeaderPropriedades.Text = Lang.Label("Nucleo_central_e_periferias");

                gbPropriedades.Content = null;
                SBNucleoCentralEPeriferias sbNucleoCentralEPeriferias = new SBNucleoCentralEPeriferias(this);
                gbPropriedades.Content = sbNucleoCentralEPeriferias;
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion
        #region pesquisa
        /// <summary>
        /// Quick search on the board has no empty-board check and no login check. A collapsed
        /// column reopens at 320 instead of 300, but a column already opened at 300 by an analysis
        /// keeps 300.
        /// </summary>
        private void btnPesquisaRapidaNoBoard_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (colunaPropriedades.Width.Value == 0)
                    colunaPropriedades.Width = new GridLength(320);

                txtHeaderPropriedades.Text = Lang.Label("Pesquisa_Rapida");

                gbPropriedades.Content = null;
                SBPesquisaRapidaBoard sbPesquisaRapidaBoard = new SBPesquisaRapidaBoard(Board);
                gbPropriedades.Content = sbPesquisaRapidaBoard;
                // Focus is requested only after the panel has been placed as content, so the
                // search term can be typed right away.
                sbPesquisaRapidaBoard.txtTermoPesquisa.Focus();
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Opens visual search as a modal dialog. When VerificaSeUsuarioEstaLogado returns false,
        /// the handler returns without any message of its own.
        /// </summary>
        private void btnPesquisaVisual_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                // The explicit casts on the arguments, null among them, make the compiler pick the
                // constructor overload that takes an ArquivoCaseboard and an object.
                new PesquisaVisual((ArquivoCaseboard)null, (object)this).ShowDialog();
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Opens scored visual search modally, with the same login gate as visual search.
        /// </summary>
        private void btnPesquisaVisualPontuada_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                new PesquisaVisualPontuada(null, this).ShowDialog();
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Opens quick database search modally, with the same login gate.
        /// </summary>
        private void btnPesquisaRapidaNoBancoDeDados_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                new PesquisaRapida(this).ShowDialog();
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// This is gated by the license check for the Criminosidade_Brazil tool. When the check
        /// passes, only a localized notice with the Sorry image is shown and no dialog opens.
        /// </summary>
        private void btnPesquisaWebServices_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Criminosidade_Brazil, true))
                    return;

                CbMessageBox.Show(Lang.Message("Em_desenvolvimento"), MessageBoxImagem.Sorry);
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Opens data enrichment modally. A failed license check for EnriquecimentoDeDados returns
        /// without opening anything.
        /// </summary>
        private void btnEnriquecimentoDeDados_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.EnriquecimentoDeDados, true))
                    return;

                new EnriquecimentoDeDados(this).ShowDialog();
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Opens web search modally, gated by the PesquisaWeb license check.
        /// </summary>
        private void btnPesquisaWeb_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PesquisaWeb, true))
                    return;

                new PesquisaWeb(this).ShowDialog();
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Opens search in files modally, gated by the PesquisaEmArquivos license check.
        /// </summary>
        private void btnPesquisaEmArquivos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PesquisaEmArquivos, true))
                    return;

                new PesquisaEmArquivos(this).ShowDialog();
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion
        #region conjuntos
        /// <summary>
        /// Opens the sets window modally, gated by the Conjuntos license check.
        /// </summary>
        private void btnConjuntos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Conjuntos, true))
                    return;

                new Conjuntos(-1, this).ShowDialog();
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion
        #region Formatação de entidades
        /// <summary>
        /// Shows at most one of the three formatting groups, the one matching the given entity
        /// type. It toggles the Grid that contains each formatting control rather than the control
        /// itself. A control with no Grid ancestor yields null and is skipped, so each visibility
        /// change is null-guarded.
        /// </summary>
        private void MostarOcultarBotoesFormatacaoTipoDeEntidade(TipoEntidade tipoEntidade)
        {
            Grid grdFormatarFormaGeometrica = ObjetoVisualHelper.LocalizarParent<Grid>(ucFormatarFormaGeometrica);
            Grid grdFormatarLinhaDeTema = ObjetoVisualHelper.LocalizarParent<Grid>(ucFormatarLinhaDeTema);
            Grid grdFormatarCaixaDeEvento = ObjetoVisualHelper.LocalizarParent<Grid>(ucFormatarCaixaDeEvento);

            // All three groups are collapsed first, so after the switch only the matching group is
            // visible. For example, LinhaDeTema leaves only the theme-line group shown.
            if (grdFormatarFormaGeometrica != null)
                grdFormatarFormaGeometrica.Visibility = Visibility.Collapsed;
            if (grdFormatarLinhaDeTema != null)
                grdFormatarLinhaDeTema.Visibility = Visibility.Collapsed;
            if (grdFormatarCaixaDeEvento != null)
                grdFormatarCaixaDeEvento.Visibility = Visibility.Collapsed;

            switch (tipoEntidade)
            {
                case TipoEntidade.LinhaDeTema:
                    if (grdFormatarLinhaDeTema != null)
                        grdFormatarLinhaDeTema.Visibility = Visibility.Visible;
                    if (grdFormatarCaixaDeEvento != null)
                        grdFormatarCaixaDeEvento.Visibility = Visibility.Collapsed;
                    if (grdFormatarFormaGeometrica != null)
                        grdFormatarFormaGeometrica.Visibility = Visibility.Collapsed;
                    break;
                case TipoEntidade.CaixaDeEvento:
                    if (grdFormatarLinhaDeTema != null)
                        grdFormatarLinhaDeTema.Visibility = Visibility.Collapsed;
                    if (grdFormatarCaixaDeEvento != null)
                        grdFormatarCaixaDeEvento.Visibility = Visibility.Visible;
                    if (grdFormatarFormaGeometrica != null)
                        grdFormatarFormaGeometrica.Visibility = Visibility.Collapsed;
                    break;
                case TipoEntidade.FormaGeometrica:
                    if (grdFormatarLinhaDeTema != null)
                        grdFormatarLinhaDeTema.Visibility = Visibility.Collapsed;
                    if (grdFormatarCaixaDeEvento != null)
                        grdFormatarCaixaDeEvento.Visibility = Visibility.Collapsed;
                    if (grdFormatarFormaGeometrica != null)
                        grdFormatarFormaGeometrica.Visibility = Visibility.Visible;
                    break;
                // Icone, and any type not listed, leaves all three groups collapsed, since icons
                // have no shape, theme-line or event-box formatting group here.
                case TipoEntidade.Icone:
                default:
                    if (grdFormatarFormaGeometrica != null)
                        grdFormatarFormaGeometrica.Visibility = Visibility.Collapsed;
                    if (grdFormatarLinhaDeTema != null)
                        grdFormatarLinhaDeTema.Visibility = Visibility.Collapsed;
                    if (grdFormatarCaixaDeEvento != null)
                        grdFormatarCaixaDeEvento.Visibility = Visibility.Collapsed;
                    break;
            }
        }
        /// <summary>
        /// Turns every selected entity into an icon. With nothing selected, it returns before
        /// adding an undo entry, changing the buttons or marking the board edited.
        /// </summary>
        private void btnIcone_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var entidadesVisuais = Board.GetEntidadesVisuaisSelecionadas();
                if (!entidadesVisuais.Any())
                    return;

                // The undo entry is added while the entities still hold their previous type, with
                // null passed for the second argument and TipoEntidade as the attribute.
                Board.DesfazerRefazer.AddAcaoVisual(entidadesVisuais, null, AtributoVisual.TipoEntidade);

                foreach (var entidadeVisual in entidadesVisuais)
                {
                    entidadeVisual.TipoDeEntidade = TipoEntidade.Icone;
                    // IniciarVisual runs before Desenhar for each entity, and the same order is
                    // kept in every handler that changes an entity's look.
                    entidadeVisual.IniciarVisual();
                    entidadeVisual.Desenhar();
                    // Links attached to the entity are redrawn after it, so they are drawn against
                    // its new visual.
                    foreach (var ligacaoVisual in entidadeVisual.LigacoesVisuais)
                    {
                        ligacaoVisual.Desenhar();
                    }
                }
                // Syncs the formatting groups with the new type. For Icone, this collapses all
                // three groups.
                MostarOcultarBotoesFormatacaoTipoDeEntidade(TipoEntidade.Icone);

                // LightGray marks the active type button and the other three are set transparent.
                // Each of the four type handlers sets all four buttons, so exactly one stays
                // highlighted.
                ucTipoEntidade.btnIcone.Background = Brushes.LightGray;
                ucTipoEntidade.btnLinhaDeTema.Background = Brushes.Transparent;
                ucTipoEntidade.btnForma.Background = Brushes.Transparent;
                ucTipoEntidade.btnCaixaDeEvento.Background = Brushes.Transparent;

                // Marks the board as having unsaved edits.
                Board.Editado = true;
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Same steps as btnIcone_Executed, but sets FormaGeometrica, which makes the shape
        /// formatting group visible and highlights btnForma.
        /// </summary>
        private void btnFormaGeometrica_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var entidadesVisuais = Board.GetEntidadesVisuaisSelecionadas();
                if (!entidadesVisuais.Any())
                    return;

                Board.DesfazerRefazer.AddAcaoVisual(entidadesVisuais, null, AtributoVisual.TipoEntidade);

                foreach (var entidadeVisual in entidadesVisuais)
                {
                    entidadeVisual.TipoDeEntidade = TipoEntidade.FormaGeometrica;
                    entidadeVisual.IniciarVisual();
                    entidadeVisual.Desenhar();
                    foreach (var ligacaoVisual in entidadeVisual.LigacoesVisuais)
                    {
                        ligacaoVisual.Desenhar();
                    }
                }
                MostarOcultarBotoesFormatacaoTipoDeEntidade(TipoEntidade.FormaGeometrica);

                ucTipoEntidade.btnIcone.Background = Brushes.Transparent;
                ucTipoEntidade.btnLinhaDeTema.Background = Brushes.Transparent;
                ucTipoEntidade.btnForma.Background = Brushes.LightGray;
                ucTipoEntidade.btnCaixaDeEvento.Background = Brushes.Transparent;

                Board.Editado = true;
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Same steps with LinhaDeTema, which shows the theme-line group and highlights
        /// btnLinhaDeTema.
        /// </summary>
        private void btnLinhaDeTema_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var entidadesVisuais = Board.GetEntidadesVisuaisSelecionadas();
                if (!entidadesVisuais.Any())
                    return;

                Board.DesfazerRefazer.AddAcaoVisual(entidadesVisuais, null, AtributoVisual.TipoEntidade);

                foreach (var entidadeVisual in entidadesVisuais)
                {
                    entidadeVisual.TipoDeEntidade = TipoEntidade.LinhaDeTema;
                    entidadeVisual.IniciarVisual();
                    entidadeVisual.Desenhar();
                    foreach (var ligacaoVisual in entidadeVisual.LigacoesVisuais)
                    {
                        ligacaoVisual.Desenhar();
                    }
                }
                MostarOcultarBotoesFormatacaoTipoDeEntidade(TipoEntidade.LinhaDeTema);

                ucTipoEntidade.btnIcone.Background = Brushes.Transparent;
                ucTipoEntidade.btnLinhaDeTema.Background = Brushes.LightGray;
                ucTipoEntidade.btnForma.Background = Brushes.Transparent;
                ucTipoEntidade.btnCaixaDeEvento.Background = Brushes.Transparent;

                Board.Editado = true;
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Same steps with CaixaDeEvento, which shows the event-box group and highlights
        /// btnCaixaDeEvento.
        /// </summary>
        private void btnCaixaDeEvento_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var entidadesVisuais = Board.GetEntidadesVisuaisSelecionadas();
                if (!entidadesVisuais.Any())
                    return;

                Board.DesfazerRefazer.AddAcaoVisual(entidadesVisuais, null, AtributoVisual.TipoEntidade);

                foreach (var entidadeVisual in entidadesVisuais)
                {
                    entidadeVisual.TipoDeEntidade = TipoEntidade.CaixaDeEvento;
                    entidadeVisual.IniciarVisual();
                    entidadeVisual.Desenhar();
                    foreach (var ligacaoVisual in entidadeVisual.LigacoesVisuais)
                    {
                        ligacaoVisual.Desenhar();
                    }
                }
                MostarOcultarBotoesFormatacaoTipoDeEntidade(TipoEntidade.CaixaDeEvento);

                ucTipoEntidade.btnIcone.Background = Brushes.Transparent;
                ucTipoEntidade.btnLinhaDeTema.Background = Brushes.Transparent;
                ucTipoEntidade.btnForma.Background = Brushes.Transparent;
                ucTipoEntidade.btnCaixaDeEvento.Background = Brushes.LightGray;

                Board.Editado = true;
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Lets the user pick an icon, then applies it to the selected entities. The selection is
        /// read only after the dialog closes with OK. If nothing is selected at that point, the
        /// chosen icon is discarded. The outer catch only sees exceptions that escape the inner
        /// catch's own message box.
        /// </summary>
        private void btnAlterarIcone_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                try
                {
                    IconesAdicionar iconesAdicionar = new IconesAdicionar();
                    iconesAdicionar.Owner = this;
                    iconesAdicionar.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    // No entity is passed to the dialog, and the chosen icon is applied to every
                    // selected entity afterwards.
                    iconesAdicionar.EntidadeSelecionada = null;
                    iconesAdicionar.ShowDialog();
                    if (iconesAdicionar.DialogResult == true)
                    {
                        var entidadesVisuais = Board.GetEntidadesVisuaisSelecionadas();
                        if (!entidadesVisuais.Any())
                            return;

                        // The undo entry uses the IconeEntidade attribute and is added before any
                        // icon changes.
                        Board.DesfazerRefazer.AddAcaoVisual(entidadesVisuais, null, AtributoVisual.IconeEntidade);

                        foreach (var entidadeVisual in entidadesVisuais)
                        {
                            entidadeVisual.Entidade.Icone = iconesAdicionar.IconeSelecionado;
                            // The icon style is derived from the new icon through IconeHelper, so
                            // EstiloDeIcone matches the icon just assigned.
                            entidadeVisual.EstiloDeIcone = IconeHelper.GetEstiloIcone(entidadeVisual.Entidade.Icone);
                            entidadeVisual.IniciarVisual();
                            entidadeVisual.Desenhar();
                        }
                        // SelecaoAlterada runs once, after all entities have been updated,
                        // followed by the edited flag.
                        SelecaoAlterada();
                        this.Board.Editado = true;
                    }
                }
                catch (Exception erro)
                {
                    CbMessageBox.Show(erro.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                }
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Loads an image file and sets it as the display image of each selected entity. A
        /// cancelled dialog does nothing. If nothing is selected, the handler returns before the
        /// file is read.
        /// </summary>
        private void btnAlterarImagemExibicao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                // The filter uses the WinForms format of a label, a pipe, then semicolon-separated
                // patterns, so only the listed image extensions are offered.
                openFileDialog.Filter = $"{Lang.Label("Arquivos_de_Imagem")}|*.jpg; *.jpeg; *.gif; *.tiff; *.png; *.bmp";
                openFileDialog.DefaultExt = ".jpg";
                openFileDialog.Multiselect = false;
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var entidadesVisuais = Board.GetEntidadesVisuaisSelecionadas();
                    if (!entidadesVisuais.Any())
                        return;

                    byte[] binario;
                    // The file is read once into a single byte array sized from FileInfo.Length,
                    // before the loop over the entities.
                    FileInfo fileInfo = new FileInfo(openFileDialog.FileName);
                    using (System.IO.FileStream fs = new System.IO.FileStream(openFileDialog.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        binario = new byte[fileInfo.Length];
                        fs.Read(binario, 0, (int)fileInfo.Length);
                    }

                    // The undo entry uses the ImagemExibicaoEntidade attribute and is added before
                    // any entity changes.
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesVisuais, null, AtributoVisual.ImagemExibicaoEntidade);

                    foreach (var entidadeVisual in entidadesVisuais)
                    {
                        // Each entity gets its own new Arquivo, but all of them reference the same
                        // byte array read above.
                        entidadeVisual.Entidade.ImagemExibicao = new Arquivo();
                        entidadeVisual.Entidade.ImagemExibicao.Binario = binario;
                        entidadeVisual.Entidade.ImagemExibicao.NomeArquivoCompleto = fileInfo.FullName;
                        entidadeVisual.Entidade.ImagemExibicao.NomeArquivo = fileInfo.Name;
                        entidadeVisual.Entidade.ImagemExibicao.Extensao = fileInfo.Extension;
                        entidadeVisual.IniciarVisual();
                        entidadeVisual.Desenhar();
                    }
                    // After all entities are updated, the selection-dependent refresh runs once
                    // and the board is marked edited.
                    SelecaoAlterada();
                    this.Board.Editado = true;
                }
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion
        #region controles de formatação de entidades
        /// <summary>
        /// Applies the slider value as the image proportion of each selected entity and mirrors it
        /// in the text box. While _executarAcoes is false, changes do nothing. For example, a value
        /// of 1.5 sets ProporcaoImagemExibicao to 1.5 on every selected entity.
        /// </summary>
        private void SldTamanhoIconeEntidade_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                var entidadesVisuais = Board.GetEntidadesVisuaisSelecionadas();
                if (!entidadesVisuais.Any())
                    return;
                // A sender that is not a Slider makes the cast throw and go to the catch, so the
                // null check only covers a null sender.
                Slider slider = (Slider)sender;
                if (slider == null) return;

                // double.ToString uses the current culture, so 1.5 may be shown as "1,5" in a
                // culture that uses a decimal comma.
                ucFormatarTamanhoIconeEntidade.txtTamanhoEntidade.Text = slider.Value.ToString();

                // While AlterandoSelecaoBoard is set, the entities still change but no undo entry
                // is added.
                if (!AlterandoSelecaoBoard)
                {
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesVisuais, null, AtributoVisual.TamanhoIconeEntidade);
                }
                // Links are redrawn after each entity so they follow its new size.
                foreach (var entidadeVisual in entidadesVisuais)
                {
                    entidadeVisual.ProporcaoImagemExibicao = slider.Value;
                    entidadeVisual.IniciarVisual();
                    entidadeVisual.Desenhar();
                    foreach (var ligacaoVisual in entidadeVisual.LigacoesVisuais)
                    {
                        ligacaoVisual.Desenhar();
                    }
                }
                this.Board.Editado = true;
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Applies the chosen icon style to the selected entities and enables only the colour
        /// pickers that the style uses. The same _executarAcoes and AlterandoSelecaoBoard guards as
        /// the size slider apply.
        /// </summary>
        private void CbEstiloIconeEntidade_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!_executarAcoes)
                    return;

                var entidadesVisuais = Board.GetEntidadesVisuaisSelecionadas();
                if (!entidadesVisuais.Any())
                    return;

                ComboBox cb = (ComboBox)sender;
                if (cb == null) return;

                int selectedIndex = cb.SelectedIndex;
                // A negative SelectedIndex means nothing is selected in the combo, and the handler
                // returns before any change.
                if (selectedIndex < 0) return;

                if (!AlterandoSelecaoBoard)
                {
                    Board.DesfazerRefazer.AddAcaoVisual(entidadesVisuais, null, AtributoVisual.EstiloIconeEntidade);
                }
                foreach (var entidadeVisual in entidadesVisuais)
                {
                    // The combo index is cast directly to EstiloIcone, so the order of the combo
                    // items must match the enum's numeric values.
                    entidadeVisual.EstiloDeIcone = (EstiloIcone)selectedIndex;
                    // The current icon is swapped for its counterpart in the new style through
                    // IconeHelper.
                    entidadeVisual.Entidade.Icone = IconeHelper.GetIconeDeOutroEstilo(entidadeVisual.Entidade.Icone, entidadeVisual.EstiloDeIcone);
                    entidadeVisual.CorIcone = entidadeVisual.CorIcone; //pra puxar o Brush monocromático
                    entidadeVisual.IniciarVisual();
                    entidadeVisual.Desenhar();
                }

                // Plano enables only the monochrome colour picker and Outline enables only the
                // outline picker. Perspectiva, Monocromatico and any other value disable both.
                // Disabled pickers are dimmed to opacity 0.5, and enabled ones are set to 1.
                switch ((EstiloIcone)selectedIndex)
                {
                    case EstiloIcone.Perspectiva:
                        ucFormatarTamanhoIconeEntidade.cppCorMonocromatica.IsEnabled = false;
                        ucFormatarTamanhoIconeEntidade.cppCorMonocromatica.Opacity = 0.5;
                        ucFormatarTamanhoIconeEntidade.cppCorOutline.IsEnabled = false;
                        ucFormatarTamanhoIconeEntidade.cppCorOutline.Opacity = 0.5;
                        break;
                    case EstiloIcone.Monocromatico:
                        ucFormatarTamanhoIconeEntidade.cppCorMonocromatica.IsEnabled = false;
                        ucFormatarTamanhoIconeEntidade.cppCorMonocromatica.Opacity = 0.5;
                        ucFormatarTamanhoIconeEntidade.cppCorOutline.IsEnabled = false;
                        ucFormatarTamanhoIconeEntidade.cppCorOutline.Opacity = 0.5;
                        break;
                    case EstiloIcone.Plano:
                        ucFormatarTamanhoIconeEntidade.cppCorMonocromatica.IsEnabled = true;
                        ucFormatarTamanhoIconeEntidade.cppCorMonocromatica.Opacity = 1;
                        ucFormatarTamanhoIconeEntidade.cppCorOutline.IsEnabled = false;
                        ucFormatarTamanhoIconeEntidade.cppCorOutline.Opacity = 0.5;
                        break;
                    case EstiloIcone.Outline:
                        ucFormatarTamanhoIconeEntidade.cppCorMonocromatica.IsEnabled = false;
                        ucFormatarTamanhoIconeEntidade.cppCorMonocromatica.Opacity = 0.5;
                        ucFormatarTamanhoIconeEntidade.cppCorOutline.IsEnabled = true;
                        ucFormatarTamanhoIconeEntidade.cppCorOutline.Opacity = 1;
                        break;
                    default:
                        ucFormatarTamanhoIconeEntidade.cppCorMonocromatica.IsEnabled = false;
                        ucFormatarTamanhoIconeEntidade.cppCorMonocromatica.Opacity = 0.5;
                        ucFormatarTamanhoIconeEntidade.cppCorOutline.IsEnabled = false;
                        ucFormatarTamanhoIconeEntidade.cppCorOutline.Opacity = 0.5;
                        break;
                }
                // The board is marked edited after both the entities and the pickers have been
                // updated.
                this.Board.Editado = true;
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion
    }
}
