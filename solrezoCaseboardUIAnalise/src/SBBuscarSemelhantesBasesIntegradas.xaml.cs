/*
 * Searches the integrated bases the user picks for records that match the entities selected on a
 * Board, and merges whatever is found into those entities. The constructor fills a combo with
 * checkbox items, one for each of the user's bases, and keeps each one in step with the shared
 * App.ConexoesBasesIntegradas list. It then builds a tree of the selected entity types and their
 * attributes. Closing the combo or changing the cbOPcoes mode rebuilds the combo's summary text
 * and the tree, because which attributes are checked or enabled depends on the bases chosen. The
 * search button reads the checked bases and attributes, runs an equality search for each entity
 * and base that qualify, and lists in dgResultados the bases each entity is now linked to.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.BLL;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para SBBuscarSemelhantesBasesIntegradas.xaml
    /// </summary>
    public partial class SBBuscarSemelhantesBasesIntegradas : UserControl
    {
        /// <summary>
        /// Board whose selected visual entities feed both the attribute tree and the search. It
        /// stays null until the constructor assigns it after InitializeComponent, and
        /// CarregarAtributos checks for that.
        /// </summary>
        Board Board = null;
        /// <summary>
        /// Number of checked bases, recomputed by PrepararComboBoxBasesIntegradas.
        /// btnPesquisar_Click refuses to search while it is zero, so the value reflects the combo
        /// as it was at the last count.
        /// </summary>
        int BasesSelecionadas;
        /// <summary>
        /// Window handed to App.AtualizarVisualizacaoBasesIntegradasNasJanelas each time a base
        /// checkbox changes state.
        /// </summary>
        AnaliseDeVinculos JanelaChamadora;

        public SBBuscarSemelhantesBasesIntegradas(Board board, AnaliseDeVinculos janelaChamadora)
        {
            InitializeComponent();
            this.Board = board;
            JanelaChamadora = janelaChamadora;
            // Bases must be loaded before attributes, because the attribute checks read the
            // checked bases from the combo.
            CarregarBasesIntegradas();
            CarregarAtributos();
        }

        private void CarregarBasesIntegradas()
        {
            // Each base of the logged-in user on the analysis server becomes a checkbox inside a
            // ComboBoxItem. The checkbox Tag holds the base ID, which every later lookup in the
            // shared list uses.
            foreach (var baseIntegrada in BasesIntegradasBO.GetBasesIntegradasDoUsuario(App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise))
            {
                CheckBox chkBaseIntegrada = new CheckBox
                {
                    Style = Application.Current.Resources["MDCheckBox"] as Style,
                    Content = baseIntegrada.NomeArquivo,
                    Tag = baseIntegrada.ID
                };
                ComboBoxItem cbBaseIntegrada = new ComboBoxItem
                {
                    Content = chkBaseIntegrada
                };
                // A base already in the shared list keeps its earlier selection. The flag is
                // copied onto the freshly loaded object, which then replaces the old entry and is
                // appended at the end, so list order can change. Bases not yet in the list start
                // unselected.
                ArquivoCaseboard conexao = App.ConexoesBasesIntegradas.FirstOrDefault(con => con.ID == baseIntegrada.ID);

                if (conexao != null)
                {
                    baseIntegrada.SelecionadoSessaoCaseboard = conexao.SelecionadoSessaoCaseboard;
                    chkBaseIntegrada.IsChecked = baseIntegrada.SelecionadoSessaoCaseboard ? true : false;
                    App.ConexoesBasesIntegradas.Remove(conexao);
                    App.ConexoesBasesIntegradas.Add(baseIntegrada);
                }
                else
                {
                    baseIntegrada.SelecionadoSessaoCaseboard = false;
                    App.ConexoesBasesIntegradas.Add(baseIntegrada);
                }

                // Handlers are attached only after IsChecked is set, so restoring the saved state
                // does not fire ChkBaseIntegrada_Checked. Both events go to one handler, which
                // reads IsChecked to tell them apart.
                chkBaseIntegrada.Checked += ChkBaseIntegrada_Checked;
                chkBaseIntegrada.Unchecked += ChkBaseIntegrada_Checked;
                cbBasesIntegradas.Items.Add(cbBaseIntegrada);
            }
            // Adds the "n bases selected" text on top now that all checkbox items exist.
            PrepararComboBoxBasesIntegradas();
        }

        /// <summary>
        /// Carregar todos os atributos no treeview
        /// </summary>
        public void CarregarAtributos()
        {
            // While InitializeComponent runs, Board is still null and a SelectionChanged may
            // already arrive, so the method simply does nothing then.
            if (cbOPcoes == null || Board == null)
                return;

            tvEntidadesSelecionadas.Items.Clear();
            // Attribute checks compare against every checked base at once, so changing the checked
            // bases changes the checks below.
            List<ConfiguracaoBaseIntegrada> configuracaoBasesIntegradas = GetBasesIntegradasSelecionadas();

            // The three modes differ in which attributes are listed and whether they can be
            // edited. Any other index leaves the tree empty.
            if (cbOPcoes.SelectedIndex == 0)
            {
                // Entities are grouped by display name, and the model of the group's first entity
                // stands for the whole group. The node Tag holds that model's Nome, the key
                // GetAtributosParaPesquisa uses later.
                foreach (var entidadeAgrupada in Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.Entidade.EntidadeModelo.NomeExibicao))
                {
                    EntidadeModelo entidade = entidadeAgrupada.First().Entidade.EntidadeModelo;

                    var item = new TreeViewItem
                    {
                        Header = new UCTreeViewItem(entidade.NomeExibicao, "Entidade"),
                        Tag = entidade.Nome
                    };

                    foreach (var atributo in entidade.Atributos.Where(ent => ent.Discriminador))
                    {
                        // Read-only mode: discriminator attributes are shown and checked only when
                        // mapped in every checked base, and none can be edited.
                        var chk = new CheckBox
                        {
                            Style = Application.Current.Resources["MDCheckBox"] as Style,
                            Content = atributo.NomeExibicao,
                            Tag = atributo,
                            IsChecked = VerificaSeAtributoEstaConfiguradoEmTodasAsConexoes(atributo.Nome, entidade.Nome, configuracaoBasesIntegradas),
                            IsEnabled = false
                        };
                        item.Items.Add(chk);
                    }
                    tvEntidadesSelecionadas.Items.Add(item);
                }
            }
            else if (cbOPcoes.SelectedIndex == 1)
            {
                foreach (var entidadeAgrupada in Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.Entidade.EntidadeModelo.NomeExibicao))
                {
                    EntidadeModelo entidade = entidadeAgrupada.First().Entidade.EntidadeModelo;

                    var item = new TreeViewItem
                    {
                        Header = new UCTreeViewItem(entidade.NomeExibicao, "Entidade"),
                        Tag = entidade.Nome
                    };

                    foreach (var atributo in entidade.Atributos.Where(ent => ent.Discriminador))
                    {
                        // Editable mode: a discriminator attribute that is not mapped in all
                        // checked bases is shown disabled and unchecked, so only mapped ones can
                        // be toggled.
                        bool atributoConfigurado = VerificaSeAtributoEstaConfiguradoEmTodasAsConexoes(atributo.Nome, entidade.Nome, configuracaoBasesIntegradas);
                        var chk = new CheckBox
                        {
                            Style = Application.Current.Resources["MDCheckBox"] as Style,
                            Content = atributo.NomeExibicao,
                            Tag = atributo,
                            IsChecked = atributoConfigurado,
                            IsEnabled = atributoConfigurado
                        };
                        item.Items.Add(chk);
                    }
                    tvEntidadesSelecionadas.Items.Add(item);

                }
            }
            else if (cbOPcoes.SelectedIndex == 2)
            {
                //Trazer os atributos visíveis
                foreach (var entidadeAgrupada in Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.Entidade.EntidadeModelo.NomeExibicao))
                {
                    EntidadeModelo entidade = entidadeAgrupada.First().Entidade.EntidadeModelo;

                    var item = new TreeViewItem
                    {
                        Header = new UCTreeViewItem(entidade.NomeExibicao, "Entidade"),
                        Tag = entidade.Nome
                    };

                    // Visible attributes are listed and enabled when mapped in all checked bases,
                    // but only discriminators start checked. For example, a mapped visible
                    // attribute that is not a discriminator appears enabled and unchecked.
                    foreach (var atributo in entidade.Atributos.Where(ent => ent.Visivel))
                    {
                        bool atributoConfigurado = VerificaSeAtributoEstaConfiguradoEmTodasAsConexoes(atributo.Nome, entidade.Nome, configuracaoBasesIntegradas);
                        var chk = new CheckBox
                        {
                            Style = Application.Current.Resources["MDCheckBox"] as Style,
                            Content = atributo.NomeExibicao,
                            Tag = atributo,
                            IsChecked = atributo.Discriminador && atributoConfigurado ? true : false,
                            IsEnabled = atributoConfigurado
                        };
                        item.Items.Add(chk);
                    }
                    tvEntidadesSelecionadas.Items.Add(item);
                }
            }
        }

        public void PrepararComboBoxBasesIntegradas()
        {
            // Reset before counting, so an early return below leaves it at zero.
            BasesSelecionadas = 0;

            // A first item that is not a ComboBoxItem is the summary string inserted below. It is
            // removed first so it is neither duplicated nor skipped when counting.
            if (cbBasesIntegradas.Items.Count > 0 && !(cbBasesIntegradas.Items[0] is ComboBoxItem))
                cbBasesIntegradas.Items.RemoveAt(0);

            // While the list is open the summary stays off and BasesSelecionadas stays zero. The
            // count is redone when DropDownClosed calls this method again.
            if (cbBasesIntegradas.IsDropDownOpen)
                return;

            foreach (CheckBox cbItem in cbBasesIntegradas.Items.OfType<ComboBoxItem>().Select(cb => cb.Content).OfType<CheckBox>())
            {
                if (cbItem.IsChecked == true)
                    BasesSelecionadas++;
            }

            // For example, two checked bases give the plural label formatted with 2, and none
            // checked gives the plural label with 0. Selecting index 0 makes the closed combo show
            // this text.
            if (cbBasesIntegradas.Items.Count > 0)
            {
                if (BasesSelecionadas == 1)
                    cbBasesIntegradas.Items.Insert(0, Lang.Label("1_base_selecionada"));
                else
                    cbBasesIntegradas.Items.Insert(0, Lang.Label("p0_bases_selecionadas", BasesSelecionadas));

                cbBasesIntegradas.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Builds one search configuration for each checked base, in combo order, using the base
        /// IDs held in the checkbox Tags.
        /// </summary>
        private List<ConfiguracaoBaseIntegrada> GetBasesIntegradasSelecionadas()
        {
            List<ConfiguracaoBaseIntegrada> configuracoes = new List<ConfiguracaoBaseIntegrada>();
            foreach (CheckBox cbItem in cbBasesIntegradas.Items.OfType<ComboBoxItem>().Select(cb => cb.Content).OfType<CheckBox>())
            {
                if (cbItem.IsChecked == true)
                {
                    // The shared list holds an entry for every checkbox ID, because
                    // CarregarBasesIntegradas adds one for each checkbox it creates.
                    ArquivoCaseboard baseIntegrada = App.ConexoesBasesIntegradas.First(bas => bas.ID == (int)cbItem.Tag);

                    if (baseIntegrada != null)
                    {
                        // Uses the already loaded object when ArquivoOriginal holds one, and
                        // otherwise deserializes ArquivoBinario. The base ID is copied onto the
                        // configuration, and VerificarSeEntidadeJaPossuiIdBaseIntegrada compares
                        // against it.
                        ConfiguracaoBaseIntegrada configuracao = (ConfiguracaoBaseIntegrada)baseIntegrada.ArquivoOriginal;
                        if (configuracao == null)
                            configuracao = Serializador.DesserializarConfiguracaoBaseIntegrada(null, baseIntegrada.ArquivoBinario);


                        //Popular Parâmentros de cada configuração
                        if (configuracao != null)
                        {
                            configuracao.ID = baseIntegrada.ID;
                            configuracoes.Add(configuracao);
                        }

                    }
                }
            }
            return configuracoes;
        }

        /// <summary>
        /// True only when every given base has a bind for the entity name that maps the attribute,
        /// and false for an empty list. For example, with three bases and the attribute mapped in
        /// two, contador is 2, not 3, so the result is false.
        /// </summary>
        private bool VerificaSeAtributoEstaConfiguradoEmTodasAsConexoes(string atributo, string nomeEntidade, List<ConfiguracaoBaseIntegrada> basesIntegradas)
        {
            if (!basesIntegradas.Any())
                return false;

            int contador = 0;
            foreach (ConfiguracaoBaseIntegrada baseIntegrada in basesIntegradas)
            {
                //Pesquisar na configuração os binds com o nome do objeto da entidade
                List<BindProxyItem> binds = baseIntegrada.binds.Where(bin => bin.NomeObjeto == nomeEntidade).ToList();
                if (binds.Count != 0)
                {
                    //Verifica se o atributo está na lista de atributos da configuração
                    bool atributoEstaNaConfiguracao = binds.Any(bin => bin.BindAtributos.Any(atr => atr.NomeAtributoCaseboard == atributo));
                    if (atributoEstaNaConfiguracao)
                        contador++;
                }

            }

            if (contador == basesIntegradas.Count)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Listar todas as entidades que não possuem atributos selecionados
        /// </summary>
        private List<string> ListarEntidadesSemAtributoSelecionado()
        {
            // A node counts when none of its checkboxes is checked, and a node with no attribute
            // checkboxes matches as well (0 == 0). The header text, which is the display name, is
            // returned for the confirmation message.
            List<string> naoPesquisar = new List<string>();
            foreach (var item in tvEntidadesSelecionadas.Items.OfType<TreeViewItem>())
            {
                if (item.Items.OfType<CheckBox>().Count(chk => chk.IsChecked == false) == item.Items.OfType<CheckBox>().Count())
                {
                    naoPesquisar.Add(((UCTreeViewItem)item.Header).tbTexto.Text);
                }
            }

            return naoPesquisar;
        }

        /// <summary>
        /// Pegar os atributos do tree view para fazer a configuração da pesquisa
        /// </summary>
        private Hashtable GetAtributosParaPesquisa()
        {
            // Keys are the node Tags (model Nome), and each value is the list of checked
            // AtributoModelo objects. An entity with nothing checked gets an empty list, which
            // btnPesquisar_Click skips.
            Hashtable htConfiguracao = new Hashtable();
            foreach (var nodeEntidade in tvEntidadesSelecionadas.Items.OfType<TreeViewItem>())
            {
                htConfiguracao[nodeEntidade.Tag.ToString()] = nodeEntidade.Items.OfType<CheckBox>().Where(chk => chk.IsChecked == true).Select(chk => (AtributoModelo)chk.Tag).ToList();
            }
            return htConfiguracao;
        }

        /// <summary>
        /// Valida se a entidade visual assinalada no board está configurada em pelo menos 1 configuração de bases integradas, e se os atributos estão configurados em todas
        /// </summary>
        private bool ValidarEntidadeNaConfiguracaoDaBaseIntegrada(EntidadeVisual entidadeVisual, ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, List<AtributoModelo> atributosSelecionados)
        {
            // Passes when at least one bind for the entity's model maps every selected attribute.
            // For example, with A and B selected, a bind holding only A counts 1 of 2, while a
            // bind holding A and B counts 2 of 2, so the entity passes.
            List<BindProxyItem> listaBinds = configuracaoBaseIntegrada.binds.Where(bin => bin.NomeObjeto == entidadeVisual.Entidade.EntidadeModelo.Nome).ToList();
            if (listaBinds.Count == 0)
                return false;

            int contador = 0;
            foreach (BindProxyItem bind in listaBinds)
            {
                int contadorAtributosSelecionados = 0;
                foreach (AtributoModelo atributoModelo in atributosSelecionados)
                {
                    if (bind.BindAtributos.FirstOrDefault(atr => atr.NomeAtributoCaseboard == atributoModelo.Nome) != null)
                        contadorAtributosSelecionados++;

                }

                if (contadorAtributosSelecionados == atributosSelecionados.Count)
                    contador++;

            }

            if (contador == 0)
                return false;

            return true;
        }

        private bool VerificarSeEntidadeJaPossuiIdBaseIntegrada(EntidadeVisual entidadeVisual, ConfiguracaoBaseIntegrada configuracaoBaseIntegrada)
        {
            // True when one of the entity's linked ids already carries this configuration's ID.
            // The search then skips the pair, so an entity already linked to a base is not
            // searched in it again.
            return entidadeVisual.Entidade.GetIdsBasesIntegradas().Any(ids => ids.IdConfiguracaoProxy == configuracaoBaseIntegrada.ID);
        }

        private void PesquisarSemelhante(EntidadeVisual entidadeVisual, ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, List<AtributoModelo> atributosSelecionados)
        {
            // The helper fills the list it is given, and each returned entity is then merged in
            // turn into the board's own entity.
            List<PesquisaVisualCondicao> condicoes = CriarCondicoesDaPesquisa(entidadeVisual, configuracaoBaseIntegrada, atributosSelecionados);
            List<Entidade> listaEntidadesRetornoBaseIntegrada = new List<Entidade>();
            PesquisarBasesIntegradasHelper.PesquisarBaseIntegrada(entidadeVisual, configuracaoBaseIntegrada, listaEntidadesRetornoBaseIntegrada, condicoes);

            foreach (Entidade entidade in listaEntidadesRetornoBaseIntegrada)
            {
                EntidadeHelper.MesclarCamposEntidade(entidadeVisual.Entidade, entidade);
            }
        }

        private List<PesquisaVisualCondicao> CriarCondicoesDaPesquisa(EntidadeVisual entidadeVisual, ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, List<AtributoModelo> atributosSelecionados)
        {
            // One condition is built for each selected attribute that exists on this entity's own
            // model. The lookup is by name because the tree's attributes come from the group's
            // first entity. Each condition tests the field for equality with the entity's current
            // value as an unmasked string, joined by the localized "E" label.
            List<PesquisaVisualCondicao> condicoes = new List<PesquisaVisualCondicao>();

            //Helper para pegar os valores das entidades
            AtributoHelperGetParametros parametrosAtributo = new AtributoHelperGetParametros
            {
                AplicarMascara = false,
                RetornarComoString = true,
                NomeObjeto = entidadeVisual.Entidade.EntidadeModelo.Nome

            };

            //JSON de valores da entidade visual
            var jAtributosEntidadeVisual = entidadeVisual.Entidade.GetJAtributos();
            // idCondicao advances only when a condition is added, so ids run 0, 1, 2 with no gaps
            // even when some attributes are skipped.
            int idCondicao = 0;
            foreach (AtributoModelo atributoSelecionado in atributosSelecionados)
            {
                // The same parameter object is reused for every attribute; only AtributoModelo
                // changes from one attribute to the next.
                parametrosAtributo.AtributoModelo = entidadeVisual.Entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoSelecionado.Nome);

                if (parametrosAtributo.AtributoModelo != null)
                {
                    condicoes.Add(
                        new PesquisaVisualCondicao(null, null)
                        {
                            Tipo = TipoCondicaoPesquisa.CondicaoCampo,
                            NomeObjeto = entidadeVisual.Entidade.EntidadeModelo.Nome,
                            Objeto = entidadeVisual.Entidade,
                            IdCondicao = idCondicao,
                            Selecionado = true,
                            EOu = Lang.Label("E"),
                            Atributo = parametrosAtributo.AtributoModelo,
                            Operador = Lang.Label("Igual_a"),
                            Valor1 = AtributoHelper.GetValorAtributo(jAtributosEntidadeVisual, parametrosAtributo)?.ToString()
                        });
                    idCondicao++;
                }

            }

            return condicoes;
        }

        #region Eventos
        private void ChkBaseIntegrada_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox chkBaseIntegrada = (CheckBox)sender;
                // Mirrors the checkbox state into the shared list entry whose ID matches the Tag,
                // then asks App to refresh the base display in the other windows. Any exception is
                // shown as an error box.
                ArquivoCaseboard baseIntegrada = App.ConexoesBasesIntegradas.FirstOrDefault(con => con.ID == (int)chkBaseIntegrada.Tag);
                if (chkBaseIntegrada.IsChecked == true)
                    baseIntegrada.SelecionadoSessaoCaseboard = true;
                else
                    baseIntegrada.SelecionadoSessaoCaseboard = false;

                App.AtualizarVisualizacaoBasesIntegradasNasJanelas(JanelaChamadora);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void cbBasesIntegradas_DropDownOpened(object sender, EventArgs e)
        {
            // While the list is open only checkbox items are shown. The summary text is put back
            // when it closes.
            if (cbBasesIntegradas.Items.Count > 0)
            {
                if (!(cbBasesIntegradas.Items[0] is ComboBoxItem))
                    cbBasesIntegradas.Items.RemoveAt(0);
            }
        }

        private void cbBasesIntegradas_DropDownClosed(object sender, EventArgs e)
        {
            // The order matters: BasesSelecionadas and the summary are refreshed first, then the
            // tree reloads against the newly checked bases.
            PrepararComboBoxBasesIntegradas();
            CarregarAtributos();
        }

        private void cbOPcoes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Guards against selection events that arrive before the combo field is set.
                if (cbOPcoes == null)
                    return;

                CarregarAtributos();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the count from the last time the combo was prepared, not the live checkbox
                // state.
                if (BasesSelecionadas == 0)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_uma_base_integrada_antes_de_pesquisar"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                List<EntidadeVisual> listaEntidadesVisuais = Board.GetEntidadesVisuaisSelecionadas();
                if (!listaEntidadesVisuais.Any())
                {
                    CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_uma_entidade_no_diagrama_antes_de_pesquisar"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // Answering No cancels the whole search. Otherwise entities with no checked
                // attribute are simply not searched.
                List<string> naoPesquisar = ListarEntidadesSemAtributoSelecionado();
                if (naoPesquisar.Any())
                {
                    string mensagemNaoPesquisar = string.Join(", ", naoPesquisar);
                    if (CbMessageBox.Show(Lang.Message("As_seguintes_entidades_estao_sem_nenhum_atributo_selecionado_p0_Deseja_continuar_e_nao_pesquisar_estas_entidades", mensagemNaoPesquisar), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                    {
                        return;
                    }
                }


                // Checked attributes are read once, before the loops, so every base is searched
                // with the same choices.
                var htAtributosParaPesquisa = GetAtributosParaPesquisa();

                using (new WaitCursor())
                {
                    //Varre as configurações de bases integradas selecionadas
                    foreach (ConfiguracaoBaseIntegrada cbi in GetBasesIntegradasSelecionadas())
                    {
                        //Laço de repetição para pegar as entidades do board
                        foreach (EntidadeVisual entidadeVisual in listaEntidadesVisuais)
                        {
                            // The lookup uses the model Nome, which matches the node Tag. A type
                            // with no node gives null and is skipped. A search runs only when some
                            // bind maps all the checked attributes and the entity is not yet
                            // linked to this base.
                            List<AtributoModelo> atributosSelecionados = htAtributosParaPesquisa[entidadeVisual.Entidade.EntidadeModelo.Nome] as List<AtributoModelo>;

                            //Se existem atributos selecionados pra pesquisa, na entidade se existe o binding com a entidade e se já não possui a instancia da entidade na config
                            if (atributosSelecionados != null &&
                                atributosSelecionados.Any() &&
                                ValidarEntidadeNaConfiguracaoDaBaseIntegrada(entidadeVisual, cbi, atributosSelecionados) &&
                                !VerificarSeEntidadeJaPossuiIdBaseIntegrada(entidadeVisual, cbi))
                            {
                                PesquisarSemelhante(entidadeVisual, cbi, atributosSelecionados);
                            }
                        }
                    }

                    // Every selected entity gets a row, whether or not it was searched, listing
                    // the sorted configuration names it is linked to after the merges.
                    List<EntidadeBasesIntegradas> entidadesBasesIntegradas = new List<EntidadeBasesIntegradas>();
                    foreach (EntidadeVisual entidade in listaEntidadesVisuais)
                    {
                        entidadesBasesIntegradas.Add(new EntidadeBasesIntegradas
                        {
                            Tipo = entidade.Entidade.NomeExibicao,
                            Etiqueta = entidade.Entidade.GetEtiqueta(),
                            ListaBasesIntegradas = entidade.Entidade.GetIdsBasesIntegradas().Select(bas => bas.NomeConfiguracaoProxy).OrderBy(bas => bas).ToList()

                        });
                    }
                    // Rows are ordered by type, then label, then the number of linked bases.
                    dgResultados.ItemsSource = null;
                    dgResultados.ItemsSource = entidadesBasesIntegradas.OrderBy(bas => bas.Tipo).ThenBy(bas => bas.Etiqueta).ThenBy(bas => bas.ListaBasesIntegradas.Count).ThenBy(bas => bas.BasesIntegradas);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }

        }
        #endregion

    }
}
