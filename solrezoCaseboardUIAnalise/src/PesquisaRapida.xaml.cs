/*
 * Quick-search window: the user picks an entity or link model from a tree, fills generated
 * attribute fields, and searches every checked database (main connection, temporary database
 * files, Colab), merging hits that share a discriminator hash. Loaded builds the ribbon, the model
 * tree and the database tree. Selecting a model sets the Entidade or Ligacao template and clears
 * the other, and that choice steers the search, the grid filling and the send-to-tool code.
 * Results become ExpandoObject rows in dtDados; ribbon commands rebuild objects from the selected
 * rows, look up their ids in the main connection and pass them to another tool window.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for PesquisaRapida.xaml
    /// </summary>
    public partial class PesquisaRapida : ChromelessWindow, IDisposable
    {
        #region Commands

        /// <summary>
        /// The five commands are static, so every instance of this window shares the same command
        /// objects. Each instance adds its own CommandBinding in CarregarEventosRoteados, so a
        /// command raised inside this window reaches this window's handler. The ribbon buttons
        /// built in PreencherAbasERibbons reference these same objects, which is how a button click
        /// gets here.
        /// </summary>
        public static RoutedCommand btnAnalise = new RoutedCommand();
        public static RoutedCommand btnPadroes = new RoutedCommand();
        public static RoutedCommand btnMapas = new RoutedCommand();
        public static RoutedCommand btnGraficos = new RoutedCommand();
        public static RoutedCommand btnConjuntos = new RoutedCommand();

        #endregion
        #region Constructor

        /// <summary>
        /// janelaChamadora is optional. When it is an AnaliseDeVinculos or MapaMain window, the
        /// Análise and Mapas commands push the selected results into that window and close this one
        /// instead of opening a new tool window. Any other value, or null, makes them open a fresh
        /// window.
        /// </summary>
        public PesquisaRapida(object janelaChamadora = null)
        {
            InitializeComponent();
            // Bindings are registered right after InitializeComponent, so the commands already
            // resolve before Loaded builds the ribbon buttons that raise them.
            CarregarEventosRoteados();

            JanelaChamadora = janelaChamadora;

            // IconeJanela and Topo are resource keys, not images. ChromelessWindow_Loaded looks
            // them up in Application.Current.Resources to set the ribbon icon and its background.
            TituloJanela = Lang.Label("Pesquisa_Rapida");
            IconeJanela = "PesquisaRapida";
            Topo = "Topo_Pesquisa_Rapida";

            // The `as` cast yields null when the resource is missing or is not a SolidColorBrush;
            // the same value then becomes the window, status bar and ribbon colour.
            CorJanela = Application.Current.Resources["CorPesquisaRapida"] as SolidColorBrush;

            this.Background = CorJanela;

            sbStatusBar.Background = this.CorJanela;
        }

        #endregion
        #region Disposable

        /// <summary>
        /// Dispose holds no resources of its own to release: it stops finalization for this object
        /// and asks the garbage collector for an immediate full collection.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            GC.Collect();
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Each binding pairs one static command with its handler; a command raised here without a
        /// binding would do nothing.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            this.CommandBindings.Add(new CommandBinding(btnAnalise, btnAnalise_Executed));
            this.CommandBindings.Add(new CommandBinding(btnPadroes, btnPadroes_Executed));
            this.CommandBindings.Add(new CommandBinding(btnMapas, btnMapas_Executed));
            this.CommandBindings.Add(new CommandBinding(btnGraficos, btnGraficos_Executed));
            this.CommandBindings.Add(new CommandBinding(btnConjuntos, btnConjuntos_Executed));
        }
        /// <summary>
        /// Builds a single unnamed tab with five "send to" buttons (link analysis, temporal
        /// patterns, maps, charts, sets) followed by a separator, and appends it to abas. Each call
        /// adds another tab, so it runs once, from Loaded, before UCRibbonAreaAbas is built from
        /// abas.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            //CRIAR ABAS
            Aba abaPadrao = new Aba("", false, true, "");

            // The first argument is the icon resource key, the next two are localized captions,
            // and the last is the command the button raises.
            BotaoRibbonHelper.CriarBotao(abaPadrao, "AnaliseDeVinculos_Cor", Lang.Label("Enviar_para"), Lang.Label("Analise_de_Vinculos_ML"), btnAnalise);

            BotaoRibbonHelper.CriarBotao(abaPadrao, "PadroesTemporais_Cor", Lang.Label("Enviar_para"), Lang.Label("Padroes_Temporais_ML"), btnPadroes);

            BotaoRibbonHelper.CriarBotao(abaPadrao, "Mapa_Cor", Lang.Label("Enviar_para"), Lang.Label("Mapas"), btnMapas);

            BotaoRibbonHelper.CriarBotao(abaPadrao, "Grafico_Cor", Lang.Label("Enviar_para"), Lang.Label("Graficos"), btnGraficos);

            BotaoRibbonHelper.CriarBotao(abaPadrao, "Conjuntos_Cor", Lang.Label("Enviar_para"), Lang.Label("Conjuntos"), btnConjuntos);

            BotaoRibbonHelper.CriarSeparador(abaPadrao);


            abas.Add(abaPadrao);
        }

        /// <summary>
        /// Builds the connections tree with three group nodes: main intelligence base, temporary
        /// bases and Colab. Each leaf's header is a UCTreeViewItemCheckBox. The search methods read
        /// its ckSelecionar.Tag back as ConexaoCaseboard, BancoTemporario or Conexao depending on
        /// the group, and query only the leaves whose check box is ticked.
        /// </summary>
        private void CarregarBancos()
        {
            TreeViewItem tviBancosCaseboard = new TreeViewItem();
            // The search and validation code finds this node again with FindChild by this exact
            // Name, as it does for the other two group nodes; renaming one here without changing
            // those lookups leaves the search without its node.
            tviBancosCaseboard.Name = "tviBancosCaseboard";
            tviBancosCaseboard.Header = new UCTreeViewItem(Lang.Label("Base_de_Inteligencia"), "PesquisaRapida_Cor");
            tviBancosCaseboard.IsExpanded = true;

            tvConexoes.Items.Add(tviBancosCaseboard);

            TreeViewItem tviBancosTemporarios = new TreeViewItem();
            tviBancosTemporarios.Name = "tviBancosTemporarios";
            tviBancosTemporarios.Header = new UCTreeViewItem(Lang.Label("Bases_Temporarias"), "BancoTemporario_Cor");
            tviBancosTemporarios.IsExpanded = true;

            tvConexoes.Items.Add(tviBancosTemporarios);

            TreeViewItem tviBancosColab = new TreeViewItem();
            tviBancosColab.Name = "tviBancosColab";
            tviBancosColab.Header = new UCTreeViewItem(Lang.Label("Colab"), "BaseDeInteligenciaCompartilhada_Cor");
            tviBancosColab.IsExpanded = true;

            tvConexoes.Items.Add(tviBancosColab);

            Modelo modeloColab = null;
            // The Colab model is fetched only when a Colab server is configured. Otherwise
            // modeloColab stays null, the Colab group gets no child and is disabled at the end of
            // this method.
            if (!string.IsNullOrEmpty(App.ConfiguracaoCaseboard.ConexaoColab.Servidor))
            {
                modeloColab = ColabHelper.GetModeloColab();
            }

            var bancosTemporarios = App.ConfiguracaoCaseboard.BancosTemporarios;

            // With no temporary databases configured the group node is disabled, so the user
            // cannot expand or check anything under it.
            if (!bancosTemporarios.Any())
            {
                tviBancosTemporarios.IsEnabled = false;
            }

            // Base de inteligencia do Caseboard
            TreeViewItem tviBancoCaseboard;
            // The main database leaf is labelled with the model name when there is one, otherwise
            // with the literal "Caseboard". It passes true as its second argument where temporary
            // database leaves pass false.
            if (!string.IsNullOrEmpty(App.Modelo.Nome))
            {
                tviBancoCaseboard = new TreeViewItem();
                tviBancoCaseboard.Header = new UCTreeViewItemCheckBox(App.Modelo.Nome, true, App.ConfiguracaoCaseboard.Conexao);
            }
            else
            {
                tviBancoCaseboard = new TreeViewItem();
                tviBancoCaseboard.Header = new UCTreeViewItemCheckBox("Caseboard", true, App.ConfiguracaoCaseboard.Conexao);
            }

            tviBancosCaseboard.Items.Add(tviBancoCaseboard);

            // Bancos temporarios, removendo da configuracao os que nao existem mais
            if (bancosTemporarios.Count != 0)
            {
                bool bancoRemovido = false;

                // OrderBy(...).ToList() takes a snapshot, so removing entries from the
                // configuration list inside the loop does not disturb the enumeration. Example:
                // configured [B, A], with A's file deleted; the snapshot is A, B, so A is removed
                // from the configuration and only B becomes a leaf.
                foreach (BancoTemporario bancoTemporario in bancosTemporarios.OrderBy(x => x.Nome).ToList())
                {
                    // A temporary database whose file no longer exists is dropped from the
                    // configuration instead of being shown.
                    if (!File.Exists(bancoTemporario.Path))
                    {
                        App.ConfiguracaoCaseboard.BancosTemporarios.Remove(bancoTemporario);
                        bancoRemovido = true;
                    }
                    else
                    {
                        TreeViewItem tviBancoTemporario = new TreeViewItem();
                        tviBancoTemporario.Header = new UCTreeViewItemCheckBox(bancoTemporario.Nome, false, bancoTemporario);
                        // An entry marked as not Valido is still listed but disabled, so it cannot
                        // be checked and is never searched.
                        tviBancoTemporario.IsEnabled = bancoTemporario.Valido;

                        tviBancosTemporarios.Items.Add(tviBancoTemporario);
                    }
                }

                // The configuration file is written only when at least one entry was dropped, not
                // on every load.
                if (bancoRemovido)
                {
                    App.SalvarArquivoConfiguracao();
                }
            }

            // Base do Colab
            if (modeloColab != null)
            {
                TreeViewItem tviBancoColab;
                if (!string.IsNullOrEmpty(modeloColab.Nome))
                {
                    tviBancoColab = new TreeViewItem();
                    tviBancoColab.Header = new UCTreeViewItemCheckBox(modeloColab.Nome, true, App.ConfiguracaoCaseboard.ConexaoColab);
                }
                else
                {
                    tviBancoColab = new TreeViewItem();
                    tviBancoColab.Header = new UCTreeViewItemCheckBox(Lang.Label("Base_Colab"), true, App.ConfiguracaoCaseboard.ConexaoColab);
                }

                tviBancosColab.Items.Add(tviBancoColab);
            }

            // The Colab group is disabled when no Colab model was loaded, so an empty group cannot
            // be checked.
            if (tviBancosColab.Items.Count == 0)
            {
                tviBancosColab.IsEnabled = false;
            }
        }

        /// <summary>
        /// Adds a collapsed "Entidades" node to tvEntidadesLigacoes with one child per entity
        /// model, sorted by display name, each carrying its EntidadeModelo in Tag for
        /// TviEntidade_Selected. When the model has no entity list, the parent node stays empty.
        /// Exceptions are rethrown, so a failure surfaces in the Loaded handler and stops the nodes
        /// that load after it.
        /// </summary>
        public void CarregarEntidades()
        {
            try
            {

                TreeViewItem tviEntidades = new TreeViewItem();

                tviEntidades.Header = new UCTreeViewItem(Lang.Label("Entidades"), "EntidadeAmarelo");
                tviEntidades.IsExpanded = false;

                tvEntidadesLigacoes.Items.Add(tviEntidades);

                if (App.Modelo.Entidades == null) return;

                // The node was created a few lines above, so this Clear finds nothing to remove.
                tviEntidades.Items.Clear();

                foreach (var item in App.Modelo.Entidades.OrderBy(obj => obj.NomeExibicao))
                {
                    TreeViewItem tvi = new TreeViewItem() { Cursor = System.Windows.Input.Cursors.Hand };
                    tvi.Header = new UCTreeViewItem(item.NomeExibicao, ($"Entidade"));
                    // MouseUp fires on every click release, unlike Selected, which fires only when
                    // the selection changes. Clicking the entity that is already selected
                    // therefore still resets the form and the search template.
                    tvi.MouseUp += TviEntidade_Selected;
                    tvi.Tag = item;

                    tviEntidades.Items.Add(tvi);
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Same layout as CarregarEntidades for link models under a "Ligacoes" node, with Tag
        /// holding the LigacaoModelo. Here errors are shown in a message box instead of being
        /// rethrown, so the database tree still loads afterwards.
        /// </summary>
        public void CarregarLigacoes()
        {
            try
            {

                TreeViewItem tviLigacoes = new TreeViewItem();

                tviLigacoes.Header = new UCTreeViewItem(Lang.Label("Ligacoes"), "LigacaoAmarelo");
                tviLigacoes.IsExpanded = false;

                tvEntidadesLigacoes.Items.Add(tviLigacoes);

                if (App.Modelo.Ligacoes == null) return;

                tviLigacoes.Items.Clear();

                foreach (var item in App.Modelo.Ligacoes.OrderBy(lig => lig.NomeExibicao))
                {
                    TreeViewItem tvi = new TreeViewItem() { Cursor = System.Windows.Input.Cursors.Hand };
                    tvi.Header = new UCTreeViewItem(item.NomeExibicao, ($"Ligacao"));
                    // Links use Selected, which fires only on a change of selection; clicking the
                    // link that is already selected does not reset the form, unlike entities,
                    // which use MouseUp.
                    tvi.Selected += TviLigacao_Selected;
                    tvi.Tag = item;

                    tviLigacoes.Items.Add(tvi);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Rebuilds the search form for an entity model. It clears the stack, adds one field per
        /// model attribute except list, file, long text and identification-photo types, then one
        /// per default entity attribute, sets a common margin and focuses the first field.
        /// InserirAtributosNaEntidade later reads these controls back by control type and by the
        /// AtributoModelo in their Tag.
        /// </summary>
        private void PreencherAtributosNaTela(EntidadeModelo entidadeModelo, StackPanel stack)
        {
            try
            {
                stack.Children.Clear();

                foreach (var atributoModelo in entidadeModelo.Atributos.Where(atr => atr.Tipo != TipoDeDado.Lista && atr.Tipo != TipoDeDado.Arquivo && atr.Tipo != TipoDeDado.Texto && atr.Tipo != TipoDeDado.FotoIdentificacao))
                {
                    // CriarCampoAtributo receives TipoObjeto.Entidade; the link form passes
                    // TipoObjeto.Ligacao to the same helper.
                    stack.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement);
                }

                // GetAtributosPadraoEntidade(true) supplies the default attributes that every
                // entity search offers whatever its model.
                foreach (var atributoModelo in AtributoHelper.GetAtributosPadraoEntidade(true))
                {
                    stack.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement);
                }

                foreach (FrameworkElement campoAtributo in stack.Children)
                {
                    campoAtributo.Margin = new Thickness(20, 0, 100, 0);
                }
                // UpdateLayout measures and arranges the newly added fields before focus moves to
                // the first one. First() throws when no field was added; the catch below turns
                // that into a message.
                stack.UpdateLayout();
                stack.Children.OfType<UIElement>().First().Focus();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);

            }
        }

        /// <summary>
        /// Link counterpart of PreencherAtributosNaTela: same type filter on the link model's
        /// attributes, then the default link attributes from GetAtributosPadraoLigacao(true), the
        /// same margin and focus on the first field.
        /// </summary>
        private void PreencherAtributosDaLigacao(LigacaoModelo ligacaoModelo, StackPanel stack)
        {
            try
            {
                stack.Children.Clear();

                foreach (var atributoModelo in ligacaoModelo.Atributos.Where(atr => atr.Tipo != TipoDeDado.Lista && atr.Tipo != TipoDeDado.Arquivo && atr.Tipo != TipoDeDado.Texto && atr.Tipo != TipoDeDado.FotoIdentificacao))
                {
                    stack.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Ligacao) as UIElement);
                }

                foreach (var atributoModelo in AtributoHelper.GetAtributosPadraoLigacao(true))
                {
                    stack.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Ligacao) as UIElement);
                }

                foreach (FrameworkElement campoAtributo in stack.Children)

                {
                    campoAtributo.Margin = new Thickness(20, 0, 100, 0);
                }
                stack.UpdateLayout();
                stack.Children.OfType<UIElement>().First().Focus();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);

            }
        }

        /// <summary>
        /// Copies the form into the entity's JSON attributes and recomputes its discriminator hash.
        /// TextBox and ComboBox contribute their Text, a CheckBox its state, and each value is
        /// stored under the AtributoModelo kept in the control's Tag; children of any other type
        /// are not read. It returns false after showing the error when anything throws, and
        /// btnPesquisar then stops before searching.
        /// </summary>
        private bool InserirAtributosNaEntidade(Entidade entidade, StackPanel stack)
        {
            try
            {

                JObject jAtributos = entidade.GetJAtributos();

                // One parameter object is reused for every field: only AtributoModelo and
                // ValorAtributo change per control. GerarHash stays false because the hash is
                // computed once, after all values are in.
                AtributoHelperSetParametros parametros = new AtributoHelperSetParametros
                {
                    MascaraCustomizada = string.Empty,
                    GerarHash = false
                };

                // Empty text is still written, so a field the user left blank overwrites whatever
                // value the template held before for that attribute.
                foreach (var item in stack.Children)
                {
                    if (item is TextBox)
                    {
                        parametros.AtributoModelo = ((TextBox)item).Tag as AtributoModelo;
                        parametros.ValorAtributo = ((TextBox)item).Text;
                        AtributoHelper.SetValorAtributo(jAtributos, parametros);
                    }

                    else if (item is ComboBox)
                    {
                        parametros.AtributoModelo = ((ComboBox)item).Tag as AtributoModelo;
                        parametros.ValorAtributo = ((ComboBox)item).Text;
                        AtributoHelper.SetValorAtributo(jAtributos, parametros);
                    }

                    else if (item is CheckBox)
                    {
                        // An indeterminate check box (IsChecked null) is skipped, leaving that
                        // attribute as it was. Otherwise HasValue is always true here, so the
                        // stored value is bool.ToString(): "True" or "False".
                        if (((CheckBox)item).IsChecked != null)
                        {
                            parametros.AtributoModelo = ((CheckBox)item).Tag as AtributoModelo;
                            parametros.ValorAtributo = ((CheckBox)item).IsChecked.HasValue ? ((CheckBox)item).IsChecked.GetValueOrDefault().ToString() : null;
                            AtributoHelper.SetValorAtributo(jAtributos, parametros);
                        }
                    }
                }

                // The hash is built from the discriminating attributes of this entity's model,
                // named by NomeObjeto, and returned as a string; it is written into jAtributos
                // before the object is updated.
                AtributoHelperGetParametros atributoHelperParam = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidade.EntidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, atributoHelperParam);

                // The edited JSON is written back into the object only after the hash has been
                // set, so the object never holds values without their matching hash.
                entidade.SetJAtributos(jAtributos, true);

                return true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Link counterpart of InserirAtributosNaEntidade. It reads the same three control types
        /// into the link's JSON, then recomputes the hash from the link model's discriminating
        /// attributes via LigacaoHelper. It returns false after showing the error when anything
        /// throws.
        /// </summary>
        private bool InserirAtributosNaLigacao(Ligacao ligacao, StackPanel stack)
        {
            try
            {

                JObject jAtributos = ligacao.GetJAtributos();

                AtributoHelperSetParametros parametros = new AtributoHelperSetParametros
                {
                    MascaraCustomizada = string.Empty,
                    GerarHash = false
                };

                foreach (var item in stack.Children)
                {
                    if (item is TextBox)
                    {
                        parametros.AtributoModelo = ((TextBox)item).Tag as AtributoModelo;
                        parametros.ValorAtributo = ((TextBox)item).Text;
                        AtributoHelper.SetValorAtributo(jAtributos, parametros);
                    }

                    else if (item is ComboBox)
                    {
                        parametros.AtributoModelo = ((ComboBox)item).Tag as AtributoModelo;
                        parametros.ValorAtributo = ((ComboBox)item).Text;
                        AtributoHelper.SetValorAtributo(jAtributos, parametros);
                    }

                    else if (item is CheckBox)
                    {
                        // As for entities, an indeterminate check box leaves the attribute
                        // unchanged; a set one stores "True" or "False".
                        if (((CheckBox)item).IsChecked != null)
                        {
                            parametros.AtributoModelo = ((CheckBox)item).Tag as AtributoModelo;
                            parametros.ValorAtributo = ((CheckBox)item).IsChecked.HasValue ? ((CheckBox)item).IsChecked.GetValueOrDefault().ToString() : null;
                            AtributoHelper.SetValorAtributo(jAtributos, parametros);
                        }
                    }
                }

                AtributoHelperGetParametros atributoHelperParam = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = ligacao.LigacaoModelo.Nome,
                    AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(ligacao)
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, atributoHelperParam);

                ligacao.SetJAtributos(jAtributos, true);

                return true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Searches every checked database for entities matching the Entidade template and merges
        /// the hits into one list. Temporary databases are validated first. The main connection,
        /// then temporary databases, then Colab are queried in that order, and each hit goes
        /// through MesclarResultadosDosBancosEntidades. The first copy of an entity stays in the
        /// list; later copies with the same discriminator hash only fill in its missing attributes
        /// and extend its Origem.
        /// </summary>
        private List<Entidade> ExecutarPesquisaDeEntidadesNosBancos()
        {
            List<Entidade> entidades = new List<Entidade>();

            // When a checked temporary database file has vanished, the search returns an empty
            // list at once. ValidarBancosDeDados has already shown its warning, so the caller then
            // shows its "no result" panel.
            if (!ValidarBancosDeDados()) return entidades;

            // Set as soon as any node is checked, even when that database returns nothing. The
            // final warning appears only when no database at all was selected.
            bool usuarioEscolheuUmBanco = false;

            // Pesquisa na base do Caseboard
            var arvoreBancosCaseboard = (TreeViewItem)tvConexoes.FindChild("tviBancosCaseboard", typeof(TreeViewItem));

            foreach (TreeViewItem arvoreBancoAtual in arvoreBancosCaseboard.Items)
            {
                var bancoAtual = ((UCTreeViewItemCheckBox)arvoreBancoAtual.Header).ckSelecionar.Tag as ConexaoCaseboard;

                if (((UCTreeViewItemCheckBox)arvoreBancoAtual.Header).ckSelecionar.IsChecked.Value)
                {
                    usuarioEscolheuUmBanco = true;
                    // The main connection query also receives the logged user, the machine IP and
                    // Ferramenta.PesquisaRapida, which the temporary database query below does not
                    // take.
                    var entidadesDoBancoAtual = EntidadeBO.BuscaEntidadesPelosAtributos(Entidade, App.Modelo, App.UsuarioLogado, App.IPMaquina, Ferramenta.PesquisaRapida, bancoAtual);

                    if (entidadesDoBancoAtual.Count != 0)
                    {
                        foreach (Entidade entidadeBanco in entidadesDoBancoAtual)
                        {
                            // The merge returns true when an equal hash is already in the list and
                            // has absorbed this hit. It returns false for a new entity, after
                            // stamping its Origem and hash, and only then is the hit added.
                            if (!MesclarResultadosDosBancosEntidades(entidades, entidadeBanco, bancoAtual))
                            {
                                entidades.Add(entidadeBanco);
                            }
                        }
                    }
                }
            }

            // Pesquisa em bancos temporarios            
            var arvoreBancosTemporarios = (TreeViewItem)tvConexoes.FindChild("tviBancosTemporarios", typeof(TreeViewItem));

            foreach (TreeViewItem arvoreBancoAtual in arvoreBancosTemporarios.Items)
            {
                var bancoAtual = ((UCTreeViewItemCheckBox)arvoreBancoAtual.Header).ckSelecionar.Tag as BancoTemporario;

                if (((UCTreeViewItemCheckBox)arvoreBancoAtual.Header).ckSelecionar.IsChecked.Value)
                {
                    usuarioEscolheuUmBanco = true;
                    // Temporary databases are searched with the same template and the current
                    // model, passing the BancoTemporario read from the node's Tag.
                    var entidadesDoBancoAtual = BancoTemporarioBO.BuscaEntidadePelosAtributos(Entidade, App.Modelo, App.UsuarioLogado, bancoAtual);

                    if (entidadesDoBancoAtual.Count != 0)
                    {
                        foreach (Entidade entidadeBanco in entidadesDoBancoAtual)
                        {
                            if (!MesclarResultadosDosBancosEntidades(entidades, entidadeBanco, bancoAtual))
                            {
                                entidades.Add(entidadeBanco);
                            }
                        }
                    }
                }
            }

            // Pesquisa na base do Colab
            var arvoreBancosColab = (TreeViewItem)tvConexoes.FindChild("tviBancosColab", typeof(TreeViewItem));

            foreach (TreeViewItem arvoreBancoAtual in arvoreBancosColab.Items)
            {
                var bancoAtual = ((UCTreeViewItemCheckBox)arvoreBancoAtual.Header).ckSelecionar.Tag as Conexao;

                if (((UCTreeViewItemCheckBox)arvoreBancoAtual.Header).ckSelecionar.IsChecked.Value)
                {
                    usuarioEscolheuUmBanco = true;
                    // The Colab model is fetched again for each checked Colab node rather than
                    // reused from CarregarBancos.
                    Modelo modeloColabAtual = ColabHelper.GetModeloColab();

                    // A failed Colab check returns what was gathered so far, so main and temporary
                    // results are kept, later Colab nodes are skipped and the "select a database"
                    // warning is not shown.
                    if (!ColabHelper.ValidarConexaoEUsuarioColab()) return entidades;
                    // The Colab user id comes from the license database's licence ID together with
                    // the logged user and the Colab connection.
                    int usuarioColabId = ColabHelper.GetUsuarioColabAtivo(new RegistroServidorLicencaHelper().GetLicencaBancoDeLicencas().ID, App.UsuarioLogado, App.ConfiguracaoCaseboard.ConexaoColab).ID;

                    // The template is translated into the Colab model. A null result means there
                    // is nothing to search there, so this node is skipped, but it still counts as
                    // a chosen database.
                    Entidade entidadeModeloColab = ColabHelper.GerarEntidadeModeloColabParaPesquisa(Entidade, modeloColabAtual);

                    if (entidadeModeloColab == null) continue;

                    var entidadesDoBancoAtual = ColabBO.BuscaEntidadePelosAtributos(entidadeModeloColab, modeloColabAtual, usuarioColabId, App.UsuarioLogado, App.IPMaquina, bancoAtual);

                    if (entidadesDoBancoAtual.Count != 0)
                    {
                        foreach (Entidade entidadeBanco in entidadesDoBancoAtual)
                        {
                            // Each Colab hit is converted back to the current entity model before
                            // merging, so it carries the same model and is compared by hash with
                            // main and temporary results. Passing modeloColabAtual as the source
                            // makes its Origem show the Colab model's name.
                            Entidade entidadeResultadoModeloAtual = ColabHelper.GerarEntidadeResultadoModeloAtual(entidadeBanco, this.Entidade.EntidadeModelo);

                            if (!MesclarResultadosDosBancosEntidades(entidades, entidadeResultadoModeloAtual, modeloColabAtual))
                            {
                                entidades.Add(entidadeResultadoModeloAtual);
                            }
                        }
                    }
                }
            }

            // This check comes after all three groups, so the user is warned only when not a
            // single node was ticked.
            if (!usuarioEscolheuUmBanco)
            {
                CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_um_banco_para_executar_uma_Pesquisa."), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

            return entidades;
        }

        /// <summary>
        /// Drops every temporary database node whose file has disappeared, from both the tree and
        /// the configuration, and saves the configuration when anything was dropped. It returns
        /// false, with a warning, only if one of the dropped nodes was checked. Example: A checked
        /// and missing, B unchecked and missing, C present; A and B are removed, the file is saved,
        /// the warning is shown and false is returned, so the user runs the search again with C.
        /// </summary>
        private bool ValidarBancosDeDados()
        {
            // Faz o tratamento caso tenha um banco temporario e ele tiver sido apagado pelo usuario manualmente.
            var arvoreBancosTemporarios = (TreeViewItem)tvConexoes.FindChild("tviBancosTemporarios", typeof(TreeViewItem));

            bool temAlteracaoNosBancosTemporarios = false;
            bool temErroBancoTemporario = false;

            // The ToList snapshot allows removing nodes from Items inside the loop.
            foreach (TreeViewItem arvoreBancoAtual in arvoreBancosTemporarios.Items.OfType<TreeViewItem>().ToList())
            {
                var bancoAtual = ((UCTreeViewItemCheckBox)arvoreBancoAtual.Header).ckSelecionar.Tag as BancoTemporario;

                // Se o banco selecionado nao existir, apaga da lista e avisa que esta faltando.
                if (!File.Exists(bancoAtual.Path))
                {
                    // Only a missing database that was actually checked counts as an error;
                    // unchecked ones are removed silently.
                    if (((UCTreeViewItemCheckBox)arvoreBancoAtual.Header).ckSelecionar.IsChecked.Value)
                    {
                        temErroBancoTemporario = true;
                    }

                    // Removing the node here keeps the search loops that follow from reading a
                    // BancoTemporario whose file is gone.
                    arvoreBancosTemporarios.Items.Remove(arvoreBancoAtual);
                    App.ConfiguracaoCaseboard.BancosTemporarios.Remove(bancoAtual);
                    temAlteracaoNosBancosTemporarios = true;
                }
            }

            // Salva o arquivo de configuracao caso tenha alguma alteracao.
            if (temAlteracaoNosBancosTemporarios)
            {
                App.SalvarArquivoConfiguracao();
            }

            if (temErroBancoTemporario)
            {
                CbMessageBox.Show(Lang.Message("Um_Banco_Temporario_selecionado_nao_foi_encontrado_e_foi_excluido_da_lista_Execute_a_pesquisa_novamente"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }

            // True also when nothing was checked; that case is reported later by the search
            // methods.
            return true;
        }

        /// <summary>
        /// Link counterpart of ExecutarPesquisaDeEntidadesNosBancos, with the same validation,
        /// source order and merge rule through MesclarResultadosDosBancosLigacoes. Colab links are
        /// converted back to the current model, endpoints included, before they are merged.
        /// </summary>
        private List<Ligacao> ExecutarPesquisaDeLigacoesNosBancos()
        {

            List<Ligacao> ligacoes = new List<Ligacao>();

            if (!ValidarBancosDeDados()) return ligacoes;

            // Pesquisa na base do Caseboard
            var arvoreBancosCaseboard = (TreeViewItem)tvConexoes.FindChild("tviBancosCaseboard", typeof(TreeViewItem));

            bool usuarioEscolheuUmBanco = false;

            foreach (TreeViewItem arvoreBancoAtual in arvoreBancosCaseboard.Items)
            {
                var bancoAtual = ((UCTreeViewItemCheckBox)arvoreBancoAtual.Header).ckSelecionar.Tag as ConexaoCaseboard;

                if (((UCTreeViewItemCheckBox)arvoreBancoAtual.Header).ckSelecionar.IsChecked.Value)
                {
                    usuarioEscolheuUmBanco = true;
                    // GruposDoUsuario is a computed property: each read creates a licence helper
                    // and queries the user's groups again. The main link query is the only one
                    // here that receives those groups.
                    var ligacoesDoBancoAtual = LigacaoBO.RecuperaPelosAtributos(Ligacao, App.Modelo, App.UsuarioLogado, GruposDoUsuario, bancoAtual, Ferramenta.PesquisaRapida, App.IPMaquina);

                    if (ligacoesDoBancoAtual.Count != 0)
                    {
                        foreach (Ligacao ligacaoBanco in ligacoesDoBancoAtual)
                        {
                            if (!MesclarResultadosDosBancosLigacoes(ligacoes, ligacaoBanco, bancoAtual))
                            {
                                ligacoes.Add(ligacaoBanco);
                            }
                        }
                    }
                }
            }

            // Pesquisa em bancos temporarios            
            var arvoreBancosTemporarios = (TreeViewItem)tvConexoes.FindChild("tviBancosTemporarios", typeof(TreeViewItem));

            foreach (TreeViewItem arvoreBancoAtual in arvoreBancosTemporarios.Items)
            {
                var bancoAtual = ((UCTreeViewItemCheckBox)arvoreBancoAtual.Header).ckSelecionar.Tag as BancoTemporario;

                if (((UCTreeViewItemCheckBox)arvoreBancoAtual.Header).ckSelecionar.IsChecked.Value)
                {
                    usuarioEscolheuUmBanco = true;
                    var ligacoesDoBancoAtual = BancoTemporarioBO.GetLigacoesPelosAtributos(Ligacao, App.Modelo, App.UsuarioLogado, bancoAtual);

                    if (ligacoesDoBancoAtual.Count != 0)
                    {
                        foreach (Ligacao ligacaoBanco in ligacoesDoBancoAtual)
                        {
                            if (!MesclarResultadosDosBancosLigacoes(ligacoes, ligacaoBanco, bancoAtual))
                            {
                                ligacoes.Add(ligacaoBanco);
                            }
                        }
                    }
                }
            }

            // Pesquisa na base do Colab
            var arvoreBancosColab = (TreeViewItem)tvConexoes.FindChild("tviBancosColab", typeof(TreeViewItem));

            foreach (TreeViewItem arvoreBancoAtual in arvoreBancosColab.Items)
            {
                var bancoAtual = ((UCTreeViewItemCheckBox)arvoreBancoAtual.Header).ckSelecionar.Tag as Conexao;

                if (((UCTreeViewItemCheckBox)arvoreBancoAtual.Header).ckSelecionar.IsChecked.Value)
                {
                    usuarioEscolheuUmBanco = true;
                    Modelo modeloColabAtual = ColabHelper.GetModeloColab();

                    // As for entities, a failed Colab check returns the links gathered so far and
                    // skips the remaining Colab nodes.
                    if (!ColabHelper.ValidarConexaoEUsuarioColab()) return ligacoes;
                    int usuarioColabId = ColabHelper.GetUsuarioColabAtivo(new RegistroServidorLicencaHelper().GetLicencaBancoDeLicencas().ID, App.UsuarioLogado, App.ConfiguracaoCaseboard.ConexaoColab).ID;

                    // Null means the link template cannot be expressed in the Colab model; the
                    // node is skipped but still counts as chosen.
                    Ligacao ligacaoModeloColab = ColabHelper.GerarLigacaoModeloColabParaPesquisa(Ligacao, modeloColabAtual);

                    if (ligacaoModeloColab == null) continue;

                    // Unlike the Colab entity search, this call takes no logged user or machine
                    // IP.
                    var ligacoesDoBancoAtual = ColabBO.BuscaLigacaoPelosAtributos(ligacaoModeloColab, modeloColabAtual, usuarioColabId, bancoAtual);

                    if (ligacoesDoBancoAtual.Count != 0)
                    {
                        foreach (Ligacao ligacaoBanco in ligacoesDoBancoAtual)
                        {
                            // Gera as entidades de acordo com o modelo atual caso seja necessario para evitar o erro de dessincronizacao de banco
                            ligacaoBanco.EntidadeA = ColabHelper.GerarEntidadeResultadoModeloAtual(ligacaoBanco.EntidadeA, App.Modelo.Entidades.FirstOrDefault(ent => ent.TipoSemantico == ligacaoBanco.EntidadeA.EntidadeModelo.TipoSemantico));

                            // Endpoint B is converted the same way as endpoint A: the current
                            // entity model is chosen by matching TipoSemantico, not by name.
                            ligacaoBanco.EntidadeB = ColabHelper.GerarEntidadeResultadoModeloAtual(ligacaoBanco.EntidadeB, App.Modelo.Entidades.FirstOrDefault(ent => ent.TipoSemantico == ligacaoBanco.EntidadeB.EntidadeModelo.TipoSemantico));

                            // The link itself is mapped to the current link model with the same
                            // TipoSemantico before being merged with main and temporary results.
                            Ligacao ligacaoResultadoModeloAtual = ColabHelper.GerarLigacaoResultadoModeloAtual(ligacaoBanco, App.Modelo.Ligacoes.FirstOrDefault(lig => lig.TipoSemantico == ligacaoBanco.LigacaoModelo.TipoSemantico));

                            if (!MesclarResultadosDosBancosLigacoes(ligacoes, ligacaoResultadoModeloAtual, modeloColabAtual))
                            {
                                ligacoes.Add(ligacaoResultadoModeloAtual);
                            }
                        }
                    }
                }
            }

            if (!usuarioEscolheuUmBanco)
            {
                CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_um_banco_para_executar_uma_Pesquisa."), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

            return ligacoes;

        }

        /// <summary>
        /// Fills dtDados from exactly one of the two lists: ligacoes null selects entity mode,
        /// entidades null selects link mode. Each result becomes an ExpandoObject whose keys are
        /// attribute display names, and one text column per distinct key is bound to it. The list
        /// must be non-empty, because the hidden-column lookups use First(); btnPesquisar only
        /// calls here with at least one result.
        /// </summary>
        private void PreencherResultadoDaPesquisa(List<Entidade> entidades, List<Ligacao> ligacoes)
        {
            try
            {
                // When both lists are null neither branch runs, and the grid keeps its previous
                // columns.
                if (ligacoes == null)
                {
                    // Columns are cleared because they are rebuilt from the keys of the new rows;
                    // without this, columns from a previous model would remain.
                    dtDados.Columns.Clear();
                    var items = new List<object>();
                    foreach (var entidadeAux in entidades.OrderBy(x => x.Etiqueta))
                    {
                        JObject entidadeJAtributos = entidadeAux.GetJAtributos();
                        AtributoHelperGetParametros param = new AtributoHelperGetParametros
                        {
                            AplicarMascara = false,
                            RetornarComoString = true
                        };

                        IDictionary<string, object> expando = new ExpandoObject();

                        // Origem is added before the model attributes so it is the first key of
                        // each row, and therefore the first column.
                        param.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "Origem");

                        string origem = param.AtributoModelo.Nome;
                        // "/" is replaced by "|" because the key later becomes a Binding path, and
                        // in a WPF property path "/" refers to the current item of a collection.
                        // Two attributes with the same display name make Add throw; the catch then
                        // shows the message.
                        expando.Add(param.AtributoModelo.NomeExibicao.Replace("/", "|"), AtributoHelper.GetValorAtributo(entidadeJAtributos, param));

                        foreach (var atrModelo in entidadeAux.EntidadeModelo.Atributos)
                        {
                            param.AtributoModelo = atrModelo;
                            expando.Add(atrModelo.NomeExibicao.Replace("/", "|"), AtributoHelper.GetValorAtributo(entidadeJAtributos, param));
                        }

                        // This key is the display name without the "/" replacement, and its value
                        // comes from the entity property, not from the JSON attributes.
                        param.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "IdsBancosTemporarios");
                        expando.Add(param.AtributoModelo.NomeExibicao, entidadeAux.IdsBancosTemporarios);


                        // Origem is skipped by Nome because it was already added as the first key.
                        foreach (var atrPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, false))
                        {
                            if (atrPadrao.Nome == origem)
                            {
                                continue;
                            }

                            param.AtributoModelo = atrPadrao;
                            expando.Add(atrPadrao.NomeExibicao.Replace("/", "|"), AtributoHelper.GetValorAtributo(entidadeJAtributos, param));
                        }

                        // The icon is kept in the row so PrepararDadosParaFerramentas can rebuild
                        // the entity with it; its column is hidden below.
                        expando.Add("Icone", entidadeAux.Icone);

                        items.Add(expando);
                    }


                    // Rows are ExpandoObjects, which implement IDictionary<string, object>, so the
                    // column loop below can read their keys back.
                    dtDados.ItemsSource = items;

                    // Columns come from the union of all row keys, compared case-insensitively and
                    // in first-seen order. Example: rows of one model all carry the same keys, so
                    // the columns follow the first row's key order, starting with Origem.
                    foreach (string v in dtDados.ItemsSource.OfType<IDictionary<string, object>>().SelectMany(d => d.Keys).Distinct(StringComparer.OrdinalIgnoreCase))
                    {
                        dtDados.Columns.Add(new DataGridTextColumn { Header = v, Binding = new Binding(v) });
                    }

                    // Hiding the column keeps the Icone value in the row while it stays out of
                    // view.
                    dtDados.Columns.First(x => x.Header.ToString() == "Icone").Visibility = Visibility.Hidden;
                }
                else if (entidades == null)
                {
                    dtDados.Columns.Clear();
                    var items = new List<object>();
                    foreach (var ligacaoAux in ligacoes.OrderBy(x => x.Etiqueta))
                    {
                        JObject ligacaoJAtributos = ligacaoAux.GetJAtributos();
                        // Link values are read with AplicarMascara true, while entity rows read
                        // them unmasked.
                        AtributoHelperGetParametros param = new AtributoHelperGetParametros
                        {
                            AplicarMascara = true,
                            RetornarComoString = true
                        };

                        IDictionary<string, object> expando = new ExpandoObject();

                        param.AtributoModelo = AtributoHelper.GetAtributosPadraoLigacao(false, false).First(atr => atr.Nome == "Origem");

                        string origem = param.AtributoModelo.Nome;
                        expando.Add(param.AtributoModelo.NomeExibicao.Replace("/", "|"), AtributoHelper.GetValorAtributo(ligacaoJAtributos, param));

                        // The endpoint labels use literal keys, so they appear as columns right
                        // after Origem in every link row.
                        expando.Add("Entidade A", ligacaoAux.EtiquetaEntidadeA);

                        expando.Add("Entidade B", ligacaoAux.EtiquetaEntidadeB);

                        foreach (var atrModelo in ligacaoAux.LigacaoModelo.Atributos)
                        {
                            param.AtributoModelo = atrModelo;
                            expando.Add(atrModelo.NomeExibicao.Replace("/", "|"), AtributoHelper.GetValorAtributo(ligacaoJAtributos, param));
                        }

                        // The temporary database ids use a literal key here, whereas entity rows
                        // take it from the default attribute's display name.
                        expando.Add("IDs Bancos Temporários", ligacaoAux.IdsBancosTemporarios);


                        foreach (var atrPadrao in AtributoHelper.GetAtributosPadraoLigacao(true, false))
                        {
                            if (atrPadrao.Nome == origem)
                            {
                                continue;
                            }

                            param.AtributoModelo = atrPadrao;
                            expando.Add(atrPadrao.NomeExibicao.Replace("/", "|"), AtributoHelper.GetValorAtributo(ligacaoJAtributos, param));
                        }

                        // The endpoint entity objects ride along in the row so they are available
                        // from the selected items; their columns are hidden below.
                        expando.Add("EntA", ligacaoAux.EntidadeA);
                        expando.Add("EntB", ligacaoAux.EntidadeB);

                        items.Add(expando);
                    }

                    dtDados.ItemsSource = items;

                    foreach (string v in dtDados.ItemsSource.OfType<IDictionary<string, object>>().SelectMany(d => d.Keys).Distinct(StringComparer.OrdinalIgnoreCase))
                    {
                        dtDados.Columns.Add(new DataGridTextColumn { Header = v, Binding = new Binding(v) });
                    }

                    // Both hidden columns must exist, which holds for any non-empty link list
                    // because every row adds EntA and EntB.
                    dtDados.Columns.First(x => x.Header.ToString() == "EntA").Visibility = Visibility.Hidden;
                    dtDados.Columns.First(x => x.Header.ToString() == "EntB").Visibility = Visibility.Hidden;
                }

                dtDados.UpdateLayout();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Merges one search hit into the running list. It scans for an entity with the same
        /// HashDiscriminadores. On a match, the existing entity keeps its values and only gains
        /// attributes it lacks, its Origem is extended with the new source's name, its hash is
        /// recomputed, and true is returned. Otherwise the hit's own Origem is set to its source
        /// name, its hash is computed and false is returned so the caller adds it. Example: found
        /// first in the main base, then in temporary base "T1", giving Origem "&lt;model name&gt;;
        /// T1".
        /// </summary>
        private bool MesclarResultadosDosBancosEntidades(List<Entidade> entidades, Entidade entidadeBanco, object banco)
        {
            // AtributosEspecificos holds the model's own attributes and AtributosPadrao the
            // default ones; both halves are merged separately below.
            JObject jAtributosEntidadeBanco = entidadeBanco.GetJAtributos();
            JToken atributosEspecificos = jAtributosEntidadeBanco["AtributosEspecificos"];
            JToken atributosPadrao = jAtributosEntidadeBanco["AtributosPadrao"];

            AtributoHelperGetParametros parametrosGet = new AtributoHelperGetParametros
            {
                AplicarMascara = false,
                RetornarComoString = true
            };

            AtributoHelperSetParametros parametrosSet = new AtributoHelperSetParametros
            {
                MascaraCustomizada = "",
                GerarHash = false
            };

            //Se a entidade ja existir nos resultados, soma os atributos que nao existem nela com o novo resultado.
            foreach (Entidade entidade in entidades)
            {
                JObject jAtributosEntidade = entidade.GetJAtributos();
                JToken atributosEspecificosEntidade = jAtributosEntidade["AtributosEspecificos"];
                JToken atributosPadraoEntidade = jAtributosEntidade["AtributosPadrao"];

                // The match is only by discriminator hash; the first equal entry wins, and the
                // rest of the list is not examined.
                if (entidade.HashDiscriminadores == entidadeBanco.HashDiscriminadores)
                {
                    // Only keys that are absent on the existing entity are copied, so on a
                    // conflict the value that arrived first is kept.
                    foreach (JProperty item in atributosEspecificos.Children())
                    {
                        if (atributosEspecificosEntidade[item.Name] == null)
                        {
                            atributosEspecificosEntidade[item.Name] = item.Value;
                        }
                    }

                    // Default attributes are filled the same way, looked up by Nome; the copied
                    // value is null when the new hit lacks it too.
                    foreach (var item in AtributoHelper.GetAtributosPadraoEntidade(true))
                    {
                        if (atributosPadraoEntidade[item.Nome] == null)
                        {
                            atributosPadraoEntidade[item.Nome] = atributosPadrao[item.Nome];
                        }
                    }

                    jAtributosEntidade["AtributosEspecificos"] = atributosEspecificosEntidade;
                    jAtributosEntidade["AtributosPadrao"] = atributosPadraoEntidade;

                    // Reading and writing both target the default Origem attribute: the current
                    // value is read unmasked and written back extended.
                    parametrosGet.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "Origem");

                    parametrosSet.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "Origem");

                    if (banco is BancoTemporario)
                    {
                        var bancoAtual = banco as BancoTemporario;
                        // The new source name is appended after "; ", so each source that repeats
                        // an entity adds one more name to its Origem.
                        parametrosSet.ValorAtributo = AtributoHelper.GetValorAtributo(jAtributosEntidade, parametrosGet).ToString() + "; " + bancoAtual.Nome;
                    }
                    else if (banco is ConexaoCaseboard)
                    {
                        parametrosSet.ValorAtributo = AtributoHelper.GetValorAtributo(jAtributosEntidade, parametrosGet).ToString() + "; " + App.Modelo.Nome;
                    }
                    else if (banco is Modelo)
                    {
                        var bancoAtual = banco as Modelo;
                        parametrosSet.ValorAtributo = AtributoHelper.GetValorAtributo(jAtributosEntidade, parametrosGet).ToString() + "; " + bancoAtual.Nome;
                    }

                    // The temporary database ids are taken from the new hit; the previous value on
                    // the existing entity is replaced, not combined.
                    entidade.IdsBancosTemporarios = entidadeBanco.IdsBancosTemporarios;

                    AtributoHelper.SetValorAtributo(jAtributosEntidade, parametrosSet);

                    // The hash is recomputed after filling in attributes, since the discriminating
                    // attributes may include values just copied in.
                    parametrosGet.AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade);
                    parametrosGet.NomeObjeto = entidade.EntidadeModelo.Nome;
                    AtributoHelper.SetHashDiscriminadores(jAtributosEntidade, parametrosGet);

                    entidade.SetJAtributos(jAtributosEntidade, true);
                    // Returning true tells the caller the hit was absorbed and must not be added
                    // as a new row.
                    return true;
                }
            }

            //Passa por cima dos atributos em caso de erros acima
            jAtributosEntidadeBanco["AtributosEspecificos"] = atributosEspecificos;
            // The hit's two attribute halves are written back unchanged before Origem is set for a
            // first appearance.
            jAtributosEntidadeBanco["AtributosPadrao"] = atributosPadrao;

            //Caso nao exista a entidade ainda, coloca ela na lista e gera o hash.
            parametrosSet.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "Origem");
            // A first appearance gets just the source name: the temporary database name, the main
            // model name for the main connection, or the Colab model name.
            if (banco is BancoTemporario)
            {
                var bancoAtual = banco as BancoTemporario;
                parametrosSet.ValorAtributo = bancoAtual.Nome;
            }
            else if (banco is ConexaoCaseboard)
            {
                parametrosSet.ValorAtributo = App.Modelo.Nome;
            }
            else if (banco is Modelo)
            {
                var bancoAtual = banco as Modelo;
                parametrosSet.ValorAtributo = bancoAtual.Nome;
            }

            // The Origem value must be set before the hash is computed and before SetJAtributos
            // stores the JSON, matching the order used in the match branch.
            AtributoHelper.SetValorAtributo(jAtributosEntidadeBanco, parametrosSet);

            parametrosGet.AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeBanco);
            parametrosGet.NomeObjeto = entidadeBanco.EntidadeModelo.Nome;
            AtributoHelper.SetHashDiscriminadores(jAtributosEntidadeBanco, parametrosGet);

            entidadeBanco.SetJAtributos(jAtributosEntidadeBanco, true);
            // False makes the caller add this hit, now carrying its Origem and hash, as a new
            // result.
            return false;
        }

        /// <summary>
        /// Link counterpart of MesclarResultadosDosBancosEntidades, with the same hash match,
        /// fill-missing rule and Origem extension. On a match it also reconciles endpoints A and B.
        /// Each endpoint is looked up by discriminators in the Colab base when the source is a
        /// Colab Modelo, and in the main connection for any other source. When the lookup finds
        /// entities, the endpoint is merged into that list and, if no hash matches there, replaced
        /// as described below.
        /// </summary>
        private bool MesclarResultadosDosBancosLigacoes(List<Ligacao> ligacoes, Ligacao ligacaoBanco, object banco)
        {
            JObject jAtributosEntidadeBanco = ligacaoBanco.GetJAtributos();
            JToken atributosEspecificos = jAtributosEntidadeBanco["AtributosEspecificos"];
            JToken atributosPadrao = jAtributosEntidadeBanco["AtributosPadrao"];

            AtributoHelperGetParametros parametrosGet = new AtributoHelperGetParametros
            {
                AplicarMascara = false,
                RetornarComoString = true
            };

            AtributoHelperSetParametros parametrosSet = new AtributoHelperSetParametros
            {
                MascaraCustomizada = "",
                GerarHash = false
            };

            //Se a entidade ja existir nos resultados, soma os atributos que nao existem nela com o novo resultado.
            foreach (Ligacao ligacao in ligacoes)
            {
                JObject jAtributosEntidade = ligacao.GetJAtributos();
                JToken atributosEspecificosEntidade = jAtributosEntidade["AtributosEspecificos"];
                JToken atributosPadraoEntidade = jAtributosEntidade["AtributosPadrao"];

                if (ligacao.HashDiscriminadores == ligacaoBanco.HashDiscriminadores)
                {
                    foreach (JProperty item in atributosEspecificos.Children())
                    {
                        if (atributosEspecificosEntidade[item.Name] == null)
                        {
                            atributosEspecificosEntidade[item.Name] = item.Value;
                        }
                    }

                    // Default link attributes come from GetAtributosPadraoLigacao(true, true),
                    // while the entity merge uses GetAtributosPadraoEntidade(true).
                    foreach (var item in AtributoHelper.GetAtributosPadraoLigacao(true, true))
                    {
                        if (atributosPadraoEntidade[item.Nome] == null)
                        {
                            atributosPadraoEntidade[item.Nome] = atributosPadrao[item.Nome];
                        }
                    }

                    jAtributosEntidade["AtributosEspecificos"] = atributosEspecificosEntidade;
                    jAtributosEntidade["AtributosPadrao"] = atributosPadraoEntidade;

                    parametrosGet.AtributoModelo = AtributoHelper.GetAtributosPadraoLigacao(false, false).First(atr => atr.Nome == "Origem");

                    parametrosSet.AtributoModelo = AtributoHelper.GetAtributosPadraoLigacao(false, false).First(atr => atr.Nome == "Origem");

                    if (banco is BancoTemporario)
                    {
                        var bancoAtual = banco as BancoTemporario;
                        parametrosSet.ValorAtributo = AtributoHelper.GetValorAtributo(jAtributosEntidade, parametrosGet).ToString() + "; " + bancoAtual.Nome;
                    }
                    else if (banco is ConexaoCaseboard)
                    {
                        parametrosSet.ValorAtributo = AtributoHelper.GetValorAtributo(jAtributosEntidade, parametrosGet).ToString() + "; " + App.Modelo.Nome;
                    }
                    else if (banco is Modelo)
                    {
                        var bancoAtual = banco as Modelo;
                        parametrosSet.ValorAtributo = AtributoHelper.GetValorAtributo(jAtributosEntidade, parametrosGet).ToString() + "; " + bancoAtual.Nome;
                    }

                    ligacao.IdsBancosTemporarios = ligacaoBanco.IdsBancosTemporarios;

                    AtributoHelper.SetValorAtributo(jAtributosEntidade, parametrosSet);

                    // The discriminating attributes are captured here, before the endpoints are
                    // replaced; the hash written at the end is built from this list.
                    parametrosGet.AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(ligacao);
                    parametrosGet.NomeObjeto = ligacao.LigacaoModelo.Nome;

                    // Seta as entidades da ligacao caso as entidades aceitem pesquisa a nivel de ligacao.
                    List<Entidade> entidadesA;
                    // The source type decides where the endpoint is looked up: the Colab base with
                    // the Colab user id, or the main connection, which is used for temporary
                    // databases too.
                    if (banco is Modelo)
                    {
                        entidadesA = ColabBO.RecuperaEntidadeColabPelosDiscriminadores(ligacao.EntidadeA, ColabHelper.GetUsuarioColabAtivo(new RegistroServidorLicencaHelper().GetLicencaBancoDeLicencas().ID, App.UsuarioLogado, App.ConfiguracaoCaseboard.ConexaoColab).ID, App.ConfiguracaoCaseboard.ConexaoColab);
                    }
                    else
                    {
                        entidadesA = EntidadeBO.RecuperaPelosDiscriminadores(ligacao.EntidadeA, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                    }

                    // Nothing changes for an endpoint that no database returns.
                    if (entidadesA.Count != 0)
                    {
                        if (banco is Modelo)
                        {
                            Entidade entidadeResultadoModeloAtual = ColabHelper.GerarEntidadeResultadoModeloAtual(ligacao.EntidadeA, App.Modelo.Entidades.FirstOrDefault(ent => ent.TipoSemantico == ligacao.EntidadeA.EntidadeModelo.TipoSemantico));

                            // For Colab, the endpoint is first converted to the current model. It
                            // replaces ligacao.EntidadeA only when no entity in entidadesA shares
                            // its hash; on a match the merge updates the list entry and the
                            // endpoint stays as it was.
                            if (!MesclarResultadosDosBancosEntidades(entidadesA, entidadeResultadoModeloAtual, banco))
                            {
                                ligacao.EntidadeA = entidadeResultadoModeloAtual;
                            }
                        }
                        else
                        {
                            // For other sources, when ligacao.EntidadeA matches nothing in
                            // entidadesA by hash, the endpoint becomes the first entity the
                            // database returned.
                            if (!MesclarResultadosDosBancosEntidades(entidadesA, ligacao.EntidadeA, banco))
                            {
                                ligacao.EntidadeA = entidadesA.First();
                            }

                        }

                    }

                    List<Entidade> entidadesB;
                    if (banco is Modelo)
                    {
                        entidadesB = ColabBO.RecuperaEntidadeColabPelosDiscriminadores(ligacao.EntidadeB, ColabHelper.GetUsuarioColabAtivo(new RegistroServidorLicencaHelper().GetLicencaBancoDeLicencas().ID, App.UsuarioLogado, App.ConfiguracaoCaseboard.ConexaoColab).ID, App.ConfiguracaoCaseboard.ConexaoColab);
                    }
                    else
                    {
                        entidadesB = EntidadeBO.RecuperaPelosDiscriminadores(ligacao.EntidadeB, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                    }

                    if (entidadesB.Count != 0)
                    {
                        if (banco is Modelo)
                        {
                            Entidade entidadeResultadoModeloAtual = ColabHelper.GerarEntidadeResultadoModeloAtual(ligacao.EntidadeB, App.Modelo.Entidades.FirstOrDefault(ent => ent.TipoSemantico == ligacao.EntidadeB.EntidadeModelo.TipoSemantico));

                            if (!MesclarResultadosDosBancosEntidades(entidadesB, entidadeResultadoModeloAtual, banco))
                            {
                                ligacao.EntidadeB = entidadeResultadoModeloAtual;
                            }

                        }
                        else
                        {
                            if (!MesclarResultadosDosBancosEntidades(entidadesB, ligacao.EntidadeB, banco))
                            {
                                ligacao.EntidadeB = entidadesB.First();
                            }
                        }
                    }

                    // The link's hash and JSON are written only after both endpoints have been
                    // handled, and true tells the caller not to add the hit.
                    AtributoHelper.SetHashDiscriminadores(jAtributosEntidade, parametrosGet);
                    ligacao.SetJAtributos(jAtributosEntidade, true);
                    // Returns at the first link with an equal hash; later entries are not
                    // examined.
                    return true;
                }
            }

            //Passa por cima dos atributos em caso de erros acima
            jAtributosEntidadeBanco["AtributosEspecificos"] = atributosEspecificos;
            jAtributosEntidadeBanco["AtributosPadrao"] = atributosPadrao;

            //Caso nao exista a ligacao ainda, coloca ela na lista e gera o hash.
            parametrosSet.AtributoModelo = AtributoHelper.GetAtributosPadraoLigacao(false, false).First(atr => atr.Nome == "Origem");
            if (banco is BancoTemporario)
            {
                var bancoAtual = banco as BancoTemporario;
                parametrosSet.ValorAtributo = bancoAtual.Nome;
            }
            else if (banco is ConexaoCaseboard)
            {
                parametrosSet.ValorAtributo = App.Modelo.Nome;
            }
            else if (banco is Modelo)
            {
                var bancoAtual = banco as Modelo;
                parametrosSet.ValorAtributo = bancoAtual.Nome;
            }

            AtributoHelper.SetValorAtributo(jAtributosEntidadeBanco, parametrosSet);

            parametrosGet.AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(ligacaoBanco);
            parametrosGet.NomeObjeto = ligacaoBanco.LigacaoModelo.Nome;
            AtributoHelper.SetHashDiscriminadores(jAtributosEntidadeBanco, parametrosGet);

            ligacaoBanco.SetJAtributos(jAtributosEntidadeBanco, true);
            return false;
        }


        /// <summary>
        /// Turns the rows selected in dtDados back into objects and appends them to the given
        /// lists. The mode follows the template: Ligacao null rebuilds entities, Entidade null
        /// rebuilds links. Each object's IdBanco is looked up in the main connection by
        /// discriminators, whatever database the row came from, and set to 0 when it is not found
        /// there. EnviarDadosParaConjunto relies on that 0 to find objects that are not stored yet.
        /// </summary>
        private void PrepararDadosParaFerramentas(List<Entidade> entidades, List<Ligacao> ligacoes)
        {
            if (Ligacao == null)
            {
                foreach (ExpandoObject item in dtDados.SelectedItems.OfType<ExpandoObject>())
                {
                    // The icon comes from the hidden "Icone" key that PreencherResultadoDaPesquisa
                    // put in every entity row.
                    var icone = item.FirstOrDefault(x => x.Key == "Icone").Value.ToString();
                    var entidade = EntidadeHelper.CriarEntidadeDeExpando(item, Entidade.EntidadeModelo, App.UsuarioLogado.UsuarioID, icone);
                    // The entity is rebuilt with the template's current model and the logged
                    // user's id before the lookup, so its discriminators are computed for that
                    // model.
                    var entidadeBanco = EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(entidade, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);

                    if (entidadeBanco != null)
                    {
                        entidade.IdBanco = entidadeBanco.IdBanco;
                    }
                    else
                    {
                        entidade.IdBanco = 0;
                    }
                    entidades.Add(entidade);
                }
            }
            else if (Entidade == null)
            {
                // In link mode each row yields a link whose two endpoints also get their own
                // IdBanco lookups.
                foreach (ExpandoObject item in dtDados.SelectedItems.OfType<ExpandoObject>())
                {
                    var ligacao = LigacaoHelper.CriarLigacaoDeExpando(item, Ligacao.LigacaoModelo, App.UsuarioLogado.UsuarioID);
                    // The link lookup also receives App.Modelo; the endpoint lookups use the same
                    // entity query as entity mode.
                    var ligacaoBanco = LigacaoBO.RecuperaPelosDiscriminadores(ligacao, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);

                    var entAAux = EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(ligacao.EntidadeA, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                    var entBAux = EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(ligacao.EntidadeB, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);

                    if (ligacaoBanco != null)
                    {
                        ligacao.IdBanco = ligacaoBanco.IdBanco;
                    }
                    else
                    {
                        ligacao.IdBanco = 0;
                    }

                    if (entAAux != null)
                    {
                        ligacao.EntidadeA.IdBanco = entAAux.IdBanco;
                    }
                    else
                    {
                        ligacao.EntidadeA.IdBanco = 0;
                    }
                    if (entBAux != null)
                    {
                        ligacao.EntidadeB.IdBanco = entBAux.IdBanco;
                    }
                    else
                    {
                        ligacao.EntidadeB.IdBanco = 0;
                    }

                    ligacoes.Add(ligacao);
                }
            }
        }

        /// <summary>
        /// Sends the prepared objects to a set. While any entity or link has IdBanco 0, the user is
        /// asked what to do. Cancelling the dialog or choosing to ignore ends the loop; choosing
        /// check-in opens Checkin, copies the resulting ids back to the links, and recounts.
        /// Objects still at 0 are then removed, and the rest go to AdicionarDadosNoConjunto.
        /// </summary>
        private void EnviarDadosParaConjunto(List<Entidade> entidades, List<Ligacao> ligacoes)
        {

            // IdBanco 0 is the marker PrepararDadosParaFerramentas sets for an object not found in
            // the main connection.
            List<Entidade> entidadesSemIdBanco = entidades.Where(ent => ent.IdBanco == 0).ToList();
            List<Ligacao> ligacoesSemIdBanco = ligacoes.Where(lig => lig.IdBanco == 0).ToList();

            bool existeEntidadeSemIdBanco = entidadesSemIdBanco.Any() || ligacoesSemIdBanco.Any();
            while (existeEntidadeSemIdBanco)
            {
                OpcoesDeCheckinOjetosSemIdBanco opcaoCheckin = new OpcoesDeCheckinOjetosSemIdBanco();
                // ShowDialog returns false when the dialog is closed without a positive result,
                // which ends the loop. A true result with neither option checked repeats the loop
                // and shows the dialog again.
                if (opcaoCheckin.ShowDialog() == false)
                {
                    existeEntidadeSemIdBanco = false;
                }
                else if (opcaoCheckin.rbIgnorarObjetosSemIdBanco.IsChecked == true)
                {
                    existeEntidadeSemIdBanco = false;
                }
                else if (opcaoCheckin.rbRealizarCheckin.IsChecked == true)
                {
                    // Without a logged user the method returns without sending anything to a set.
                    if (!App.VerificaSeUsuarioEstaLogado()) return;
                    Checkin Checkin = new Checkin(entidadesSemIdBanco, ligacoesSemIdBanco, Ferramenta.AnaliseDeVinculos);
                    Checkin.ShowDialog();

                    // Only links get their ids copied back here, matched by HashDiscriminadores in
                    // Checkin's results. Entities count as resolved only when their own IdBanco is
                    // no longer 0 after Checkin.
                    foreach (var ligacao in ligacoesSemIdBanco)
                    {
                        ligacao.IdBanco = Checkin._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores).Ligacao.IdBanco;
                    }
                    // The lists are recomputed from the full collections, so the loop stops once
                    // check-in has given every object an id.
                    entidadesSemIdBanco = entidades.Where(ent => ent.IdBanco == 0).ToList();
                    ligacoesSemIdBanco = ligacoes.Where(lig => lig.IdBanco == 0).ToList();

                    existeEntidadeSemIdBanco = entidadesSemIdBanco.Any() || ligacoesSemIdBanco.Any();
                }
            }

            // Whatever is still without an id, because the user ignored it or cancelled, is
            // removed so the set receives only stored objects. Example: three entities, one with
            // IdBanco 0 and ignored, so two are sent.
            foreach (var ent in entidadesSemIdBanco)
            {
                entidades.Remove(ent);
            }
            foreach (var lig in ligacoesSemIdBanco)
            {
                ligacoes.Remove(lig);
            }



            // This dialog is owned by this window and shown modally.
            Window adicionarDadosNoConjunto = new AdicionarDadosNoConjunto(entidades, ligacoes);

            adicionarDadosNoConjunto.Owner = this;

            if (adicionarDadosNoConjunto.ShowDialog() == true)
            {
                // The Conjuntos window opens only after AdicionarDadosNoConjunto returned true; it
                // is modeless and owned by the main window.
                Window Conjuntos = new Conjuntos(-1);
                Conjuntos.Owner = Application.Current.MainWindow;
                Conjuntos.Show();
            }
        }

        #endregion

        #region Eventos


        /// <summary>
        /// Switches the form to entity search for the EntidadeModelo in the clicked node's Tag. It
        /// clears the grid selection and both templates, hides the grid and the no-result panel,
        /// shows the field group titled with the model name and icon, builds the fields, then
        /// creates a new empty Entidade template with the model's first icon.
        /// </summary>
        private void TviEntidade_Selected(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                dtDados.SelectedItem = null;

                // Clearing Ligacao matters: the search, grid and send code choose their branch by
                // which template is null.
                Entidade = null;
                Ligacao = null;

                dtDados.Visibility = System.Windows.Visibility.Hidden;
                grdNenhumResultado.Visibility = System.Windows.Visibility.Hidden;
                var entidadeModelo = (sender as TreeViewItem).Tag as EntidadeModelo;

                grbCamposPesquisa.Header = Lang.Label("Pesquisar") + " " + entidadeModelo.NomeExibicao;
                imgEntidadeIcone.Source = IconeHelper.GetIcone(entidadeModelo.Icones.FirstOrDefault());

                ucPesquisaRapida.Visibility = System.Windows.Visibility.Hidden;
                grbCamposPesquisa.Visibility = System.Windows.Visibility.Visible;
                PreencherAtributosNaTela(entidadeModelo, stkAtributos);

                // The template is created after the fields. PreencherAtributosNaTela handles its
                // own errors, so it exists even if building the form failed.
                Entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Link counterpart of TviEntidade_Selected: it resets the same state, shows the form for
        /// the LigacaoModelo in the node's Tag and creates a new Ligacao template with no
        /// endpoints.
        /// </summary>
        private void TviLigacao_Selected(object sender, RoutedEventArgs e)
        {
            try
            {
                dtDados.SelectedItem = null;

                Entidade = null;
                Ligacao = null;
                dtDados.Visibility = System.Windows.Visibility.Hidden;
                grdNenhumResultado.Visibility = System.Windows.Visibility.Hidden;
                var ligacaoModelo = (sender as TreeViewItem).Tag as LigacaoModelo;

                grbCamposPesquisa.Header = Lang.Label("Pesquisar") + " " + ligacaoModelo.NomeExibicao;
                // A model with no display name gets a generic localized title instead of
                // "Pesquisar" followed by nothing.
                if (ligacaoModelo.NomeExibicao == null)
                {
                    grbCamposPesquisa.Header = Lang.Label("Pesquisar_Ligacao");

                }
                // Links always show the fixed "LigacaoAzul" resource icon, whereas entities take
                // their model's first icon.
                imgEntidadeIcone.Source = Application.Current.FindResource("LigacaoAzul") as ImageSource;

                ucPesquisaRapida.Visibility = System.Windows.Visibility.Hidden;
                grbCamposPesquisa.Visibility = System.Windows.Visibility.Visible;
                PreencherAtributosDaLigacao(ligacaoModelo, stkAtributos);

                Ligacao = new Ligacao(ligacaoModelo, null, null, App.UsuarioLogado?.UsuarioID);

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Runs the window setup in a fixed order. The ribbon tab must exist before
        /// UCRibbonAreaAbas is built from abas; then come the model tree and the database tree. An
        /// exception thrown by any step, including one rethrown by CarregarEntidades, is shown once
        /// and skips every later step.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PreencherAbasERibbons();

                UCRibbonAreaAbas ucRibbonAreaAbas = new UCRibbonAreaAbas(abas);

                ucRibbonAreaAbas.CorJanela = this.CorJanela;
                // IconeJanela and Topo hold the resource keys set in the constructor.
                ucRibbonAreaAbas.ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource;
                ucRibbonAreaAbas.ImagemBackground = Application.Current.Resources[Topo] as ImageSource;

                this.borderTopo.Child = ucRibbonAreaAbas;

                CarregarEntidades();

                CarregarLigacoes();

                // The database tree loads last, so the model tree is already in place if reading
                // the configuration fails.
                CarregarBancos();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// Sends the selected rows to link analysis after the licence check. When this window was
        /// opened from an AnaliseDeVinculos window, the data goes into that window's board,
        /// DialogResult is set and this window closes. Setting DialogResult requires this window to
        /// have been opened with ShowDialog. Otherwise a new AnaliseDeVinculos window is opened.
        /// </summary>
        private void btnAnalise_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.AnaliseDeVinculos)) return;

                // With nothing selected only the message is shown; whatever it returns, nothing is
                // sent.
                if (dtDados.SelectedItems.Count == 0)
                {
                    if (CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_um_dos_resultados_da_pesquisa")) == MessageBoxResult.OK)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                else
                {
                    List<Ligacao> ligacoes = new List<Ligacao>();
                    List<Entidade> entidades = new List<Entidade>();

                    _entidades = null;
                    _ligacoes = null;

                    PrepararDadosParaFerramentas(entidades, ligacoes);

                    // The `is` test already rejects null, so the null check changes nothing.
                    if (this.JanelaChamadora != null && this.JanelaChamadora is AnaliseDeVinculos)
                    {
                        var janelaChamadora = this.JanelaChamadora as AnaliseDeVinculos;

                        // ColecaoDeItensAlterada is called after InserirDados, once the board
                        // holds the new items.
                        janelaChamadora.Board.InserirDados(entidades, ligacoes);
                        janelaChamadora.ColecaoDeItensAlterada();
                        dtDados.SelectedItem = null;

                        DialogResult = true;
                        this.Close();

                        return;
                    }
                    // The new window is owned by the main window, not by this one, so closing this
                    // window leaves it open.
                    Window Analise = new AnaliseDeVinculos(entidades, ligacoes);
                    Analise.Owner = Application.Current.MainWindow;
                    Analise.Show();

                    dtDados.SelectedItem = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same selection and licence checks as the other commands; the temporal patterns window is
        /// always new, modal and owned by this window.
        /// </summary>
        private void btnPadroes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PadroesTemporais)) return;

                if (dtDados.SelectedItems.Count == 0)
                {
                    if (CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_um_dos_resultados_da_pesquisa")) == MessageBoxResult.OK)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                else
                {
                    List<Ligacao> ligacoes = new List<Ligacao>();
                    List<Entidade> entidades = new List<Entidade>();

                    _entidades = null;
                    _ligacoes = null;

                    PrepararDadosParaFerramentas(entidades, ligacoes);

                    // Because ShowDialog blocks, the selection is cleared only after that window
                    // closes.
                    Window padroesTemporais = new PadroesTemporais(entidades, ligacoes);
                    padroesTemporais.Owner = this;
                    padroesTemporais.ShowDialog();

                    dtDados.SelectedItem = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same checks as the other commands, then EnviarDadosParaConjunto handles objects without
        /// a database id before the set dialog opens.
        /// </summary>
        private void btnConjuntos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Conjuntos)) return;

                if (dtDados.SelectedItems.Count == 0)
                {
                    if (CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_um_dos_resultados_da_pesquisa")) == MessageBoxResult.OK)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                else
                {
                    List<Ligacao> ligacoes = new List<Ligacao>();
                    List<Entidade> entidades = new List<Entidade>();

                    _entidades = null;
                    _ligacoes = null;

                    PrepararDadosParaFerramentas(entidades, ligacoes);

                    EnviarDadosParaConjunto(entidades, ligacoes);

                    dtDados.SelectedItem = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);

            }
        }

        /// <summary>
        /// Charts open as a new modal window owned by this one; the calling window is never reused
        /// here.
        /// </summary>
        private void btnGraficos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Grafico)) return;
                if (dtDados.SelectedItems.Count == 0)
                {
                    if (CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_um_dos_resultados_da_pesquisa")) == MessageBoxResult.OK)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                else
                {
                    List<Ligacao> ligacoes = new List<Ligacao>();
                    List<Entidade> entidades = new List<Entidade>();

                    _entidades = null;
                    _ligacoes = null;

                    PrepararDadosParaFerramentas(entidades, ligacoes);

                    // GraficoMain receives the same two lists that PrepararDadosParaFerramentas
                    // filled; one of them is always empty.
                    Window Graficos = new GraficoMain(entidades, ligacoes);
                    Graficos.Owner = this;


                    Graficos.ShowDialog();

                    dtDados.SelectedItem = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);

            }
        }

        /// <summary>
        /// Sends the selection to maps after the usual checks. A calling MapaMain receives the data
        /// as a layer named by the localized "Camada_de_Pesquisa_Rapida" label, and this window
        /// then closes with DialogResult true.
        /// </summary>
        private void btnMapas_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Mapa)) return;

                if (dtDados.SelectedItems.Count == 0)
                {
                    if (CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_um_dos_resultados_da_pesquisa")) == MessageBoxResult.OK)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                else
                {
                    List<Ligacao> ligacoes = new List<Ligacao>();
                    List<Entidade> entidades = new List<Entidade>();

                    _entidades = null;
                    _ligacoes = null;

                    PrepararDadosParaFerramentas(entidades, ligacoes);

                    if (this.JanelaChamadora != null && this.JanelaChamadora is MapaMain) // validando exibir o resultado em uma tela de Mapa já aberta
                    {
                        var janelaChamadora = this.JanelaChamadora as MapaMain;


                        janelaChamadora.CarregarDadosRecebidosDeOutraFerramenta(entidades, ligacoes, Lang.Label("Camada_de_Pesquisa_Rapida"));
                        dtDados.SelectedItem = null;


                        DialogResult = true;
                        this.Close();

                        return;
                    }

                    // With no map caller, a new modeless MapaMain owned by the main window is
                    // opened, with null as its first argument.
                    Window Mapas = new MapaMain(null, entidades, ligacoes);
                    Mapas.Owner = Application.Current.MainWindow;
                    Mapas.Show();

                    dtDados.SelectedItem = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Runs a search for whichever template is active. A non-null Entidade selects entity mode;
        /// otherwise the link path runs, and with no template at all InserirAtributosNaLigacao
        /// fails on null, shows the error and the grid stays hidden. After a successful search the
        /// template is replaced by a fresh one of the same model, while the on-screen fields keep
        /// their values and are read again next time.
        /// </summary>
        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Entidade != null)
                {
                    dtDados.ItemsSource = null;
                    // The grid source is cleared first so a failed or empty search does not leave
                    // old rows behind.
                    if (!InserirAtributosNaEntidade(Entidade, stkAtributos))
                    {
                        dtDados.Visibility = System.Windows.Visibility.Hidden;
                        e.Handled = true;
                        return;
                    }

                    List<Entidade> entidades = ExecutarPesquisaDeEntidadesNosBancos();

                    // On an empty result the no-result panel is shown and the template is not
                    // recreated, so the values just copied stay in it until the next search
                    // overwrites them.
                    if (entidades.Count == 0)
                    {
                        dtDados.Visibility = Visibility.Hidden;
                        grdNenhumResultado.Visibility = Visibility.Visible;
                        return;
                    }

                    // Passing null for links selects entity mode in PreencherResultadoDaPesquisa.
                    PreencherResultadoDaPesquisa(entidades, null);

                    dtDados.Visibility = Visibility.Visible;

                    //Limpa dados anteriores
                    Entidade = new Entidade(Entidade.EntidadeModelo, App.UsuarioLogado?.UsuarioID, Entidade.EntidadeModelo.Icones.FirstOrDefault());
                }
                else
                {
                    // The link path mirrors the entity path: copy the fields, search, show the
                    // no-result panel or the grid, then reset the template.
                    dtDados.ItemsSource = null;
                    if (!InserirAtributosNaLigacao(Ligacao, stkAtributos))
                    {
                        dtDados.Visibility = System.Windows.Visibility.Hidden;
                        e.Handled = true;
                        return;
                    }

                    List<Ligacao> ligacoes = ExecutarPesquisaDeLigacoesNosBancos();

                    if (ligacoes.Count == 0)
                    {
                        dtDados.Visibility = Visibility.Hidden;
                        grdNenhumResultado.Visibility = Visibility.Visible;
                        return;
                    }

                    PreencherResultadoDaPesquisa(null, ligacoes);

                    dtDados.Visibility = Visibility.Visible;

                    //Limpa dados anteriores
                    Ligacao = new Ligacao(Ligacao.LigacaoModelo, null, null, App.UsuarioLogado?.UsuarioID);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);

                // After an error the mode is taken from the selected tree node: an EntidadeModelo
                // tag resets the entity template, anything else resets the link template, and the
                // no-result panel is shown.
                var tviSelecionado = this.tvEntidadesLigacoes.SelectedItem as TreeViewItem;
                var itemTag = tviSelecionado.Tag as EntidadeModelo;
                if (itemTag is EntidadeModelo)
                {
                    Entidade = new Entidade(Entidade.EntidadeModelo, App.UsuarioLogado?.UsuarioID, Entidade.EntidadeModelo.Icones.FirstOrDefault());
                    grdNenhumResultado.Visibility = Visibility.Visible;
                    dtDados.Visibility = Visibility.Hidden;
                }
                else
                {
                    Ligacao = new Ligacao(Ligacao.LigacaoModelo, null, null, App.UsuarioLogado?.UsuarioID);
                    grdNenhumResultado.Visibility = Visibility.Visible;
                    dtDados.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Returns the window to its initial state: both templates cleared, fields and grid
        /// emptied, the search group hidden and the ucPesquisaRapida panel shown again.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Entidade = null;
                Ligacao = null;
                dtDados.ItemsSource = null;
                stkAtributos.Children.Clear();
                grdNenhumResultado.Visibility = System.Windows.Visibility.Hidden;
                grbCamposPesquisa.Visibility = Visibility.Hidden;
                ucPesquisaRapida.Visibility = Visibility.Visible;
                dtDados.Visibility = System.Windows.Visibility.Hidden;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #endregion
        #region Propriedades

        /// <summary>
        /// Wraps the window Title, so setting it in the constructor changes the caption shown.
        /// </summary>
        public string TituloJanela
        {
            get { return base.Title; }
            set { base.Title = value; }
        }

        /// <summary>
        /// Resource key, looked up in Loaded, of the ribbon icon image.
        /// </summary>
        public string IconeJanela { get; set; }

        /// <summary>
        /// Resource key, looked up in Loaded, of the ribbon background image.
        /// </summary>
        public string Topo { get; set; }

        /// <summary>
        /// Shared by the window background, the status bar and the ribbon area; set once in the
        /// constructor.
        /// </summary>
        public System.Windows.Media.Brush CorJanela { get; set; }


        /// <summary>
        /// Computed on every read from CorJanela through ImagemHelper.EscurecerCor; nothing is
        /// cached.
        /// </summary>
        public System.Windows.Media.Brush _corJanelaEscura
        {
            get { return ImagemHelper.EscurecerCor(this.CorJanela); }
        }

        /// <summary>
        /// Filled by PreencherAbasERibbons and passed to UCRibbonAreaAbas when the window loads.
        /// </summary>
        List<Aba> abas = new List<Aba>();

        /// <summary>
        /// Set to null, together with _ligacoes, by each send command before the selected rows are
        /// prepared.
        /// </summary>
        List<Entidade> _entidades
        {
            get;
            set;
        }

        List<Ligacao> _ligacoes
        {
            get;
            set;
        }


        /// <summary>
        /// Entity search template. It is non-null only in entity mode, and the selection handlers
        /// keep it and Ligacao mutually exclusive.
        /// </summary>
        Entidade Entidade
        {
            get;
            set;
        }

        /// <summary>
        /// Link search template, non-null only in link mode; created with no endpoints.
        /// </summary>
        Ligacao Ligacao
        {
            get;
            set;
        }

        /// <summary>
        /// Each read creates a licence helper and queries the database again. Convert.ToInt32 turns
        /// a missing logged user (null) into 0, so the query then runs for user id 0.
        /// </summary>
        List<Grupo> GruposDoUsuario
        {
            get
            {
                RegistroServidorLicencaHelper licencaHelper = new RegistroServidorLicencaHelper();

                return licencaHelper.GetGruposDeUsuarioDoUsuario(Convert.ToInt32(App.UsuarioLogado?.UsuarioID)).ToList();
            }
        }

        /// <summary>
        /// Guarda a janela que chamou esta tela.
        /// </summary>
        private object JanelaChamadora
        {
            get;
            set;
        }
        #endregion
    }
}
