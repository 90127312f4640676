/*
 * Shows the board's visual entities and links in two grids, displays the attributes of the
 * selected rows in a rich text box, and sends selection, zoom and export commands back to the
 * board. The constructor binds the static routed commands, applies the window colour, looks up the
 * "Origem" default attribute and wraps every board entity and link in a row object bound to its
 * grid. The ribbon tab whose buttons raise those commands is built later, on Loaded. Tab index 0
 * means entities and 1 means links, and both the detail view and the summary text read the grids'
 * current selections.
 */
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ListarEntidadesELigacoes : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Board that supplies the rows at construction and receives every selection, zoom and
        /// data-export command.
        /// </summary>
        private readonly Board Board;
        /// <summary>
        /// The "Origem" default entity attribute, or null when none has that name; every row
        /// wrapper receives it.
        /// </summary>
        private AtributoModelo Fonte;

        public string TituloJanela { get => Title; set => Title = value; }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela on every read, so it follows any later change to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get
            {
                return ImagemHelper.EscurecerCor(CorJanela);
            }
        }

        #region [ Comandos ]

        /// <summary>
        /// Static, so all windows share the same command objects; CarregarEventosRoteados binds
        /// them to this instance's handlers, and the ribbon buttons raise them.
        /// </summary>
        public static readonly RoutedCommand btnExportarTabela = new();
        public static readonly RoutedCommand btnExportarDados = new();
        public static readonly RoutedCommand btnZoomNosSelecionados = new();
        public static readonly RoutedCommand btnSelecionar = new();
        public static readonly RoutedCommand btnAdicionarASelecao = new();
        public static readonly RoutedCommand btnRemoverDaSelecao = new();

        #endregion

        #region [ Vars e Construtores ]

        /// <summary>
        /// Ribbon tabs; PreencherAbasERibbons fills this list before it is passed to the ribbon
        /// control on Loaded.
        /// </summary>
        private List<Aba> abas = new();

        /// <summary>
        /// Row lists are filled completely before being set as ItemsSource; a plain List does not
        /// notify the grid of later additions.
        /// </summary>
        private List<ListarEntidade> entidades = new();
        private List<ListarLigacao> ligacoes = new();

        /// <summary>
        /// InitializeComponent must run first because sbStatusBar and the grids are used below;
        /// Board and Fonte must be set before PrepararDados builds the rows.
        /// </summary>
        public ListarEntidadesELigacoes(Board board)
        {
            InitializeComponent();

            CarregarEventosRoteados();

            TituloJanela = Languages.Lang.Label("Listar_Entidades_e_Ligacoes");
            IconeJanela = "AnaliseDeVinculos";
            Topo = "Topo_Analise_de_Vinculos";
            // The cast gives null when the resource is missing or is not a SolidColorBrush, and
            // that null flows into both backgrounds and into _corJanelaEscura.
            CorJanela = Application.Current.Resources["CorAnaliseVinculos"] as SolidColorBrush;

            this.Background = CorJanela;
            this.sbStatusBar.Background = CorJanela;
            this.Board = board;
            // FirstOrDefault returns null rather than throwing when no default attribute is named
            // "Origem".
            Fonte = AtributoHelper.GetAtributosPadraoEntidade().Where(atr => atr.Nome == "Origem")
                .FirstOrDefault();

            PrepararDados();
        }

        /// <summary>
        /// Command routing reaches these bindings from ribbon buttons inside this window; without a
        /// binding, the matching button's command has no handler here.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            this.CommandBindings.Add(new CommandBinding(btnZoomNosSelecionados, btnZoomNosSelecionados_Executed));
            this.CommandBindings.Add(new CommandBinding(btnSelecionar, btnSelecionar_Executed));
            this.CommandBindings.Add(new CommandBinding(btnAdicionarASelecao, btnAdicionarASelecao_Executed));
            this.CommandBindings.Add(new CommandBinding(btnRemoverDaSelecao, btnRemoverDaSelecao_Executed));

            this.CommandBindings.Add(new CommandBinding(btnExportarTabela, btnExportarTabela_Executed));
            this.CommandBindings.Add(new CommandBinding(btnExportarDados, btnExportarDados_Executed));
        }

        /// <summary>
        /// Builds one tab with four buttons under the selection group, a separator, and two buttons
        /// under the export group, each wired to one of the static commands.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            Aba abaPaginaInicial = new(Languages.Lang.Label("Pagina_Inicial"), false, true, "");
            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Zoom_NosSelecionados", Languages.Lang.Label("Selecao"),
                Languages.Lang.Label("Zoom_nos_Selecionados_ML"), btnZoomNosSelecionados, false);
            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Selecionar", Languages.Lang.Label("Selecao"),
                Languages.Lang.Label("Selecionar"), btnSelecionar, false);
            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Adicionar_ASelecao", Languages.Lang.Label("Selecao"),
                Languages.Lang.Label("Adicionar_a_Selecao_ML"), btnAdicionarASelecao, false);
            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Remover_Selecao", Languages.Lang.Label("Selecao"),
                Languages.Lang.Label("Remover_da_Selecao_ML"), btnRemoverDaSelecao, false);

            BotaoRibbonHelper.CriarSeparador(abaPaginaInicial);

            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Exportar_Excel", Languages.Lang.Label("Exportar"),
                Languages.Lang.Label("Exportar_Tabela_ML"), btnExportarTabela, false);
            BotaoRibbonHelper.CriarBotao(abaPaginaInicial, "Exportar_PlanilhasExcel", Languages.Lang.Label("Exportar"),
                Languages.Lang.Label("Exportar_Dados_ML"), btnExportarDados, false);


            abas.Add(abaPaginaInicial);
        }
        #endregion

        #region [ Métodos ]

        /// <summary>
        /// Takes a snapshot of the board's visual entities and links at construction; the rows are
        /// not rebuilt afterwards, so the summary counts reflect that moment.
        /// </summary>
        private void PrepararDados()
        {
            foreach (var item in Board.GetEntidadesVisuais())
            {
                entidades.Add(new ListarEntidade(Fonte)
                {
                    EntidadeVisual = item
                });
            }
            this.dgEntidades.ItemsSource = entidades;

            foreach (var item in Board.GetLigacoesVisuais())
            {
                ligacoes.Add(new ListarLigacao(Fonte)
                {
                    LigacaoVisual = item
                });
            }
            this.dgLigacoes.ItemsSource = ligacoes;
            AtualizarTxtResumo();
        }

        /// <summary>
        /// Chooses what to show by selection count in the grid for tipoObjeto: one row gives its
        /// full attribute list, several rows give per-model counts, and none clears the viewer.
        /// </summary>
        private void VisualizarDadoSelecionado(bool? inserirDadosVazios, TipoObjeto tipoObjeto)
        {
            if (tipoObjeto == TipoObjeto.Entidade)
            {
                if (dgEntidades.SelectedItems.Count == 1)
                {
                    VisualizarDadosDoItem(((ListarEntidade)this.dgEntidades.SelectedItems[0]).EntidadeVisual.Entidade,
                        inserirDadosVazios);
                }
                else if (this.dgEntidades.SelectedItems.Count > 1)
                {
                    // VisualizarDadosAgrupados picks the grid by tab index, not by tipoObjeto;
                    // both callers derive tipoObjeto from that same index, so the two agree.
                    VisualizarDadosAgrupados();
                }
                else
                {
                    // Selecting all text and replacing it with an empty string is how the viewer
                    // is cleared throughout this class.
                    this.rtbVisualizadorDados.SelectAll();
                    this.rtbVisualizadorDados.Selection.Text = "";
                }
            }
            else if (tipoObjeto == TipoObjeto.Ligacao)
            {
                if (dgLigacoes.SelectedItems.Count == 1)
                {
                    VisualizarDadosDoItem(((ListarLigacao)this.dgLigacoes.SelectedItems[0]).LigacaoVisual.Ligacao,
                        inserirDadosVazios);
                }
                else if (this.dgLigacoes.SelectedItems.Count > 1)
                {
                    VisualizarDadosAgrupados();
                }
                else
                {
                    this.rtbVisualizadorDados.SelectAll();
                    this.rtbVisualizadorDados.Selection.Text = "";
                }
            }
        }

        /// <summary>
        /// Writes one paragraph per visible attribute, first the attributes of the item's model
        /// read from App.Modelo, then the default entity or link attributes. Any other object type
        /// returns early and leaves the previous text in place.
        /// </summary>
        private void VisualizarDadosDoItem(object itemSelecionado, bool? inserirDadosVazios = false)
        {
            List<AtributoModelo> atributosModelo = new();
            List<AtributoModelo> atributosPadroes = new();

            if (itemSelecionado is Entidade)
            {
                atributosModelo = EntidadeModeloHelper.GetAtributos(App.Modelo, ((Entidade)itemSelecionado).EntidadeModelo.Nome);
                atributosPadroes = AtributoHelper.GetAtributosPadraoEntidade().Where(atr => atr.Visivel).ToList();

            }
            else if (itemSelecionado is Ligacao)
            {
                atributosModelo = LigacaoModeloHelper.GetAtributos(App.Modelo, ((Ligacao)itemSelecionado).LigacaoModelo.Nome);
                atributosPadroes = AtributoHelper.GetAtributosPadraoLigacao().Where(atr => atr.Visivel).ToList();
            }
            else
            {
                return;
            }

            this.rtbVisualizadorDados.SelectAll();
            this.rtbVisualizadorDados.Selection.Text = "";

            // A single parameter object is reused; only AtributoModelo changes per attribute, so
            // mask and string-output settings apply to every value.
            AtributoHelperGetParametros parametros = new()
            {
                AplicarMascara = true,
                RetornarComoString = true
            };

            foreach (AtributoModelo atributoModelo in atributosModelo.Where(atr => atr.Visivel))
            {
                var valor = string.Empty;
                parametros.AtributoModelo = atributoModelo;

                if (itemSelecionado is Entidade)
                {
                    // The null-conditional ToString yields null for a null value, and the
                    // IsNullOrEmpty checks below treat null and empty alike.
                    valor = EntidadeHelper.GetValorAtributo((Entidade)itemSelecionado, parametros)?.ToString();
                }
                else if (itemSelecionado is Ligacao)
                {
                    valor = LigacaoHelper.GetValorAtributo((Ligacao)itemSelecionado, parametros)?.ToString();
                }

                // File attributes show a localized "filled" label instead of their stored value;
                // this substitution happens only in the model-attribute pass, not in the
                // default-attribute pass.
                if (atributoModelo.Tipo == TipoDeDado.Arquivo && !String.IsNullOrEmpty(valor))
                {
                    valor = Languages.Lang.Label("Preenchido");
                }

                // LineHeight 7 keeps consecutive attribute lines tightly spaced in the viewer.
                var para = new System.Windows.Documents.Paragraph()
                {
                    LineHeight = 7
                };
                para.Inlines.Add(new System.Windows.Documents.Bold(new System.Windows.Documents.Run(atributoModelo.NomeExibicao + ": ")));

                if (!String.IsNullOrEmpty(valor))
                {
                    para.Inlines.Add(new System.Windows.Documents.Run(valor));
                    rtbVisualizadorDados.Document.Blocks.Add(para);
                }
                else if (inserirDadosVazios == true)
                {
                    para.Foreground = System.Windows.Media.Brushes.DarkGray;
                    rtbVisualizadorDados.Document.Blocks.Add(para);
                }
            }

            // Same layout as the loop above, but without the file-type substitution.
            foreach (AtributoModelo atributoModelo in atributosPadroes.Where(atr => atr.Visivel))
            {
                string valor = string.Empty;
                parametros.AtributoModelo = atributoModelo;

                if (itemSelecionado is Entidade)
                {
                    valor = EntidadeHelper.GetValorAtributo((Entidade)itemSelecionado, parametros)?.ToString();
                }
                else if (itemSelecionado is Ligacao)
                {
                    valor = LigacaoHelper.GetValorAtributo((Ligacao)itemSelecionado, parametros)?.ToString();
                }

                var para = new System.Windows.Documents.Paragraph()
                {
                    LineHeight = 7
                };
                para.Inlines.Add(new System.Windows.Documents.Bold(new System.Windows.Documents.Run(atributoModelo.NomeExibicao + ": ")));

                if (!String.IsNullOrEmpty(valor))
                {
                    para.Inlines.Add(new System.Windows.Documents.Run(valor));
                    rtbVisualizadorDados.Document.Blocks.Add(para);
                }
                else if (inserirDadosVazios == true)
                {
                    para.Foreground = System.Windows.Media.Brushes.DarkGray;
                    rtbVisualizadorDados.Document.Blocks.Add(para);
                }
            }
        }

        /// <summary>
        /// Only tab indexes 0 and 1 are handled; any other index leaves the viewer unchanged.
        /// </summary>
        private void VisualizarDadosAgrupados()
        {
            if (this.tcPainelImportacao.SelectedIndex == 0)
            {
                VisualizarDadosEntidadesAgrupados();
            }
            else if (this.tcPainelImportacao.SelectedIndex == 1)
            {
                VisualizarDadosLigacoesAgrupados();
            }
        }

        /// <summary>
        /// Groups the selected entity rows by model display name and counts each group. For
        /// example, three "Pessoa" rows and two "Veiculo" rows give a bold header followed by
        /// "Pessoa: 3" and "Veiculo: 2", with groups in order of first appearance.
        /// </summary>
        private void VisualizarDadosEntidadesAgrupados()
        {
            this.rtbVisualizadorDados.SelectAll();
            this.rtbVisualizadorDados.Selection.Text = "";

            bool primeiraIteracao = true;

            var entidadesAgrupadas = dgEntidades.SelectedItems.OfType<ListarEntidade>()
                .GroupBy(ent => ent.EntidadeVisual.Entidade.EntidadeModelo.NomeExibicao)
                .Select(gru => new ValueTuple<string, int>(gru.Key, gru.Count()));

            foreach ((string, int) item in entidadesAgrupadas)
            {
                // The header is written only once, on the first group, so an empty selection
                // leaves the cleared viewer blank.
                if (primeiraIteracao)
                {
                    var paraEntidadesSelecionadas = new System.Windows.Documents.Paragraph()
                    {
                        LineHeight = 7
                    };
                    paraEntidadesSelecionadas.Inlines.Add(new System.Windows.Documents.Bold(new System.Windows.Documents.Run(Languages.Lang.Label("Entidades_Selecionadas") + ":")));
                    rtbVisualizadorDados.Document.Blocks.Add(paraEntidadesSelecionadas);
                }

                var paraConteudoEntidades = new System.Windows.Documents.Paragraph()
                {
                    LineHeight = 7
                };
                paraConteudoEntidades.Inlines.Add(new System.Windows.Documents.Run(item.Item1 + ": " + item.Item2.ToString()));
                rtbVisualizadorDados.Document.Blocks.Add(paraConteudoEntidades);
                primeiraIteracao = false;
            }
        }

        /// <summary>
        /// Link counterpart of VisualizarDadosEntidadesAgrupados, grouping the selected link rows
        /// by the display name of their link model.
        /// </summary>
        private void VisualizarDadosLigacoesAgrupados()
        {
            this.rtbVisualizadorDados.SelectAll();
            this.rtbVisualizadorDados.Selection.Text = "";

            bool primeiraIteracao = true;

            var ligacoesAgrupadas = dgLigacoes.SelectedItems.OfType<ListarLigacao>()
                .GroupBy(lig => lig.LigacaoVisual.Ligacao.LigacaoModelo.NomeExibicao)
                .Select(gru => new ValueTuple<string, int>(gru.Key, gru.Count()));

            foreach ((string nomeExivicao, int count) in ligacoesAgrupadas)
            {
                if (primeiraIteracao)
                {
                    var paraLigacoesSelecionados = new System.Windows.Documents.Paragraph()
                    {
                        LineHeight = 7
                    };
                    paraLigacoesSelecionados.Inlines.Add(new System.Windows.Documents.Bold(new System.Windows.Documents.Run(Languages.Lang.Label("Ligacoes_Selecionadas") + ":")));
                    rtbVisualizadorDados.Document.Blocks.Add(paraLigacoesSelecionados);
                }

                var paraConteudoLigacao = new System.Windows.Documents.Paragraph()
                {
                    LineHeight = 7
                };
                paraConteudoLigacao.Inlines.Add(new System.Windows.Documents.Run(nomeExivicao + ": " + count.ToString()));
                rtbVisualizadorDados.Document.Blocks.Add(paraConteudoLigacao);
                primeiraIteracao = false;
            }
        }

        /// <summary>
        /// Totals come from the row lists and selected counts from the grids, e.g. 10 entities with
        /// 2 selected and 4 links with none selected produce "&lt;label&gt; 10 ( 2 &lt;label&gt;) |
        /// &lt;label&gt; 4 ( 0 &lt;label&gt;)".
        /// </summary>
        private void AtualizarTxtResumo()
        {
            txtResumo.Text =
                Languages.Lang.Label("Total_de_entidades_DP") + " " +
                entidades.Count.ToString() + " ( " + dgEntidades.SelectedItems.Count.ToString() + " " +
                Languages.Lang.Label("selecionadas") + ") | " +
                Languages.Lang.Label("Total_de_ligacoes_DP") + " " +
                ligacoes.Count.ToString() + " ( " + dgLigacoes.SelectedItems.Count.ToString() + " " +
                Languages.Lang.Label("selecionadas") + ")";
        }

        /// <summary>
        /// OfType skips any selected item that is not a row wrapper, so the list holds only the
        /// board's own visual entities.
        /// </summary>
        private List<EntidadeVisual> GetEntidadesVisuaisSelecionadas()
        {
            return dgEntidades.SelectedItems.OfType<ListarEntidade>()
                .Select(ent => ent.EntidadeVisual).ToList();
        }
        private List<LigacaoVisual> GetLigacoesVisuaisSelecionadas()
        {
            return dgLigacoes.SelectedItems.OfType<ListarLigacao>()
                .Select(lig => lig.LigacaoVisual).ToList();
        }

        #endregion

        #region [ RouteCmd Execucao ]

        /// <summary>
        /// Every command handler shows the exception message in a dialog instead of letting it
        /// propagate out of command routing.
        /// </summary>
        private void btnZoomNosSelecionados_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.Board.ZoomNosIndicados(GetEntidadesVisuaisSelecionadas(), GetLigacoesVisuaisSelecionadas());
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnSelecionar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Clearing the board selection first makes it match the grid selections exactly,
                // whereas the handler below only adds to it.
                Board.RetirarSelecaoTodos(true,true);
                Board.AdicionarASelecao(GetEntidadesVisuaisSelecionadas());
                Board.AdicionarASelecao(GetLigacoesVisuaisSelecionadas());
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnAdicionarASelecao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Board.AdicionarASelecao(GetEntidadesVisuaisSelecionadas());
                Board.AdicionarASelecao(GetLigacoesVisuaisSelecionadas());
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Removes the grid-selected entities and links from the board's selection and leaves other
        /// selected board items alone.
        /// </summary>
        private void btnRemoverDaSelecao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Board.RemoverDaSelecao(GetEntidadesVisuaisSelecionadas());
                Board.RemoverDaSelecao(GetLigacoesVisuaisSelecionadas());
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Exports the row lists shown in the grids, that is, the snapshot taken when the window
        /// was built.
        /// </summary>
        private void btnExportarTabela_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ExcelHelper.ExportarListarEntidadesELigacoes(entidades, ligacoes);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Unlike the table export, reads the entities and links from the board again at click time
        /// and exports their underlying data objects; this is the only handler that shows its error
        /// with the error icon.
        /// </summary>
        private void btnExportarDados_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ExcelHelper.ExportarEntidadesELigacoes(
                    Board.GetEntidadesVisuais().Select(ent => ent.Entidade).ToList(),
                    Board.GetLigacoesVisuais().Select(lig => lig.Ligacao).ToList());
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region [ Eventos ]
        /// <summary>
        /// Redraws the detail view for the current tab so the empty-attribute lines appear or
        /// disappear at once.
        /// </summary>
        private void cbMostrarVazios_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.tcPainelImportacao.SelectedIndex == 0)
                {
                    VisualizarDadoSelecionado(cbMostrarVazios.IsChecked, TipoObjeto.Entidade);
                }
                else if (this.tcPainelImportacao.SelectedIndex == 1)
                {
                    VisualizarDadoSelecionado(cbMostrarVazios.IsChecked, TipoObjeto.Ligacao);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// After redrawing the details for the newly chosen tab, refreshes the summary so its
        /// selected counts stay current.
        /// </summary>
        private void tcPainelImportacao_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.tcPainelImportacao.SelectedIndex == 0)
                {
                    VisualizarDadoSelecionado(cbMostrarVazios.IsChecked, TipoObjeto.Entidade);
                }
                else if (this.tcPainelImportacao.SelectedIndex == 1)
                {
                    VisualizarDadoSelecionado(cbMostrarVazios.IsChecked, TipoObjeto.Ligacao);
                }

                AtualizarTxtResumo();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The ribbon is built here rather than in the constructor; IconeJanela and Topo serve as
        /// resource keys, and a missing or non-image resource yields a null image.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            PreencherAbasERibbons();
            UCRibbonAreaAbas ucRibbon = new(abas)
            {
                CorJanela = CorJanela,
                ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                ImagemBackground = Application.Current.Resources[Topo] as ImageSource
            };
            this.borderTopo.Child = ucRibbon;
        }
        #endregion
    }
}
