/*
 * Provides a quick-search panel over one Board. Pesquisar asks EntidadeHelper and LigacaoHelper
 * for the matching properties of every visual entity and every link whose multiplicity is
 * Multipla. Each hit becomes a StackPanel row whose Tag holds the matched visual object, and the
 * rows are bound to lvResultados. The button and mouse handlers read those Tags back to replace,
 * extend or reduce the board's selection, zoom to it, or open an edit dialog, after which the
 * search runs again to refresh the rows. Every handler catches exceptions and shows their message
 * in a CbMessageBox.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class SBPesquisaRapidaBoard : UserControl
    {
        /// <summary>
        /// Set once by the constructor and used by every handler; they assume it is not null.
        /// </summary>
        private Board Board = null;
        /// <summary>
        /// Holds the StackPanel rows of the last search; the same list instance is cleared and
        /// refilled on each search.
        /// </summary>
        private List<Object> EntidadesLigacoesResultado = new List<Object>();
        public SBPesquisaRapidaBoard(Board board)
        {
            InitializeComponent();

            this.Board = board;
        }

        private void Pesquisar()
        {

            // A blank or whitespace-only term returns early and leaves the previous results
            // showing; a non-blank term is passed on untrimmed, spaces included.
            if (String.IsNullOrEmpty(this.txtTermoPesquisa.Text.Trim()))
            {
                return;
            }

            string termoPesquisa = this.txtTermoPesquisa.Text;

            // Clears the old rows first, so a search that matches nothing shows an empty list.
            EntidadesLigacoesResultado.Clear();

            foreach (EntidadeVisual ev in this.Board.GetEntidadesVisuais())
            {
                // Each tuple is a property key and its value; a non-empty list means the entity
                // matched and gets a row.
                List<(string ChavePropriedade,string PropriedadeValor)> proprs = EntidadeHelper.PesquisaRapida(ev.Entidade, termoPesquisa);
                if (proprs.Any())
                {
                    // The Tag carries the EntidadeVisual, so the selection and edit handlers can
                    // map the row back to the diagram object.
                    StackPanel sp = new StackPanel()
                    {
                        Orientation = Orientation.Horizontal,
                        Background = ImagemHelper.GetBrushFromHex("#f6f6f6"),
                        Tag = ev
                    };

                    var etiqueta = new UCEntidadeEtiquetaLateral(ev);
                    RichTextBox rtb = new RichTextBox() 
                    { 
                        BorderBrush = Brushes.Transparent, 
                        BorderThickness = new Thickness(0), 
                        FontSize = 12,
                        VerticalScrollBarVisibility = ScrollBarVisibility.Visible,
                        HorizontalScrollBarVisibility = ScrollBarVisibility.Visible,
                        IsReadOnly = true,
                        Width = 288,
                        Margin = new Thickness(0, 0, 0, 5),
                        Background = ImagemHelper.GetBrushFromHex("#f6f6f6")
                    };

                    // Empties whatever content the new box's document starts with, so the
                    // paragraphs added below are its only text.
                    rtb.SelectAll();
                    rtb.Selection.Text = "";

                    foreach ((string ChavePropriedade, string PropriedadeValor) propr in proprs)
                    {
                        // Pairs with a null or empty value are skipped, so an entity whose matched
                        // values are all empty still gets a row, but its text box stays empty.
                        if (!String.IsNullOrEmpty(propr.PropriedadeValor))
                        {
                            var paragraph = new Paragraph();
                            paragraph.LineHeight = 7;
                            paragraph.Inlines.Add(new Bold(new Run(propr.ChavePropriedade + ": ")));
                            paragraph.Inlines.Add(new Run(propr.PropriedadeValor));
                            rtb.Document.Blocks.Add(paragraph);
                        }
                    }

                    sp.Children.Add(etiqueta);
                    sp.Children.Add(rtb);

                    EntidadesLigacoesResultado.Add(sp);
                }
            }

            // Only links with Multiplicidade.Multipla are searched; other links never appear in
            // the results.
            foreach (var lv in this.Board.GetLigacoesVisuais().Where(lig => lig.Multiplicidade == Multiplicidade.Multipla))
            {
                List<(string ChavePropriedade, string PropriedadeValor)> proprs = LigacaoHelper.PesquisaRapida(lv.Ligacao, termoPesquisa);
                if (proprs.Any())
                {
                    StackPanel sp = new StackPanel()
                    {
                        Orientation = Orientation.Horizontal,
                        Background = ImagemHelper.GetBrushFromHex("#f6f6f6"),
                        Tag = lv
                    };

                    // The link's row label is left-aligned, offset 5 from the top, and its inner
                    // clLigacao is given a minimum width of 120.
                    var etiqueta = new UCLigacaoAB(lv) {
                        Margin = new Thickness(0, 5,0,0) ,
                        clLigacao = { MinWidth=120},
                        HorizontalAlignment=HorizontalAlignment.Left
                    };

                    RichTextBox rtb = new RichTextBox()
                    {
                        BorderBrush = Brushes.Transparent,
                        BorderThickness = new Thickness(0),
                        FontSize = 12,
                        VerticalScrollBarVisibility = ScrollBarVisibility.Visible,
                        HorizontalScrollBarVisibility = ScrollBarVisibility.Visible,
                        IsReadOnly = true,
                        Width = 288,
                        Margin = new Thickness(0, 0, 0, 5),
                        Background = ImagemHelper.GetBrushFromHex("#f6f6f6")
                    };

                    rtb.SelectAll();
                    rtb.Selection.Text = "";

                    foreach ((string ChavePropriedade, string PropriedadeValor) propr in proprs)
                    {
                        if (!String.IsNullOrEmpty(propr.PropriedadeValor))
                        {
                            var paragraph = new Paragraph();
                            paragraph.LineHeight = 7;
                            paragraph.Inlines.Add(new Bold(new Run(propr.ChavePropriedade + ": ")));
                            paragraph.Inlines.Add(new Run(propr.PropriedadeValor));
                            rtb.Document.Blocks.Add(paragraph);
                        }
                    }

                    sp.Children.Add(etiqueta);
                    sp.Children.Add(rtb);

                    EntidadesLigacoesResultado.Add(sp);
                }
            }

            // Setting the source to null first makes the ListView rebind, because the same list
            // instance is assigned again and would otherwise not be re-read.
            this.lvResultados.ItemsSource = null;
            this.lvResultados.ItemsSource = EntidadesLigacoesResultado;
        }

        /// <summary>
        /// Replaces the board's selection with the objects of the selected rows and then zooms to
        /// them.
        /// </summary>
        private void MostrarNoDiagrama()
        {
            if (this.lvResultados.SelectedItems.Count == 0)
            {
                return;
            }

            // Clears the current board selection first, so only the chosen rows end up selected.
            this.Board.RetirarSelecaoTodos(true, true);

            // Every item is cast to StackPanel, which holds because Pesquisar only adds StackPanel
            // rows.
            foreach (StackPanel s in this.lvResultados.SelectedItems)
            {
                if (s.Tag is EntidadeVisual)
                {
                    this.Board.AdicionarASelecao(s.Tag as EntidadeVisual);
                }
                else if(s.Tag is LigacaoVisual)
                {
                    // Links are added with a second argument of true, unlike entities.
                    this.Board.AdicionarASelecao(s.Tag as LigacaoVisual, true);
                }
            }

            this.Board.ZoomNosSelecionados();
        }

        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Pesquisar();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Both the inner and the outer catch show the same message, so an error from
        /// MostrarNoDiagrama is reported once by the inner block.
        /// </summary>
        private void lvResultados_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                try
                {
                    MostrarNoDiagrama();
                }
                catch (Exception ex)
                {
                    CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Redirects the wheel from the result list to an ancestor ScrollViewer named
        /// svPropriedades, so the wheel scrolls the surrounding panel instead of the list.
        /// </summary>
        private void lvResultados_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (!e.Handled)
                {
                    // The event is marked handled even when no such ScrollViewer is found, so in
                    // that case the wheel does nothing over the list.
                    e.Handled = true;
                    var scrollViewer = lvResultados.LocalizarParentPorNome<ScrollViewer>("svPropriedades");
                    if (scrollViewer != null)
                    {
                        // A new event object is raised, because the original one is already marked
                        // handled; its Source is set to the list so the ancestor sees where it
                        // came from.
                        MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                        eventArg.RoutedEvent = MouseWheelEvent;
                        eventArg.Source = sender;
                        scrollViewer.RaiseEvent(eventArg);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnMostrarNoDiagrama_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MostrarNoDiagrama();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Does the same as MostrarNoDiagrama but without zooming: the selection is cleared and
        /// then rebuilt from the selected rows.
        /// </summary>
        private void btnSelecionar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.lvResultados.SelectedItems.Count == 0)
                {
                    return;
                }

                this.Board.RetirarSelecaoTodos(true, true);

                foreach (StackPanel s in this.lvResultados.SelectedItems)
                {
                    if (s.Tag is EntidadeVisual)
                    {
                        this.Board.AdicionarASelecao(s.Tag as EntidadeVisual);
                    }
                    else if (s.Tag is LigacaoVisual)
                    {
                        this.Board.AdicionarASelecao(s.Tag as LigacaoVisual, true);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Unlike btnSelecionar, does not clear the board selection, so the rows' objects are added
        /// to whatever is already selected.
        /// </summary>
        private void btnAdicionarASelecao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.lvResultados.SelectedItems.Count == 0)
                {
                    return;
                }

                foreach (StackPanel s in this.lvResultados.SelectedItems)
                {
                    if (s.Tag is EntidadeVisual)
                    {
                        this.Board.AdicionarASelecao(s.Tag as EntidadeVisual);
                    }
                    else if (s.Tag is LigacaoVisual)
                    {
                        this.Board.AdicionarASelecao(s.Tag as LigacaoVisual, true);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnRemoverDaSelecao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.lvResultados.SelectedItems.Count == 0)
                {
                    return;
                }

                // Removes each selected row's object from the board selection, and other selected
                // objects stay selected.
                foreach(StackPanel s in this.lvResultados.SelectedItems)
                {
                    if (s.Tag is EntidadeVisual)
                    {
                        this.Board.RemoverDaSelecao(s.Tag as EntidadeVisual);
                    }
                    else if (s.Tag is LigacaoVisual)
                    {
                        this.Board.RemoverDaSelecao(s.Tag as LigacaoVisual);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnEditar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.lvResultados.SelectedItems.Count == 0)
                {
                    return;
                }

                // Only SelectedItem, the first selected row, is edited, even when several rows are
                // selected.
                StackPanel sp = (StackPanel)this.lvResultados.SelectedItem;

                if (sp == null) return;

                if (sp.Tag is EntidadeVisual)
                {
                    var ev = sp.Tag as EntidadeVisual;
                    if (ev == null) return;

                    // ShowDialog returns a nullable bool; only an explicit true triggers the
                    // redraw, so cancelling or closing leaves the diagram as it was.
                    var acao = new EntidadeEditar(ev).ShowDialog();
                    if (acao == true)
                    {
                        // Rebuilds the entity's label and visual before drawing it, then redraws
                        // each of its links so they follow the updated entity.
                        ev.InserirEtiqueta();
                        ev.IniciarVisual();
                        ev.Desenhar();
                        foreach (LigacaoVisual lv in ev.LigacoesVisuais) 
                        {
                            lv.Desenhar(false);
                        }
                        // Reruns the search so the rows show the edited values; the edited item's
                        // row disappears if it no longer matches the term.
                        Pesquisar();
                    }
                }
                else if (sp.Tag is LigacaoVisual)
                {
                    var lv = sp.Tag as LigacaoVisual;
                    if (lv == null) return;

                    var acao = new LigacaoEditar(lv).ShowDialog();
                    if (acao == true)
                    {
                        // The link's label is rebuilt before it is redrawn, and the search then
                        // runs again as for entities.
                        lv.InserirEtiqueta();
                        lv.Desenhar(false);
                        Pesquisar();
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Focuses the search box on load, so the user can type a term straight away.
                this.txtTermoPesquisa.Focus();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
