/*
 * Shows the result of a quick search as one grid that lists the given entities followed by the
 * given links, and fills a rich text box with details of the current selection. The constructor
 * merges the two lists into the grid source, installs the nested selection controller, and hooks
 * grouping so that every group description gets a GroupObjetoConverter. Selection changes, the
 * empty-values checkbox and the context-menu group selection all go through
 * VisualizarDadoSelecionado. That method shows one item's attributes, a count per model type for
 * several items, or clears the box. Confirm, cancel and closing report the outcome through
 * EntidadeResultado/LigacaoResultado, Continuar and the static CadastroRapido.CancelarPressionado
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid;
using _solrezo.UTILS;
using _solrezo.Languages;
using _solrezo.Caseboard.Entities;
using Brushes = System.Windows.Media.Brushes;
using DataGridColumn = System.Windows.Controls.DataGridColumn;
using Label = System.Windows.Controls.Label;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for PesquisaRapidaResultado.xaml
    /// </summary>
    public partial class PesquisaRapidaResultado
    {
        public string TituloJanela
        {
            get { return Title; }
            set { Title = value; }
        }

        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Computed from CorJanela on every read, so it follows any later change to CorJanela
        /// rather than keeping the value from construction.
        /// </summary>
        public Brush _corJanelaEscura => ImagemHelper.EscurecerCor(CorJanela);
        public Entidade EntidadeResultado { get; set; }
        public Ligacao LigacaoResultado { get; set; }
        private List<Aba> abas = new List<Aba>();
        private List<Entidade> _entidades;
        private List<Ligacao> _ligacoes;
        /// <summary>
        /// Filled in the constructor with all entities first and then all links, so the grid's
        /// initial row order puts entities before links.
        /// </summary>
        private List<Objeto> _objetosTemp = new List<Objeto>();
        /// <summary>
        /// A separate list copied from _objetosTemp; this instance becomes the grid's ItemsSource,
        /// so assigning a new list through Objetos afterwards does not rebind the grid.
        /// </summary>
        private List<Objeto> _objetos;
        public List<Objeto> Objetos { get { return _objetos; } set { _objetos = value; } }
        private ObservableCollection<object> _objetosSelecionados;

        public ObservableCollection<object> ObjetosSelecionados
        {
            get { return _objetosSelecionados; }
            set { _objetosSelecionados = value; }
        }
        /// <summary>
        /// Set to true only in btnConfirmar_Click; no other shown path resets it.
        /// </summary>
        public bool Continuar;

        /// <summary>
        /// entidades and ligacoes must not be null, because AddRange throws on null. entidade and
        /// ligacao become the initial results and are returned unchanged if the window closes
        /// without a confirmed selection.
        /// </summary>
        public PesquisaRapidaResultado(List<Entidade> entidades, List<Ligacao> ligacoes, Entidade entidade, Ligacao ligacao)
        {
            InitializeComponent();

            // Replaces the grid's default selection controller with the nested subclass before any
            // rows are shown.
            dtDados.SelectionController = new GridSelectionControllerExt(dtDados);
            // Subscribing here means every grouping change the user makes passes through
            // GroupColumnDescriptions_CollectionChanged.
            dtDados.GroupColumnDescriptions.CollectionChanged += GroupColumnDescriptions_CollectionChanged;

            _entidades = entidades;
            _ligacoes = ligacoes;
            _objetosTemp.AddRange(_entidades);
            _objetosTemp.AddRange(_ligacoes);
            _objetos = new List<Objeto>(_objetosTemp);
            TituloJanela = Lang.Label("Resultado_da_Pesquisa");
            IconeJanela = "ImportarDados";
            Topo = "Topo_Saida_de_Dados";
            // The "as" cast yields null when the resource is not a SolidColorBrush; the window and
            // status bar backgrounds then receive that null.
            CorJanela = Application.Current.Resources["CorSaidaDeDados"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
            dtDados.ItemsSource = _objetos;
            EntidadeResultado = entidade;
            LigacaoResultado = ligacao;
            // Selecting everything and replacing the selection with an empty string is how this
            // class clears the rich text box; the same two steps recur in every view method.
            rtbVisualizadorDados.SelectAll();
            rtbVisualizadorDados.Selection.Text = "";
        }

        /// <summary>
        /// One selected row is shown in detail only when it is an Entidade or a Ligacao; a row of
        /// another type leaves the box as it was. Two or more rows give the summary, and no
        /// selection clears the box. The nullable flag comes straight from the checkbox, and only
        /// true makes empty attributes appear.
        /// </summary>
        private void VisualizarDadoSelecionado(bool? inserirDadosVazios)
        {
            if (dtDados.SelectedItems.Count == 1)
            {
                if (dtDados.SelectedItems[0] is Entidade)
                {
                    VisualizarDadosDoItem(dtDados.SelectedItems[0] as Entidade, inserirDadosVazios);
                }
                else if (dtDados.SelectedItems[0] is Ligacao)
                {
                    VisualizarDadosDoItem(dtDados.SelectedItems[0] as Ligacao, inserirDadosVazios);
                }
            }
            else if (dtDados.SelectedItems.Count > 1)
            {
                VisualizarDadosAgrupados();
            }
            else
            {
                rtbVisualizadorDados.SelectAll();
                rtbVisualizadorDados.Selection.Text = "";
            }
        }

        /// <summary>
        /// Enables confirm, then loads the model attributes by the item's model name and the
        /// visible default attributes for its kind. Any other type returns before the box is
        /// cleared. Model attributes are written first and default attributes after them. Each
        /// becomes a paragraph with a bold "Name: " followed by its value; e.g. a masked value
        /// "123" gives "Name: 123".
        /// </summary>
        private void VisualizarDadosDoItem(object itemSelecionado, bool? inserirDadosVazios = false)
        {
            btnConfirmar.IsEnabled = true;

            List<AtributoModelo> atributosModelo = new List<AtributoModelo>();
            List<AtributoModelo> atributosPadraoModelo = new List<AtributoModelo>();

            if (itemSelecionado is Entidade)
            {
                atributosModelo = EntidadeModeloHelper.GetAtributos(App.Modelo, ((Entidade)itemSelecionado).EntidadeModelo.Nome);
                atributosPadraoModelo = AtributoHelper.GetAtributosPadraoEntidade().Where(atr => atr.Visivel).ToList();
            }
            else if (itemSelecionado is Ligacao)
            {
                atributosModelo = LigacaoModeloHelper.GetAtributos(App.Modelo, ((Ligacao)itemSelecionado).LigacaoModelo.Nome);
                atributosPadraoModelo = AtributoHelper.GetAtributosPadraoLigacao().Where(atr => atr.Visivel).ToList();
            }
            else
            {
                return;
            }

            rtbVisualizadorDados.SelectAll();
            rtbVisualizadorDados.Selection.Text = "";

            // One parameters object is reused for every attribute; only AtributoModelo changes per
            // iteration, so masking and string output apply to all of them.
            AtributoHelperGetParametros parametros = new AtributoHelperGetParametros
            {
                AplicarMascara = true,
                RetornarComoString = true
            };

            foreach (var tmpAtributoModelo in atributosModelo.Where(atr => atr.Visivel))
            {
                string valorAtributo = string.Empty;
                parametros.AtributoModelo = tmpAtributoModelo;

                if (itemSelecionado is Entidade)
                    valorAtributo = EntidadeHelper.GetValorAtributo((Entidade)itemSelecionado, parametros)?.ToString();
                else if (itemSelecionado is Ligacao)
                    valorAtributo = LigacaoHelper.GetValorAtributo((Ligacao)itemSelecionado, parametros)?.ToString();

                // Atributos
                var paragrafo = new Paragraph();
                // All paragraphs in this file use a line height of 7 so the listing stays compact.
                paragrafo.LineHeight = 7;
                paragrafo.Inlines.Add(new Bold(new Run(tmpAtributoModelo.NomeExibicao + ": ")));
                // A null or empty value drops the paragraph, unless empty values were requested.
                // In that case only the bold label is added, in dark gray, so missing data stays
                // visible but is set apart.
                if (!string.IsNullOrEmpty(valorAtributo))
                {
                    paragrafo.Inlines.Add(new Run(valorAtributo));
                    rtbVisualizadorDados.Document.Blocks.Add(paragrafo);
                }
                else if (inserirDadosVazios == true)
                {
                    paragrafo.Foreground = Brushes.DarkGray;
                    rtbVisualizadorDados.Document.Blocks.Add(paragrafo);
                }
            }

            // Default attributes are appended after the model-specific ones, so they always appear
            // below them in the box.
            foreach (AtributoModelo tmpAtributoModelo in atributosPadraoModelo.Where(atr => atr.Visivel))
            {
                string valorAtributo = string.Empty;
                parametros.AtributoModelo = tmpAtributoModelo;

                if (itemSelecionado is Entidade)
                    valorAtributo = EntidadeHelper.GetValorAtributo((Entidade)itemSelecionado, parametros)?.ToString();
                else if (itemSelecionado is Ligacao)
                    valorAtributo = LigacaoHelper.GetValorAtributo((Ligacao)itemSelecionado, parametros)?.ToString();

                var paragrafo = new Paragraph();
                paragrafo.LineHeight = 7;
                paragrafo.Inlines.Add(new Bold(new Run(tmpAtributoModelo.NomeExibicao + ": ")));
                if (!string.IsNullOrEmpty(valorAtributo))
                {
                    paragrafo.Inlines.Add(new Run(valorAtributo));
                    rtbVisualizadorDados.Document.Blocks.Add(paragrafo);
                }
                else if (inserirDadosVazios == true)
                {
                    paragrafo.Foreground = Brushes.DarkGray;
                    rtbVisualizadorDados.Document.Blocks.Add(paragrafo);
                }
            }
        }

        /// <summary>
        /// Clears the box and lists how many selected items belong to each model display name,
        /// entities first and then links. For example, three selected entities of model A and two
        /// of model B give the entities heading followed by "A: 3" and "B: 2". A category with no
        /// selected items writes no heading.
        /// </summary>
        private void VisualizarDadosAgrupados()
        {
            rtbVisualizadorDados.SelectAll();
            rtbVisualizadorDados.Selection.Text = "";

            // Both queries are deferred and run once in their loops; GroupBy keeps groups in the
            // order their first item appears in the selection.
            var entidadesNomeMultiplas = dtDados.SelectedItems.OfType<Entidade>().GroupBy(ent => ent.EntidadeModelo.NomeExibicao).Select(gru => new { entidade = gru.Key, quantidade = gru.Count() });
            var ligacoesNomeMultiplas = dtDados.SelectedItems.OfType<Ligacao>().GroupBy(lig => lig.LigacaoModelo.NomeExibicao).Select(gru => new { ligacao = gru.Key, quantidade = gru.Count() });

            bool popularTituloEntidades = true;
            #region Processar entidades
            foreach (var grupoEntidades in entidadesNomeMultiplas)
            {
                // The flag makes the heading appear only before the first group of the category.
                if (popularTituloEntidades)
                {
                    var paragrafo = new Paragraph();
                    paragrafo.LineHeight = 7;
                    paragrafo.Inlines.Add(new Bold(new Run(Lang.Label("Entidades_Selecionadas") + ":")));
                    rtbVisualizadorDados.Document.Blocks.Add(paragrafo);
                }

                popularTituloEntidades = false;

                var paragrafoMensagem = new Paragraph();
                paragrafoMensagem.LineHeight = 7;
                paragrafoMensagem.Inlines.Add(new Run(grupoEntidades.entidade + ": " + grupoEntidades.quantidade));
                rtbVisualizadorDados.Document.Blocks.Add(paragrafoMensagem);
            }
            #endregion

            bool popularTituloLigacoes = true;
            #region Processar ligações
            foreach (var grupoLigacoes in ligacoesNomeMultiplas)
            {
                if (popularTituloLigacoes)
                {
                    var paragrafo = new Paragraph();
                    paragrafo.LineHeight = 7;
                    paragrafo.Inlines.Add(new Bold(new Run(Lang.Label("Ligacoes_Selecionadas") + ":")));
                    rtbVisualizadorDados.Document.Blocks.Add(paragrafo);
                }

                popularTituloLigacoes = false;

                var paragrafoMensagem = new Paragraph();
                paragrafoMensagem.LineHeight = 7;
                paragrafoMensagem.Inlines.Add(new Run(grupoLigacoes.ligacao + ": " + grupoLigacoes.quantidade));
                rtbVisualizadorDados.Document.Blocks.Add(paragrafoMensagem);
            }
            #endregion
        }

        

        /// <summary>
        /// Walks the group tree depth first, handling child groups before the current group's own
        /// rows. Every group with a non-null Source adds its items to itens and its key text to
        /// GruposSelecionados, so both lists grow in the same visiting order.
        /// </summary>
        private void GetLinhasDoGrupo(List<Group> grupos, List<object> itens, SelectionParameters parametros)
        {
            foreach (Group gr in grupos)
            {
                if (gr.Groups != null)
                {
                    GetLinhasDoGrupo(gr.Groups, itens, parametros);
                }

                if (gr.Source != null)
                {
                    itens.AddRange(gr.Source);
                    parametros.GruposSelecionados.Add(gr.Key.ToString());
                }
            }
        }

        /// <summary>
        /// Fails when any single model name has 65000 or more items, counting entities and links
        /// per model separately. Exactly 65000 of one model fails, 64999 passes, and 40000 each of
        /// two models also passes. On failure the user sees an error message before false is
        /// returned.
        /// </summary>
        private bool ValidarLimiteDeNumeroDeLinhasDaPlanilha(List<Entidade> entidades, List<Ligacao> ligacoes)
        {
            var entidadesAgrupadas = entidades.GroupBy(o => o.EntidadeModelo.Nome).Where(o => o.Count() >= 65000);
            var ligacoesAgrupadas = ligacoes.GroupBy(l => l.LigacaoModelo.Nome).Where(o => o.Count() >= 65000);

            if (entidadesAgrupadas.Any() || ligacoesAgrupadas.Any())
            {
                CbMessageBox.Show(Lang.Message("A_quantidade_de_linhas_por_item_excedeu_o_limite_de_65.000_registros."), MessageBoxImagem.Erro);
                return false;
            }
            
            return true;
        }

        private void dtDados_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            VisualizarDadoSelecionado(cbMostrarVazios.IsChecked);
        }

        private void cbMostrarVazios_Checked(object sender, RoutedEventArgs e)
        {
            VisualizarDadoSelecionado(cbMostrarVazios.IsChecked);
        }

        /// <summary>
        /// Runs on every change to the grouping collection and reassigns the converter on every
        /// description, not only on newly added ones, so existing groupings also keep it.
        /// </summary>
        private void GroupColumnDescriptions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (sender is GroupColumnDescriptions groupColumnDescriptions)
            {
                foreach (var tmpDescription in groupColumnDescriptions)
                {
                    tmpDescription.Converter = new GroupObjetoConverter();
                }
            }
        }

        /// <summary>
        /// Only group rows in the current selection are used; plain record rows are skipped. Each
        /// selected group is expanded through GetLinhasDoGrupo into its items and key names.
        /// </summary>
        private void MenuContextoSelecionar_Click(object sender, RoutedEventArgs e)
        {
            SelectionParameters parametros = new SelectionParameters
            {
                SelecionarEntidades = false,
                SelecionarLigacoes = false,
                GruposSelecionados = new List<string>()
            };

            List<object> itens = new List<object>();

            foreach (GridRowInfo gr in dtDados.SelectionController.SelectedRows)
            {
                if (gr.NodeEntry.IsGroups)
                {
                    // The "as" cast follows the IsGroups check, which is what lets the node be
                    // read as a VirtualGroup here.
                    VirtualGroup grupo = gr.NodeEntry as VirtualGroup;
                    if (grupo.Groups != null)
                    {
                        GetLinhasDoGrupo(grupo.Groups, itens, parametros);
                    }

                    if (grupo.Source != null)
                    {
                        itens.AddRange(grupo.Source);
                        parametros.GruposSelecionados.Add(grupo.Key.ToString());
                    }
                }
            }

            // The selection parameters are handed to the grid through its Tag before the
            // SelectRows call, and the detail box is then rebuilt from the resulting selection.
            dtDados.Tag = parametros;
            dtDados.SelectRows(-1000, -1000);

            VisualizarDadoSelecionado(cbMostrarVazios.IsChecked);
        }

        /// <summary>
        /// Close raises the Closing handler synchronously, which sets CancelarPressionado to true.
        /// The lines after the if/else run once Close returns and set it back to false, so a
        /// confirmed entity or link ends with the flag false and Continuar true.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dtDados.SelectedItem is Entidade)
                {
                    EntidadeResultado = dtDados.SelectedItem as Entidade;
                    this.Close();
                }
                else if (dtDados.SelectedItem is Ligacao)
                {
                    LigacaoResultado = dtDados.SelectedItem as Ligacao;
                    this.Close();
                }

                // Also reached when the selected item is neither an Entidade nor a Ligacao; the
                // window then stays open, yet the flags are still set as if confirmed.
                dtDados.SelectedItem = null;
                CadastroRapido.CancelarPressionado = false;
                Continuar = true;
            }
            catch (Exception err)
            {
                // Exceptions are only written to the console, and whatever state had already
                // changed is kept.
                Console.WriteLine(err.Message);
            }
        }

        /// <summary>
        /// The Closing handler repeats these two assignments, so cancelling gives the same state as
        /// closing the window by any other means.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                dtDados.SelectedItem = null;
                CadastroRapido.CancelarPressionado = true;
                this.Close();
            }
            catch (Exception err)
            {
                Console.WriteLine(err.Message);
            }
        }
        /// <summary>
        /// Runs on every close, including the window's own close button, so any close counts as
        /// cancelled unless btnConfirmar_Click overwrites the flag after Close returns.
        /// </summary>
        private void ChromelessWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            dtDados.SelectedItem = null;
            CadastroRapido.CancelarPressionado = true;
        }

        /// <summary>
        /// Selection controller for dtDados; pointer handling is passed straight to the base
        /// controller, and the grid passed in is also kept in a field.
        /// </summary>
        public class GridSelectionControllerExt : Syncfusion.UI.Xaml.Grid.GridSelectionController
        {
            private SfDataGrid datagrid;
            public GridSelectionControllerExt(SfDataGrid dataGrid) : base(dataGrid)
            {
                datagrid = dataGrid;
            }

            private void RefreshSelectedIndex()
            {
                // SelectedIndex comes from the first selected row converted to a record index, or
                // -1 when nothing is selected. SelectedItem likewise becomes the first selected
                // item or null.
                DataGrid.SelectedIndex = SelectedRows.Count > 0 ? GridIndexResolver.ResolveToRecordIndex(DataGrid, SelectedRows[0].RowIndex) : -1;
                DataGrid.SelectedItem = DataGrid.SelectedItems.Count > 0 ? DataGrid.SelectedItems[0] : null;
            }
            public override void HandlePointerOperations(GridPointerEventArgs args, Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex rowColumnIndex)
            {
                base.HandlePointerOperations(args, rowColumnIndex);
            }

            /// <summary>
            /// Works only on expanded groups; a null or collapsed group selects nothing. For a leaf
            /// group it selects from the group's header row to the row of its last record. For a
            /// group with subgroups it handles each child recursively, then selects from the parent
            /// header to that child's header.
            /// </summary>
            private void CheckGroup(Syncfusion.Data.Group group)
            {
                if (group != null)
                {
                    if (group.Groups == null)
                    {
                        if (group.IsExpanded)
                        {
                            int fromIndex = base.DataGrid.View.TopLevelGroup.DisplayElements.IndexOf(group);
                            int fRowIndex = this.DataGrid.ResolveToRowIndex(fromIndex);
                            int fromIndex1 = 0;
                            // The loop overwrites fromIndex1 on each record, so only the last
                            // record's position is used; a group without records leaves it at 0.
                            foreach (var record in group.Records)
                            {
                                fromIndex1 = base.DataGrid.View.TopLevelGroup.DisplayElements.IndexOf(record);
                                continue;
                            }
                            int fRowIndex1 = this.DataGrid.ResolveToRowIndex(fromIndex1);
                            this.DataGrid.SelectionController.SelectRows(fRowIndex, fRowIndex1);
                        }

                    }
                    else
                    {
                        if (group.IsExpanded)
                        {
                            foreach (var childGroup in group.Groups)
                            {
                                CheckGroup(childGroup);
                                int fromIndex = base.DataGrid.View.TopLevelGroup.DisplayElements.IndexOf(group);
                                int fRowIndex = this.DataGrid.ResolveToRowIndex(fromIndex);
                                int fromIndex1 = base.DataGrid.View.TopLevelGroup.DisplayElements.IndexOf(childGroup);
                                int fRowIndex1 = this.DataGrid.ResolveToRowIndex(fromIndex1);
                                this.DataGrid.SelectionController.SelectRows(fRowIndex, fRowIndex1);

                            }
                        }
                    }
                }
            }
        }
    }
}
