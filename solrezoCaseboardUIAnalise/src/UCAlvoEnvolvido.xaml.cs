/*
 * A panel that lists, inspects, adds and removes the entities tied to a case either as targets or
 * as involved parties, depending on the type passed to InicializarControle. InicializarControle
 * must run first: it sets the link model, the case entity and the owning window, and every
 * database call uses these. CarregarEntidadesAlvo fills the tree from the database, and clicking a
 * node shows that entity's attributes, its link to the case and its linked files. Adding goes
 * through picking a model, filling entity fields, then either searching for an existing entity or
 * advancing with a new one. Link fields reuse the same panel, and confirming saves the entity, the
 * link and the involvement, then logs the action and refreshes the window's history.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCAlvoEnvolvido : UserControl
    {
        /// <summary>
        /// Owning case window; its action history is reloaded after each add or remove.
        /// </summary>
        public JanelaCaso JanelaCaso { get; set; }
        public string NomeCaso { get; set; }
        /// <summary>
        /// Entity representing the case itself; its IdBanco scopes every query, link and log entry
        /// made here.
        /// </summary>
        public Entidade EntidadeCaso { get; set; }
        /// <summary>
        /// Entity being added, rebuilt from the form fields or replaced by a search result before
        /// confirmation.
        /// </summary>
        private Entidade _entidade { get; set; }
        /// <summary>
        /// Link between the case entity and _entidade, created only when the add is confirmed.
        /// </summary>
        private Ligacao _ligacao { get; set; }
        /// <summary>
        /// Model chosen in the selection dialog; entity fields and fresh Entidade instances are
        /// built from it.
        /// </summary>
        private EntidadeModelo _entidadeModelo { get; set; }
        /// <summary>
        /// Link model for the current involvement type, chosen once in InicializarControle.
        /// </summary>
        private LigacaoModelo _ligacaoModelo { get; set; }
        private TipoEnvolvimento _tipoEnvolvimento { get; set; }
        /// <summary>
        /// Recomputed on every access from the case id rather than cached, so EntidadeCaso must be
        /// set before either save method runs.
        /// </summary>
        private ParametrosCheckin _parametros
        {
            get { return GestorHelper.GetSegmentacaoDoCaso(EntidadeCaso.IdBanco); }
        }

        public UCAlvoEnvolvido()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only Alvo and Envolvido set the link model and hint text; any other value leaves both
        /// unchanged while still storing the type, case and window.
        /// </summary>
        internal void InicializarControle(TipoEnvolvimento tipo, Entidade entidadeCaso, JanelaCaso janelaCaso)
        {
            switch (tipo)
            {
                case TipoEnvolvimento.Alvo:
                    _ligacaoModelo = EnvolvimentoCasoHelper.LigacaoAlvo;
                    tbTexto.Text = Lang.Label("Selecione_ou_Adicione_Alvos_para_visualizar");
                    break;
                case TipoEnvolvimento.Envolvido:
                    _ligacaoModelo = EnvolvimentoCasoHelper.LigacaoEnvolvido;
                    tbTexto.Text = Lang.Label("Selecione_ou_Adicione_Envolvidos_para_visualizar");
                    break;
            }
            _tipoEnvolvimento = tipo;
            EntidadeCaso = entidadeCaso;
            JanelaCaso = janelaCaso;
        }

        /// <summary>
        /// Loads entity ids from the database, fetches each full entity, and then adds one tree
        /// node per entity. Nodes are appended, so calling this again without clearing the tree
        /// adds duplicates.
        /// </summary>
        public void CarregarEntidadesAlvo()
        {
            var entidades = new List<Entidade>();
            var obtemIds = WorkFlowBO.GetEntidadesEnvolvimentoDoCaso(EntidadeCaso.IdBanco, _tipoEnvolvimento, App.ConfiguracaoCaseboard.Conexao);
            foreach (var id in obtemIds)
            {
                entidades.Add(EntidadeBO.RecuperarEntidadePeloID(id, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao));
            }
            foreach (var ent in entidades)
            {
                var tvi = new TreeViewItem();
                tvi.Header = new UCTreeViewItemEntidadeLigacao(ent, true);
                tvi.Tag = ent;
                // The lambdas pass the tree to the shared handlers, which read the selected node
                // from that tree rather than from the sender.
                tvi.MouseRightButtonUp += (s, e) => TviEntidade_MouseRightButtonDown(s, e, tvEntidadesAlvo);
                tvi.MouseLeftButtonUp += (s, e) => tvEntidadesAlvo_SelectedItemChanged(s, e, tvEntidadesAlvo);
                tvEntidadesAlvo.Items.Add(tvi);
            }
        }

        /// <summary>
        /// Clears the rich text box, sets the shared header icon, then writes one paragraph per
        /// attribute whose value comes back as a non-empty string. Model-defined attributes come
        /// before the standard ones. Errors are shown in a message box instead of being thrown, so
        /// a failed entity view does not prevent the link view from rendering.
        /// </summary>
        private void VisualizarAtributos(Objeto objeto, RichTextBox richTextBox)
        {
            try
            {
                var isEntidade = objeto is Entidade;

                RichTextBoxHelper.LimparTexto(richTextBox);
                // imgIcone is shared, so when this runs for an entity and then for a link, the
                // link icon is the one left showing.
                imgIcone.Source = (isEntidade) ? IconeHelper.GetIcone((objeto as Entidade).Icone) : Application.Current.Resources["LigacaoAzul"] as ImageSource;

                var jAtributos = objeto.GetJAtributos();
                // A single parameter object is reused for both loops; only AtributoModelo changes
                // between calls, and values are read unmasked and as strings.
                var parametros = new AtributoHelperGetParametros { AplicarMascara = false, RetornarComoString = true };
                var atributosModelo = (isEntidade) ? (objeto as Entidade).EntidadeModelo.Atributos : (objeto as Ligacao).LigacaoModelo.Atributos;
                var atributosPadrao = isEntidade ? AtributoHelper.GetAtributosPadraoEntidade(true, false) : AtributoHelper.GetAtributosPadraoLigacao(true, false);

                foreach (var atributo in atributosModelo)
                {
                    parametros.AtributoModelo = atributo;

                    var valor = AtributoHelper.GetValorAtributo(jAtributos, parametros) as string;
                    // Attributes that are null, empty or not strings are skipped, so blank fields
                    // leave no empty paragraph.
                    if (!string.IsNullOrEmpty(valor))
                    {
                        RichTextBoxHelper.InserirParagrafo(richTextBox, atributo.NomeExibicao, valor);
                    }
                }

                foreach (var atributo in atributosPadrao)
                {
                    parametros.AtributoModelo = atributo;

                    var valor = AtributoHelper.GetValorAtributo(jAtributos, parametros) as string;
                    if (!string.IsNullOrEmpty(valor))
                    {
                        RichTextBoxHelper.InserirParagrafo(richTextBox, atributo.NomeExibicao, valor);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Binds the files linked to this entity within this case straight to the list as its
        /// ItemsSource, replacing any earlier items.
        /// </summary>
        private void PreencherListaDeArquivosAssociados(int entidadeid, ListView lvArquivos)
        {
            var recuperarArquivos = WorkFlowBO.GetArquivosVinculadosAEntidade(entidadeid, EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao);

            lvArquivos.ItemsSource = recuperarArquivos;
        }

        /// <summary>
        /// Switches the action buttons from the entity step to the link step and hides the search
        /// button, which only applies to entity fields.
        /// </summary>
        private void AlterarBotoesInserirLigacoes()
        {
            stkBotoesInserirLigacao.Visibility = Visibility.Visible;
            stkBotoesInserirEntidade.Visibility = Visibility.Collapsed;
            btnPesquisarAlvoAlvo.Visibility = Visibility.Hidden;
        }

        private void GravarLigacao()
        {
            CheckinHelper.GravarLigacaoNoBanco(_ligacao, _parametros, true);
        }

        private void GravarEntidade()
        {
            CheckinHelper.GravarEntidadeNoBanco(_entidade, _parametros);
        }

        /// <summary>
        /// Builds the same node as CarregarEntidadesAlvo for an entity that has just been added,
        /// with handlers bound to the given tree.
        /// </summary>
        private void GravarEntidadeNaTreeView(Entidade entidade, TreeView treeView)
        {
            var tvi = new TreeViewItem();
            tvi.Header = new UCTreeViewItemEntidadeLigacao(entidade, true);
            tvi.Tag = entidade;
            tvi.MouseRightButtonDown += (s, e) => TviEntidade_MouseRightButtonDown(s, e, treeView);
            tvi.MouseLeftButtonUp += (s, e) => tvEntidadesAlvo_SelectedItemChanged(s, e, treeView);
            treeView.Items.Add(tvi);
        }

        /// <summary>
        /// Blocks adding an entity whose HashDiscriminadores equals that of a node already in the
        /// tree. For example, if the tree holds an entity with hash "h1" and _entidade also has
        /// "h1", a warning is shown and false is returned. An empty tree always passes.
        /// </summary>
        private bool ValidarAdicaoDeVinculo()
        {
            if (tvEntidadesAlvo.Items.Count.Equals(0)) return true;

            var entidadesAdicionadas = tvEntidadesAlvo.Items.OfType<TreeViewItem>().Select(x => x.Tag as Entidade);
            var repetido = entidadesAdicionadas.Any(ent => ent.HashDiscriminadores == _entidade.HashDiscriminadores);

            if (repetido)
            {
                CbMessageBox.Show(Lang.Message("A_entidade_ja_esta_vinculada_ao_caso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }

            return true;
        }


        #region Eventos

        /// <summary>
        /// Opens the model picker. Only when it is confirmed does the form switch into entity-entry
        /// mode, with a new blank entity and one input per model attribute and standard attribute.
        /// </summary>
        private void btnAdicionarAlvo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var janela = new EntidadeModeloSelecionar();
                janela.ShowDialog();
                if (janela.Continuar)
                {
                    grdBotoesInserirAlvo.Visibility = Visibility.Visible;
                    stkBotoesInserirEntidade.Visibility = Visibility.Visible;
                    stkBotoesInserirLigacao.Visibility = Visibility.Collapsed;
                    grbAtributosEntidadeAlvo.Header = Lang.Label("Adicionando") + " " + janela.EntidadeModelo.NomeExibicao;
                    grdAtributosAlvo.Visibility = Visibility.Visible;
                    grdSplashAlvo.Visibility = Visibility.Collapsed;
                    grbAtributosEntidadeAlvo.Visibility = Visibility.Visible;
                    tbcDadosAlvo.Visibility = Visibility.Collapsed;
                    stkAtributosEntidadeAlvo.IsEnabled = true;
                    imgIconeAlvo.Source = IconeHelper.GetIcone(janela.EntidadeModelo.Icones.FirstOrDefault());
                    imgIconeAlvo.Tag = janela.EntidadeModelo;
                    _entidadeModelo = janela.EntidadeModelo;
                    // Icones[0] requires the chosen model to have at least one icon; otherwise
                    // this throws and the error box is shown.
                    _entidade = new Entidade(_entidadeModelo, App.UsuarioLogado?.UsuarioID, _entidadeModelo.Icones[0]);
                    // Fields from an earlier add are cleared before the new model's fields are
                    // generated, so the two sets never mix.
                    stkAtributosEntidadeAlvo.Children.Clear();
                    btnPesquisarAlvoAlvo.Visibility = Visibility.Visible;
                    PreencherAtributosNaEntidade(_entidadeModelo, stkAtributosEntidadeAlvo);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Adds one input control per model attribute, followed by one per standard entity
        /// attribute. This order is the same order the panel's values are read back in.
        /// </summary>
        private void PreencherAtributosNaEntidade(EntidadeModelo entidadeModelo, StackPanel stkCampos)
        {
            foreach (var atributo in entidadeModelo.Atributos)
            {
                stkCampos.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributo, TipoObjeto.Entidade) as UIElement);
            }

            foreach (var atributo in AtributoHelper.GetAtributosPadraoEntidade(true))
            {
                stkCampos.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributo, TipoObjeto.Entidade) as UIElement);
            }
        }

        /// <summary>
        /// Handles left mouse up on a node. When a node is selected, it switches to the read-only
        /// tabs, looks up the link between the case and the entity, and renders the entity, the
        /// link and the entity's files.
        /// </summary>
        private void tvEntidadesAlvo_SelectedItemChanged(object sender, MouseButtonEventArgs e, TreeView treeView)
        {
            try
            {
                if (treeView.SelectedItem != null)
                {
                    grbAtributosEntidadeAlvo.Visibility = Visibility.Collapsed;
                    tbcDadosAlvo.Visibility = Visibility.Visible;
                    stkAtributosEntidadeAlvo.IsEnabled = false;

                    var entidade = (treeView.SelectedItem as TreeViewItem).Tag as Entidade;
                    var ligacao = EnvolvimentoCasoHelper.GetLigacaoDoEnvolvimento(EntidadeCaso.IdBanco, entidade.IdBanco);

                    VisualizarAtributos(entidade, rtbDadosEntidade);
                    VisualizarAtributos(ligacao, rtbDadosLigacao);
                    PreencherListaDeArquivosAssociados(entidade.IdBanco, lvArquivosAlvo);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Returns the panel to its splash state and clears the tree selection, so clicking the
        /// same node again triggers a fresh view.
        /// </summary>
        private void btnCancelarVisualizacaoAlvo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                grbAtributosEntidadeAlvo.Header = Lang.Label("Atributos");
                grdAtributosAlvo.Visibility = Visibility.Collapsed;
                grdBotoesInserirAlvo.Visibility = Visibility.Collapsed;
                grbAtributosEntidadeAlvo.Visibility = Visibility.Visible;
                tbcDadosAlvo.Visibility = Visibility.Collapsed;
                grdSplashAlvo.Visibility = Visibility.Visible;

                if (tvEntidadesAlvo.SelectedItem != null)
                {
                    (tvEntidadesAlvo.SelectedItem as TreeViewItem).IsSelected = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Fills a fresh entity from the fields and searches for matching existing entities. The
        /// user picks one in the result dialog, and that entity becomes _entidade before moving on
        /// to link fields.
        /// </summary>
        private void btnPesquisarAlvoAlvo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sempre reinstanciar a entidade para não perder o id gerado pelo BNF que está no objeto recuperado
                _entidade = new Entidade(_entidadeModelo, App.UsuarioLogado?.UsuarioID, _entidadeModelo.Icones.FirstOrDefault());

                // Stops without searching when the field values cannot be applied to the entity.
                if (!AtributoUIHelper.InserirAtributosNoObjeto(_entidade, stkAtributosEntidadeAlvo)) return;
                var entidades = EntidadeBO.BuscaEntidadesPelosAtributos(_entidade, App.Modelo, App.UsuarioLogado, App.IPMaquina, Ferramenta.Workflow, App.ConfiguracaoCaseboard.Conexao);
                var pesquisaRapidaResultado = new PesquisaRapidaResultado(entidades, new List<Ligacao>(), _entidade, null);
                pesquisaRapidaResultado.ShowDialog();

                if (!pesquisaRapidaResultado.Continuar)
                {
                    // After a cancelled search the user stays on the entity form, with focus on
                    // the first field; this relies on the panel holding at least one field.
                    stkAtributosEntidadeAlvo.Children.OfType<UIElement>().First().Focus();
                    return;
                }

                _entidade = pesquisaRapidaResultado.EntidadeResultado;

                AlterarJanelaParaConfigurarLigacao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Replaces the entity fields with link fields in the same panel. Both callers have already
        /// copied the entity values into _entidade, because those inputs are discarded here.
        /// </summary>
        private void AlterarJanelaParaConfigurarLigacao()
        {
            AlterarBotoesInserirLigacoes();

            stkAtributosEntidadeAlvo.Children.Clear();

            imgIcone.Source = null;
            imgIcone.Source = Application.Current.Resources["LigacaoAzul"] as ImageSource;

            // Link-model attributes come first, then the standard link attributes, matching the
            // order used when the link values are read back at confirmation.
            foreach (var atributo in _ligacaoModelo.Atributos)
            {
                stkAtributosEntidadeAlvo.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributo, TipoObjeto.Ligacao) as UIElement);
            }

            foreach (var atributo in AtributoHelper.GetAtributosPadraoLigacao(true))
            {
                stkAtributosEntidadeAlvo.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributo, TipoObjeto.Ligacao) as UIElement);
            }
        }

        /// <summary>
        /// Path for adding a new entity rather than an existing one: the fields are copied into a
        /// fresh entity and the form moves to the link step without searching.
        /// </summary>
        private void btnAvancar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sempre reinstanciar a entidade para não perder o id gerado pelo BNF que está no objeto recuperado
                _entidade = new Entidade(_entidadeModelo, App.UsuarioLogado?.UsuarioID, _entidadeModelo.Icones[0]);
                if (!AtributoUIHelper.InserirAtributosNoObjeto(_entidade, stkAtributosEntidadeAlvo, true)) return;
                AlterarJanelaParaConfigurarLigacao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Final add step. It checks for a duplicate, builds the link from the link fields, saves
        /// the entity and link through the check-in helper, adds the tree node, inserts the link on
        /// the analysis server, records the involvement, logs it and resets the form. If any step
        /// throws, the steps before it have already run.
        /// </summary>
        private void btnConfirmarAlvo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The duplicate check comes before any saving, so a rejected entity leaves no
                // record and no tree node.
                if (!ValidarAdicaoDeVinculo()) return;

                _ligacao = new Ligacao(_ligacaoModelo, EntidadeCaso, _entidade, App.UsuarioLogado?.UsuarioID);
                // If the link fields cannot be applied, nothing has been saved yet and the form
                // stays on the link step.
                if (!AtributoUIHelper.InserirAtributosNoObjeto(_ligacao, stkAtributosEntidadeAlvo, true)) return;

                GravarEntidade();
                GravarLigacao();
                GravarEntidadeNaTreeView(_entidade, tvEntidadesAlvo);
                // The insert uses a helper bound to the analysis-server connection, while the
                // other calls here take the general connection settings.
                var dBHelper = new DAL.DBHelper(App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise);
                LigacaoBO.Inserir(_ligacao, App.UsuarioLogado, Ferramenta.Workflow, App.IPMaquina, dBHelper);
                // Uses the ids now held by _entidade and _ligacao, so it runs after the saves
                // above.
                EnvolvimentoCasoHelper.GravarEnvolvimento(_entidade.IdBanco, _ligacao.IdBanco, EntidadeCaso.IdBanco, _tipoEnvolvimento);
                GestorHelper.GerarRegistroLogCaso(Lang.Message("O_alvo_P0_P1_foi_adicionado_ao_caso_P2", _entidade.IdBanco, _entidade.EntidadeModelo.NomeExibicao, NomeCaso), EntidadeCaso.IdBanco);
                JanelaCaso.CarregarHistoricoDeAcoesDoCaso();
                grdSplashAlvo.Visibility = Visibility.Visible;
                grdBotoesInserirAlvo.Visibility = Visibility.Collapsed;
                grdAtributosAlvo.Visibility = Visibility.Collapsed;
                stkAtributosEntidadeAlvo.Children.Clear();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Selects the node under the mouse first, so the delete handler, which reads SelectedItem,
        /// acts on the node that was clicked. It then builds a context menu with a delete-relation
        /// item bound to this tree.
        /// </summary>
        private void TviEntidade_MouseRightButtonDown(object sender, MouseButtonEventArgs e, TreeView treeView)
        {
            try
            {
                (sender as TreeViewItem).IsSelected = true;
                var contextMenu = ContextMenuHelper.CriarMenuDeContexto();
                ContextMenuHelper.CriarItem(Lang.Label("Excluir_Relacao"), contextMenu, "Excluir", (s, a) => ItemExcluir_Click(s, a, treeView));
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Asks for confirmation based on the current involvement type, then again based on the
        /// tree name. On a yes it removes the selected node, changes the stored involvement type in
        /// the database, logs the change and reloads the history.
        /// </summary>
        private void ItemDefinirComoEnvolvido_Click(object sender, RoutedEventArgs e, TreeView treeView)
        {
            try
            {
                switch (_tipoEnvolvimento)
                {
                    case TipoEnvolvimento.Alvo:
                        // A No here returns before any change; any other result continues to the
                        // next prompt.
                        if (CbMessageBox.Show(Lang.Message("Deseja_transformar_esta_entidade_em_um_objeto_envolvido_no_caso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No) return;
                        break;
                    case TipoEnvolvimento.Envolvido:
                        if (CbMessageBox.Show(Lang.Message("Deseja_transformar_esta_entidade_em_um_objeto_alvo_do_caso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No) return;
                        break;
                    default:
                        break;
                }

                if (treeView.Name == "tvEntidadesAlvo")
                {
                    if (CbMessageBox.Show(Lang.Message("Deseja_transformar_esta_entidade_em_um_objeto_envolvido_no_caso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                    {
                        var selecionado = tvEntidadesAlvo.SelectedItem as TreeViewItem;
                        tvEntidadesAlvo.Items.Remove(selecionado);
                        var entidade = selecionado.Tag as Entidade;
                        WorkFlowBO.AlterarTipoDeEnvolvimento(entidade.IdBanco, EntidadeCaso.IdBanco, TipoEnvolvimento.Envolvido, App.ConfiguracaoCaseboard.Conexao);
                        GestorHelper.GerarRegistroLogCaso(Lang.Message("A_entidade_P0_P1_foi_redefinido_como_envolvido_no_caso", entidade.IdBanco, entidade.EntidadeModelo.NomeExibicao), EntidadeCaso.IdBanco);
                    }
                }
                else
                {
                    if (CbMessageBox.Show(Lang.Message("Deseja_transformar_esta_entidade_em_um_objeto_alvo_do_caso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                    {
                        var selecionado = tvEntidadesAlvo.SelectedItem as TreeViewItem;
                        tvEntidadesAlvo.Items.Remove(selecionado);
                        var entidade = selecionado.Tag as Entidade;
                        WorkFlowBO.AlterarTipoDeEnvolvimento(entidade.IdBanco, EntidadeCaso.IdBanco, TipoEnvolvimento.Alvo, App.ConfiguracaoCaseboard.Conexao);
                        GestorHelper.GerarRegistroLogCaso(Lang.Message("A_entidade_P0_P1_foi_redefinido_como_alvo_do_caso", entidade.IdBanco, entidade.EntidadeModelo.NomeExibicao), EntidadeCaso.IdBanco);
                    }
                }
                JanelaCaso.CarregarHistoricoDeAcoesDoCaso();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// After confirmation, it deletes the link between the case and the entity, removes the
        /// case relation for the current involvement type, drops the node, logs the removal, resets
        /// the panel to the splash state and reloads the history.
        /// </summary>
        private void ItemExcluir_Click(object sender, RoutedEventArgs e, TreeView treeView)
        {
            try
            {
                var entidade = (treeView.SelectedItem as TreeViewItem).Tag as Entidade;

                if (CbMessageBox.Show(Lang.Message("Voce_esta_prestes_a_remover_a_relacao_desta_entidade_Deseja_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    // The link is looked up by the case and entity ids, because the tree node
                    // stores only the entity.
                    var ligacao = EnvolvimentoCasoHelper.GetLigacaoDoEnvolvimento(EntidadeCaso.IdBanco, entidade.IdBanco);
                    LigacaoBO.Excluir(new List<Ligacao> { ligacao }, App.UsuarioLogado, Ferramenta.Workflow, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    WorkFlowBO.ExcluirRelacaoDoCaso(entidade.IdBanco, EntidadeCaso.IdBanco, _tipoEnvolvimento, App.ConfiguracaoCaseboard.Conexao);
                    treeView.Items.Remove(treeView.SelectedItem as TreeViewItem);
                    GestorHelper.GerarRegistroLogCaso(Lang.Message("O_alvo_P0_P1_foi_removido_do_caso", entidade.IdBanco, entidade.EntidadeModelo.NomeExibicao), EntidadeCaso.IdBanco);
                    grdAtributosAlvo.Visibility = Visibility.Collapsed;
                    grbAtributosEntidadeAlvo.Visibility = Visibility.Visible;
                    tbcDadosAlvo.Visibility = Visibility.Collapsed;
                    grdSplashAlvo.Visibility = Visibility.Visible;
                    JanelaCaso.CarregarHistoricoDeAcoesDoCaso();
                   
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// True when the tree holds at least one entity node, whether loaded or added during this
        /// session.
        /// </summary>
        internal bool PossuiEntidades()
        {
            var possuiEntidades = (tvEntidadesAlvo.Items.Count > 0) ? true : false;

            return possuiEntidades;
        }



        #endregion Eventos

        private void btnInserirMaisAlvo_Click(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
