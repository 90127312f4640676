/*
 * Runs a wizard that starts a new case from a workflow model. When the control loads, it builds
 * the model and folder fields and fills the model combo box. Choosing a model builds the case
 * diagram, expands its model subflows, loads the per-task user selection and renders the model's
 * initial fields. The four Visualizar methods switch between panels, and the Validar methods mark
 * each MenuItemEtapa from what is on screen. IniciarNovoCaso then reads every panel and writes the
 * entity, tasks, folders, flows, forecast end date, status and segmentation. It depends on state
 * that selection fills, so a model must be selected before a case is started; it also depends on
 * stkModelo's child order: model grid, then folder field, then checkbox.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Diagram;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCDadosCaso.xaml
    /// </summary>
    public partial class UCDadosCaso : UserControl
    {
        //Variaveis
        private EntidadePadrao _entidadePadrao => GestorHelper.ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Caso");
        /// <summary>
        /// Like _entidadePadrao above, this is expression-bodied, so every read calls GestorHelper
        /// again instead of caching the entity model.
        /// </summary>
        private EntidadeModelo _entidadeModelo => GestorHelper.GetEntidadeModeloGestorDeCasos();
        /// <summary>
        /// Null until a model is selected. CarregarListaDeSelecaoDeUsuariosParaTarefas builds it,
        /// and IniciarNovoCaso later appends the subflow nodes to it.
        /// </summary>
        private SfDiagram _diagramaCaso { get; set; }

        /// <summary>
        /// Key is the subflow's IdModelo; value is the subflow node's Id in the main diagram plus
        /// the diagram built from that model. Dictionary.Add throws ArgumentException if two model
        /// subflow nodes point at the same model, and the selection handler's catch shows that as a
        /// message.
        /// </summary>
        private Dictionary<int, (int id, SfDiagram subFluxo)> _listaSubFluxos { get; set; } = new Dictionary<int, (int id, SfDiagram subFluxo)>();

        /// <summary>
        /// Filled by GestorHelper while the user-selection list is built. Passed to
        /// ucSelecionarUsuarios.GravarTarefasPorUsuario once the case has a database id.
        /// </summary>
        private List<TarefaUsuarios> _listaTarefasPorUsuario { get; set; } = new List<TarefaUsuarios>();

        public UCDadosCaso()
        {
            InitializeComponent();
        }

        /// <summary>
        /// First wizard step. Each of the four Visualizar methods makes exactly one of the four
        /// panels visible and sets the matching header text, so calling any one fully replaces the
        /// previous step's view.
        /// </summary>
        internal void VisualizarDefinicaoDeModeloEPastas()
        {
            stkModelo.Visibility = System.Windows.Visibility.Visible;
            stkCampos.Visibility = System.Windows.Visibility.Collapsed;
            ucSelecionarUsuarios.Visibility = System.Windows.Visibility.Collapsed;
            ucSegmentacao.Visibility = System.Windows.Visibility.Collapsed;
            tbDescricao.Text = Lang.Message("Bem_vindo_ao_Assistente_para_Criacao_de_Novo_Caso_do_Caseboard");
        }

        /// <summary>
        /// Second step: only the initial-field panel that PreencherCamposNaTela fills is shown.
        /// </summary>
        internal void VisualizarDefinicaoDeCampos()
        {
            stkModelo.Visibility = System.Windows.Visibility.Collapsed;
            stkCampos.Visibility = System.Windows.Visibility.Visible;
            ucSelecionarUsuarios.Visibility = System.Windows.Visibility.Collapsed;
            ucSegmentacao.Visibility = System.Windows.Visibility.Collapsed;
            tbDescricao.Text = Lang.Message("Preencha_os_atributos_referentes_ao_novo_caso");
        }

        /// <summary>
        /// Third step: only the user-selection control, already loaded when the model was chosen,
        /// is shown.
        /// </summary>
        internal void VisualizarSelecaoDeUsuariosNoCaso()
        {
            stkModelo.Visibility = System.Windows.Visibility.Collapsed;
            stkCampos.Visibility = System.Windows.Visibility.Collapsed;
            ucSelecionarUsuarios.Visibility = System.Windows.Visibility.Visible;
            ucSegmentacao.Visibility = System.Windows.Visibility.Collapsed;
            tbDescricao.Text = Lang.Message("Selecione_os_usuarios_que_participarao_das_tarefas_atribuidas_no_modelo_de_fluxo_selecionado");
        }

        /// <summary>
        /// Fourth step: only the segmentation control is shown; its configuration is applied at the
        /// end of IniciarNovoCaso.
        /// </summary>
        internal void VisualizarSegmentacaoDoCaso()
        {
            stkModelo.Visibility = System.Windows.Visibility.Collapsed;            
            stkCampos.Visibility = System.Windows.Visibility.Collapsed;
            ucSelecionarUsuarios.Visibility = System.Windows.Visibility.Collapsed;
            ucSegmentacao.Visibility = System.Windows.Visibility.Visible;
            tbDescricao.Text = Lang.Message("Configure_uma_segmentacao_para_os_dados_do_caso");

        }

        /// <summary>
        /// Fields are added in list order, which is why the rest of the class reads
        /// stkModelo.Children[0] as the model grid and Children[1] as the folder field. An
        /// attribute absent from the entity model is skipped, which would shift those indexes.
        /// </summary>
        private void CriarCamposParaDefinicaoDeModeloEPastasDoCaso()
        {
            List<string> listaDeAtributoModelo = new List<string>
            {
                "Modelo",
                "Pasta do Caso",
            };

            foreach (string atributo in listaDeAtributoModelo)
            {
                // If the standard entity has no attribute with this interface name, FirstOrDefault
                // yields null and the next line throws. That exception reaches
                // UserControl_Loaded's catch.
                AtributoPadrao atributoPadrao = _entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == atributo);
                AtributoModelo atributoModelo = ModeloHelper.GetAtributoModelo(_entidadeModelo, atributoPadrao.NomeNoCaseboard);
                if (atributoModelo != null)
                {
                    stkModelo.Children.Add(CriarCampoDaEntidadeModelo(atributoModelo, atributo));
                }
            }

            CriarCheckBoxNomeDePasta();


        }

        /// <summary>
        /// The checkbox name is what IniciarNovoCaso and InserirAtributosNaEntidade pass to
        /// ObjetoVisualHelper.FindChild to read whether the case name becomes a subfolder.
        /// </summary>
        private void CriarCheckBoxNomeDePasta()
        {
            CheckBox ck = new CheckBox()
            {
                Name = "ckNomePasta",
                Margin = new Thickness(20, 0, 20, 10),
                Height = 45,
                Style = Application.Current.Resources["MDCheckBox"] as System.Windows.Style,
                Content = Lang.Label("Criar_pasta_raiz_baseada_no_nome_do_caso")
            };
            stkModelo.Children.Add(ck);
        }

        /// <summary>
        /// The "Modelo" attribute gets the combo-plus-button composite; every other attribute gets
        /// the generic field from AtributoUIHelper.
        /// </summary>
        private UIElement CriarCampoDaEntidadeModelo(AtributoModelo atributoModelo, string atributo)
        {
            if (atributo == "Modelo")
            {
                return CriarCampoSelecaoDeModelo(atributoModelo);
            }
            else
            {
                return AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement;
            }

        }

        /// <summary>
        /// Wraps the model combo in a three-column grid whose Tag holds the attribute. The Tag is
        /// read back in the second loop of InserirAtributosNaEntidade.
        /// </summary>
        private UIElement CriarCampoSelecaoDeModelo(AtributoModelo atributoModelo)
        {

            Grid grdContainerPasta = new Grid
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                Margin = new Thickness(20, 0, 20, 10),
                Tag = atributoModelo
            };
            // The first column keeps the default star width so the combo stretches; the next two
            // are set to Auto below.
            for (int i = 0; i < 3; i++)
                grdContainerPasta.ColumnDefinitions.Add(new ColumnDefinition());

            grdContainerPasta.ColumnDefinitions[1].Width = GridLength.Auto;
            grdContainerPasta.ColumnDefinitions[2].Width = GridLength.Auto;

            Button btnDiretorio = new Button
            {
                Style = Application.Current.Resources["MDButton"] as System.Windows.Style,
                Background = Application.Current.Resources["CorBotaoCinza"] as System.Windows.Media.SolidColorBrush,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Content = new MaterialDesignThemes.Wpf.PackIcon
                {
                    Kind = MaterialDesignThemes.Wpf.PackIconKind.FileFind,
                    Foreground = Application.Current.Resources["AzulEscuroCaseboard"] as System.Windows.Media.SolidColorBrush,
                    Height = 15,
                    Width = 15
                },
                FontWeight = FontWeights.Normal,
                Foreground = Brushes.White,
                Margin = new Thickness(5, 0, 0, 0)
            };

            // The button opens the read-only details window for the currently selected model.
            btnDiretorio.Click += BtnVisualizar_Click;

            // The helper's result is cast to ComboBox right after, so this path expects the model
            // attribute to render as a combo. Its SelectionChanged drives all model-dependent
            // loading.
            UIElement campoAtributo = AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement;
            (campoAtributo as FrameworkElement).Margin = new Thickness(0, 0, 10, 0);

            (campoAtributo as ComboBox).SelectionChanged += SelecaoModelos_SelectionChanged;

            grdContainerPasta.Children.Add(campoAtributo);
            grdContainerPasta.Children.Add(btnDiretorio);
            Grid.SetColumn(btnDiretorio, 0);
            // The second SetColumn overrides the first, so the button ends up in auto-width column
            // 2 and column 1 stays empty.
            Grid.SetColumn(btnDiretorio, 2);

            return grdContainerPasta;
        }

        /// <summary>
        /// Each item's Content is the model name and its Tag is the model id. The Tag is later
        /// turned back into an int with Convert.ToInt32 for WorkFlowBO.GetModeloWorkFlowPorID.
        /// </summary>
        private void CarregarListaDeModelosWorkFlow(EntidadeModelo entidadeModelo)
        {

            AtributoPadrao atributoPadrao = GestorHelper.ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");
            AtributoModelo atributoModelo = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadrao.NomeNoCaseboard);


            List<ComboBoxItem> lstItens = new List<ComboBoxItem>();

            // Yields id/name pairs; Key goes to Tag and Value to the visible text.
            foreach (KeyValuePair<int, string> item in GestorHelper.GetModelosDeFluxo(WorkFlowBO.GetNomeComIDModelosWorkflow(App.ConfiguracaoCaseboard.Conexao)))
            {
                lstItens.Add(new ComboBoxItem
                {
                    Content = item.Value,
                    Tag = item.Key
                });
            }

            (ObjetoVisualHelper.FindChild(stkModelo, atributoModelo.Nome, typeof(ComboBox)) as ComboBox).ItemsSource = lstItens;
        }

        /// <summary>
        /// Rebuilds the initial-field panel from the model's CamposIniciais, in that order. Names
        /// not found in the entity model are skipped. The Name attribute is routed to
        /// AplicarNomePadronizadoNoCampo so it can be prefilled.
        /// </summary>
        private void PreencherCamposNaTela(ModeloWorkFlow modeloSelecionado)
        {
            stkCampos.Children.Clear();

            AtributoPadrao atributoPadrao = _entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");

            foreach (string campo in modeloSelecionado.CamposIniciais)
            {
                // The field list stores attribute names, so each one is matched against the entity
                // model's Nome.
                AtributoModelo atributoModelo = _entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == campo);
                if (atributoModelo != null)
                {
                    // The Name field is still added to stkCampos by the helper; continue only
                    // avoids adding it a second time.
                    if (atributoModelo.Nome == atributoPadrao.NomeNoCaseboard)
                    {
                        AplicarNomePadronizadoNoCampo(atributoModelo, modeloSelecionado);
                        continue;
                    }
                    stkCampos.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement);
                }
            }

            // An empty field list asks whether to configure the fields now. Answering No or
            // cancelling the dialog leaves the placeholder and a Configurar button.
            // ValidarItensDeDadosDoCaso treats any placeholder as an invalid step.
            if (modeloSelecionado.CamposIniciais.Count.Equals(0))
            {
                MessageBoxResult msg = CbMessageBox.Show(Lang.Message("O_modelo_de_fluxo_selecionado_nao_possui_atributos_configurados_para_serem_preenchidos_no_inicio_do_caso_Deseja_configuralos_agora"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);

                if(msg == MessageBoxResult.No)
                {
                    stkCampos.Children.Add(new UCArrasteAqui(Lang.Label("Nenhum_atributo_configurado"), "AtributoEspecifico") { Height = 325 });
                    stkCampos.Children.Add(CriarBotaoConfigurarAtributosDeInicioDoCaso());
                    return;
                }


                // The dialog edits both the initial and final field lists; only a true result is
                // taken as accepted.
                ConfigurarCampos frmConfigurar = new ConfigurarCampos(modeloSelecionado.CamposIniciais, modeloSelecionado.CamposFinais);
                bool? r = frmConfigurar.ShowDialog();
                if (r != true)
                {
                    stkCampos.Children.Add(new UCArrasteAqui(Lang.Label("Nenhum_atributo_configurado"), "AtributoEspecifico") { Height = 325 });
                    stkCampos.Children.Add(CriarBotaoConfigurarAtributosDeInicioDoCaso());
                    return;
                }
                else
                {
                    modeloSelecionado.CamposIniciais = frmConfigurar.CamposIniciais;
                    modeloSelecionado.CamposFinais = frmConfigurar.CamposFinais;

                    // The edited model is serialized, encrypted with Crypto4sec, and stored as
                    // UTF-8 bytes of the cipher text. BtnConfigurarCampos_Click persists it the
                    // same way.
                    string conteudoCifrado = Crypto4sec.Cifrar(Serializador.SerializarWorkFlow(modeloSelecionado).ToString(), "CHAVE_DE_CIFRAGEM");

                    WorkFlowBO.AlterarBinarioDoModelo(Encoding.UTF8.GetBytes(conteudoCifrado), modeloSelecionado.IdBanco, App.UsuarioLogado, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);

                    // Recursing re-renders with the new list. If the user saved an empty list
                    // again, the prompt appears again.
                    PreencherCamposNaTela(modeloSelecionado);

                }

                
            }

        }

        /// <summary>
        /// Adds the Name field. When the model has AplicarPadrao set, the field is filled with
        /// IniciarCaso.GetNomePadronizado and disabled so the generated name cannot be edited.
        /// </summary>
        private void AplicarNomePadronizadoNoCampo(AtributoModelo atributoModelo, ModeloWorkFlow modeloSelecionado)
        {
            
            TextBox txb = AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as TextBox;
            stkCampos.Children.Add(txb);
            if (txb == null)
                return;
            if (!modeloSelecionado.AplicarPadrao)
                return;

            string nomePadronizado = IniciarCaso.GetNomePadronizado(modeloSelecionado);
            txb.Text = nomePadronizado;

            // A disabled TextBox still exposes Text, so InserirAtributosNaEntidade reads the
            // generated name like any other value.
            txb.IsEnabled = false;
        }

        /// <summary>
        /// Shown under the placeholder when no initial fields exist. Its click reopens the field
        /// configuration for the model selected in the combo.
        /// </summary>
        private Button CriarBotaoConfigurarAtributosDeInicioDoCaso()
        {
            Button btn = new Button
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                Style = Application.Current.Resources["MDButton"] as System.Windows.Style,
                Background = Application.Current.Resources["AzulEscuroCaseboard"] as System.Windows.Media.SolidColorBrush,
                Content = new TextBlock()
                {
                    Text = Lang.Label("Configurar"),
                    Foreground = Brushes.White,
                    FontWeight = FontWeights.Normal
                },
                Margin = new Thickness(0, 10, 0, 0)
            };


            btn.Click += BtnConfigurarCampos_Click;


            return btn;
        }

        /// <summary>
        /// Converts user groups to segmentation groups ordered by parent id, then by id. For
        /// example, (pai 0, id 5), (pai 2, id 7), (pai 0, id 2) come out as 2, 5, 7. Null or empty
        /// input returns null, not an empty collection.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<GrupoSegmentacao> GetGruposSegmentacao(System.Collections.ObjectModel.ObservableCollection<Grupo> gruposUsuarios)
        {
            System.Collections.ObjectModel.ObservableCollection<GrupoSegmentacao> grupos = new System.Collections.ObjectModel.ObservableCollection<GrupoSegmentacao>();

            if (gruposUsuarios == null || gruposUsuarios?.Count == 0)
                return null;

            foreach (Grupo grupo in gruposUsuarios.OrderBy(gr => gr.IDGrupoPai).ThenBy(gr => gr.GrupoID))
            {
                grupos.Add(new GrupoSegmentacao
                {
                    GrupoID = grupo.GrupoID,
                    GrupoNome = grupo.Nome,
                    GrupoPai = grupo.IDGrupoPai,
                    DataCriacao = grupo.DataCriacao,
                    UsuarioIDCriacao = grupo.UsuarioIDCriacao,
                    DataAlteracao = grupo.DataAlteracao,
                    UsuarioIDAlteracao = grupo.UsuarioIDAlteracao

                });
            }

            return grupos;
        }

        /// <summary>
        /// Marks the step valid with no checks.
        /// </summary>
        internal void ValidarConclusaoDeItem(MenuItemEtapa menuAnterior)
        {
            menuAnterior.ValidarItem();
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: a model must be selected, no
        /// placeholder may remain, then the field rules run.
        /// </summary>
        internal void ValidarItensDeDadosDoCaso(MenuItemEtapa menuAnterior)
        {
            if (!VerificaSePossuiModeloSelecionado())
            {
                menuAnterior.InvalidarItem(Lang.Message("Selecione_um_modelo_de_fluxo_para_preencher_a_lista_de_campos_do_caso"));
                return;
            }

            // The placeholder is only present when the model has no initial fields configured.
            if (!stkCampos.Children.OfType<UCArrasteAqui>().Count().Equals(0))
            {
                menuAnterior.InvalidarItem(Lang.Label("Nenhum_atributo_configurado"));
                return;
            }

            // If any attribute of the entity model is required, even one that is not in the
            // initial fields, the required-field path runs. Otherwise only the Name field is
            // checked.
            if (_entidadeModelo.Atributos.Any(atr => atr.Obrigatorio))
            {
                ValidarEntidadePelosCamposObrigatorios(menuAnterior);
            }
            else
            {
                ValidarEntidadePeloCampoNome(menuAnterior);
            }
            
        }

        /// <summary>
        /// Reads the first ComboBox in stkModelo's first child, the model grid built before any
        /// other field.
        /// </summary>
        private bool VerificaSePossuiModeloSelecionado()
        {
            if ((stkModelo.Children[0] as Grid).Children.OfType<ComboBox>().FirstOrDefault().SelectedItem == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the Name field matters here. If the entity model has no Name attribute or the field
        /// is not on screen, the method returns without changing the menu item. An empty name sets
        /// Aviso and the icon, not InvalidarItem.
        /// </summary>
        private void ValidarEntidadePeloCampoNome(MenuItemEtapa menuAnterior)
        {
            AtributoPadrao atributoPadrao = _entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
            AtributoModelo atributoModelo = ModeloHelper.GetAtributoModelo(_entidadeModelo, atributoPadrao.NomeNoCaseboard);
            if (atributoModelo == null)
                return;

            TextBox txbNome = stkCampos.Children.OfType<TextBox>().FirstOrDefault(x => (x.Tag as AtributoModelo).Nome == atributoModelo.Nome);
            if (txbNome == null)
                return;
            if (string.IsNullOrEmpty(txbNome.Text))
            {
                menuAnterior.Aviso = Lang.Message("O_campo_P0_precisa_ser_preenchido_obrigatoriamente_para_iniciar_o_caso", atributoModelo.NomeExibicao);
                menuAnterior.IconKind = PackIconKind.AircraftCancel;
                return;
            }
            menuAnterior.ValidarItem();
        }

        /// <summary>
        /// Reloads the selected model from the database by the combo's Tag id, then checks each
        /// initial field's control. It flags the step if any required one is empty.
        /// </summary>
        private void ValidarEntidadePelosCamposObrigatorios(MenuItemEtapa menuAnterior)
        {

            //Procura os campos obrigatorios pelo processo de iniciação do caso
            bool passouPorObrigatorio = false;
            ModeloWorkFlow modelo = WorkFlowBO.GetModeloWorkFlowPorID(Convert.ToInt32((((stkModelo.Children[0] as Grid).Children.OfType<ComboBox>().FirstOrDefault().SelectedItem as ComboBoxItem).Tag)), App.ConfiguracaoCaseboard.Conexao);
            foreach (string campo in GestorHelper.GetByteArrayModelo(modelo).CamposIniciais)
            {
                AtributoModelo atributoModelo = _entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == campo);
                // Controls are matched to attributes through their Tag, which the field helper
                // sets to the AtributoModelo.
                FrameworkElement campoCriado = stkCampos.Children.OfType<FrameworkElement>().FirstOrDefault(x => (x.Tag as AtributoModelo).Nome == campo);

                // A TextBox fails only when its text is empty and its attribute is required.
                if(campoCriado is TextBox)//chama se Texto do TextBox esta vazio, e ele for obrigatorio
                {
                    if (string.IsNullOrEmpty((campoCriado as TextBox).Text) && atributoModelo.Obrigatorio)
                        passouPorObrigatorio = true;
                }
                // Verifica se o checkBox foi selecionado ao menos uma vez
                if (campoCriado is CheckBox)
                {
                    // A CheckBox fails only while IsChecked is null (the indeterminate state); an
                    // unchecked box counts as filled.
                    if (!(campoCriado as CheckBox).IsChecked.HasValue && atributoModelo.Obrigatorio)
                        passouPorObrigatorio = true;

                }
                // Verifica se o item do combo box foi preenchido ao menos uma vez
                if (campoCriado is ComboBox)
                {
                    // A ComboBox fails when nothing is selected and its attribute is required.
                    if (((campoCriado) as ComboBox).SelectedItem == null && atributoModelo.Obrigatorio)
                        passouPorObrigatorio = true;

                }

            }

            // Se essa combinação passou por ao menos 1 atributo obrigatório, 
            // informa que os atributos obrigatórios precisam estar preenchidos
            if (passouPorObrigatorio)
            {
                menuAnterior.InvalidarItem(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."));
                return;
            }
            menuAnterior.ValidarItem();
        }

        /// <summary>
        /// Validates the first step: a model must be selected and the folder field must have text.
        /// If either control cannot be found, the method returns without marking the item either
        /// way.
        /// </summary>
        internal void ValidarItensDeModeloDeFLuxoEPasta(MenuItemEtapa menuAnterior)
        {
            AtributoPadrao atributoPadrao = GestorHelper.ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");
            AtributoModelo atributoModelo = ModeloHelper.GetAtributoModelo(_entidadeModelo, atributoPadrao.NomeNoCaseboard);


            ComboBox cbo = ObjetoVisualHelper.FindChild(stkModelo, atributoModelo.Nome, typeof(ComboBox)) as ComboBox;
            if (cbo == null)
                return;

            if (cbo.SelectedItem == null)
            {
                menuAnterior.InvalidarItem(Lang.Message("Selecione_um_modelo_para_continuar"));
                return;
            }

            atributoPadrao = GestorHelper.ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Pasta do Caso");
            atributoModelo = ModeloHelper.GetAtributoModelo(_entidadeModelo, atributoPadrao.NomeNoCaseboard);

            // The folder field is searched only inside stkModelo.Children[1], the second field
            // built in CriarCamposParaDefinicaoDeModeloEPastasDoCaso, cast to Grid.
            TextBox txt = ObjetoVisualHelper.FindChild(stkModelo.Children[1] as Grid, atributoModelo.Nome, typeof(TextBox)) as TextBox;
            if (txt == null)
                return;

            if (string.IsNullOrEmpty(txt.Text))
            {
                menuAnterior.InvalidarItem(Lang.Message("Selecione_uma_pasta_para_armazenar_os_arquivos_vinculados_ao_caso"));
                return;
            }


            menuAnterior.ValidarItem();


        }

        /// <summary>
        /// Creates the entity with the model's first icon, then saves it. It returns false if a
        /// required value is missing or the save leaves IdBanco at 0. Every later step needs that
        /// id. After that it writes user tasks, folders, item sequences, the main flow, subflows,
        /// dates, task rows, status and segmentation.
        /// </summary>
        internal bool IniciarNovoCaso()
        {
            Entidade entidadeCaso = new Entidade(_entidadeModelo, App.UsuarioLogado?.UsuarioID,_entidadeModelo.Icones[0]);
            if (!InserirAtributosNaEntidade(entidadeCaso))
                return false;

            #region Data Inicio caso

            AtributoPadrao atributoPadrao;
            AtributoModelo atributoModelo;
            DateTime dataInicioProcessamento;

            atributoPadrao = _entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Data Hora Início");
            atributoModelo = ModeloHelper.GetAtributoModelo(_entidadeModelo, atributoPadrao.NomeNoCaseboard);
            // The start-date field is optional; empty or missing means now. DateTime.Parse uses
            // the current culture and throws FormatException on unreadable text, which this method
            // does not catch.
            TextBox txt = ObjetoVisualHelper.FindChild(stkCampos, atributoModelo.Nome, typeof(TextBox)) as TextBox;

            if (txt != null && !string.IsNullOrEmpty(txt.Text))
                dataInicioProcessamento = DateTime.Parse(txt.Text);
            else
                dataInicioProcessamento = DateTime.Now;

            GestorHelper.SetDataDeInicioDoCaso(entidadeCaso, _entidadePadrao, dataInicioProcessamento, "Data Hora Início");

            #endregion

            // Records the operation type on the entity before it is written to the database.
            OperacoesCaseboardHelper.SetValorTipoDeOperacaoCaseboard(entidadeCaso, GestorHelper.GetEntidadePadrao(), "Gestor de Casos");

            // Any database error is only shown by GravarEntidadeNoBanco, so the IdBanco check
            // below is the only signal of failure.
            GravarEntidadeNoBanco(entidadeCaso);
            if (entidadeCaso.IdBanco == 0)
                return false;

            ModeloWorkFlow modeloSelecionado = GetModeloSelecionado();


            // Reloads the deserialized selected model so its sequence can be advanced after the
            // case row exists.
            GestorHelper.AtualizarSequenciaDeModelo(modeloSelecionado);


            // The user-to-task choices are saved against the new case id.
            ucSelecionarUsuarios.GravarTarefasPorUsuario(entidadeCaso.IdBanco, _entidadeModelo, _listaTarefasPorUsuario);

            // The raw folder text is read here. InserirAtributosNaEntidade may already have stored
            // it combined with the case name.
            string pastaRaiz = (stkModelo.Children[1] as Grid).Children.OfType<TextBox>().FirstOrDefault().Text;

            bool criarPastaEspecifica = (ObjetoVisualHelper.FindChild(stkModelo, "ckNomePasta", typeof(CheckBox)) as CheckBox).IsChecked.Value;

            IniciarCaso.CriarPastasDoCaso(modeloSelecionado, pastaRaiz, _listaSubFluxos, GestorHelper.GetAtributoDoCaso(entidadeCaso, "Nome"), criarPastaEspecifica);

            List<int> lstItensCriados = new List<int>();

            // Items are created from the main diagram's nodes only; subflow nodes have not yet
            // been merged at this point.
            foreach (BpmnNodeViewModel fluxo in _diagramaCaso.Nodes as NodeCollection)
                GestorHelper.CriarItensDeSequenciaDoFluxo(fluxo, entidadeCaso.IdBanco, _entidadeModelo, ucSelecionarUsuarios.ListaTarefas, lstItensCriados, null, null, _listaSubFluxos, 0);

            // The main flow is serialized before the merge below, so the stored main flow holds
            // only its own nodes.
            WorkFlowBO.InserirFluxoDoCaso(IniciarCaso.SerializarFluxoDoCaso(_diagramaCaso), entidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao);


            // Each subflow is stored under its node id, and its nodes are appended to
            // _diagramaCaso. The sequence preparation and the task loop below therefore see main
            // and subflow nodes together.
            foreach (KeyValuePair<int, (int id, SfDiagram subFluxo)> subFluxoCriado in _listaSubFluxos)
            {
                SfDiagram subFluxo = subFluxoCriado.Value.subFluxo;
                foreach (BpmnNodeViewModel node in subFluxo.Nodes as NodeCollection)
                    (_diagramaCaso.Nodes as NodeCollection).Add(node);

                byte[] buffer = IniciarCaso.SerializarFluxoDoCaso(subFluxo);
                WorkFlowBO.InserirSubFluxoDoCaso(entidadeCaso.IdBanco, subFluxoCriado.Value.id, buffer, App.ConfiguracaoCaseboard.Conexao);
            }


            DateTime dataPrevista = new DateTime();
            // The initial value is replaced through the out parameter with the forecast end
            // computed from the start date.
            IniciarCaso.PrepararSequenciaDoFluxo(dataInicioProcessamento, entidadeCaso.IdBanco, _diagramaCaso, out dataPrevista);



            IniciarCaso.InserirDataPrevistaDeFimDoCaso(dataPrevista, _entidadeModelo, entidadeCaso.IdBanco);


            // The node key's type decides which row is created: tasks with the case id, gateways
            // and subflows from their TarefaCaso. Nodes of any other type are skipped.
            foreach (BpmnNodeViewModel nodes in _diagramaCaso.Nodes as NodeCollection)
            {
                if (nodes.Key is TarefaWorkFlow)
                {
                    IniciarCaso.CriarTarefaNoBanco(nodes.Key as TarefaWorkFlow, entidadeCaso.IdBanco);
                }
                else if (nodes.Key is GatewayWorkFlow)
                {
                    IniciarCaso.CriarGatewayNoBanco((nodes.Key as GatewayWorkFlow).TarefaCaso);
                }
                else if(nodes.Key is SubFluxoWorkFlow)
                {
                    IniciarCaso.CriarSubfluxoNoBanco((nodes.Key as SubFluxoWorkFlow).TarefaCaso);
                }

            }

            // Every new case starts with status EmDia.
            WorkFlowBO.InserirStatusDoCaso(entidadeCaso.IdBanco, StatusCaso.EmDia, App.ConfiguracaoCaseboard.Conexao);

            // Segmentation is applied last, to the fully created case.
            ucSegmentacao.AplicarSegmentacaoConfigurada(entidadeCaso);

            return true;
        }

        /// <summary>
        /// Looks up existing entities by discriminators. A new entity with no match is inserted;
        /// otherwise the first match is updated through AlterarEntidade. An entity that already has
        /// an id but no match is left untouched.
        /// </summary>
        private void GravarEntidadeNoBanco(Entidade entidade)
        {
            try
            {
                List<Entidade> lstEntidade = EntidadeBO.RecuperaPelosDiscriminadores(entidade, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                if (entidade.IdBanco == 0)
                {
                    if (lstEntidade.Count == 0)
                    {
                        JObject jAtributos = entidade.GetJAtributos(); //carrega os atributos do objeto
                        EntidadeBO.Inserir(entidade, jAtributos, App.UsuarioLogado, Ferramenta.Workflow, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    }
                    else
                    {
                        AlterarEntidade(entidade, lstEntidade.First());                            
                    }   
                }
                else
                {
                    if(lstEntidade.Count == 0)
                        return;

                    AlterarEntidade(entidade, lstEntidade.First());
                }
            }
            catch (Exception Ex)
            {
                // Any failure is only shown to the user. IniciarNovoCaso then stops while the
                // IdBanco is still 0.
                CbMessageBox.Show(Ex.Message);
            }
        }

        /// <summary>
        /// The duplicate action follows the segmentation's checkin option. checkin* options pass
        /// the new entity as source, and bank* options swap the two. With any other option nothing
        /// is written and a new entity keeps IdBanco 0, so IniciarNovoCaso stops.
        /// </summary>
        private void AlterarEntidade(Entidade entidadeOrigem, Entidade entidadeBanco)
        {

            // Without configured parameters a default ParametrosCheckin is created, and its
            // default OpcaoCheckin picks the branch.
            if (ucSegmentacao.Parametros == null)
                ucSegmentacao.Parametros = new ParametrosCheckin();

            OpcoesCheckin opcao = ucSegmentacao.Parametros.OpcaoCheckin;

            if (opcao == OpcoesCheckin.checkinMesclar || opcao == OpcoesCheckin.checkinAtualizar || opcao == OpcoesCheckin.checkinSubstituir)
            {


                EntidadeBO.AlteraComAcoesParaRegistrosDuplicados(ucSegmentacao.Parametros.OpcaoCheckin, entidadeOrigem, entidadeBanco, App.UsuarioLogado, Ferramenta.Workflow, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                // The new entity takes the stored entity's id so the later steps write to that
                // record.
                entidadeOrigem.IdBanco = entidadeBanco.IdBanco;
            }
            else if (opcao == OpcoesCheckin.bancoMesclar || opcao == OpcoesCheckin.bancoAtualizar || opcao == OpcoesCheckin.bancoSubstituir)
            {

                // The stored id is read first: with the sides swapped the call may overwrite it.
                int idBanco = entidadeBanco.IdBanco;
                EntidadeBO.AlteraComAcoesParaRegistrosDuplicados(ucSegmentacao.Parametros.OpcaoCheckin, entidadeBanco, entidadeOrigem, App.UsuarioLogado, Ferramenta.Workflow, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                entidadeOrigem.IdBanco = idBanco;
            }
        }

        /// <summary>
        /// Fills the entity's attribute JSON from the initial fields, then from the model and
        /// folder fields, then sets the discriminator hash. It returns false at the first required
        /// field left empty, after showing a message and focusing that control.
        /// </summary>
        private bool InserirAtributosNaEntidade(Entidade entidadeCaso)
        {
            JObject jAtributos = entidadeCaso.GetJAtributos(); //carrega os atributos do objeto
            AtributoHelperSetParametros atributoHelperSetParametros = new AtributoHelperSetParametros
            {
                GerarHash = false,
                MascaraCustomizada = ""
            };

            ModeloWorkFlow modelo = GetModeloSelecionado();

            AtributoPadrao atributoPadrao = _entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
            string pasta = string.Empty;
            // Decides whether the folder value stored below becomes root folder plus case name.
            bool inserirNomeDaPasta = (ObjetoVisualHelper.FindChild(stkModelo, "ckNomePasta", typeof(CheckBox)) as CheckBox).IsChecked.Value;

            foreach (string campo in modelo.CamposIniciais)
            {
                AtributoModelo atributoModeloCampoAtual = _entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == campo);
                
                if (atributoModeloCampoAtual != null)
                {
                    atributoHelperSetParametros.AtributoModelo = atributoModeloCampoAtual;
                    

                    FrameworkElement campoAtributo = stkCampos.Children.OfType<FrameworkElement>().FirstOrDefault(x => (x.Tag as AtributoModelo).Nome == campo);

                    // The Name field's text is captured as the subfolder name. If Name is not
                    // among the initial fields, pasta stays empty, and Path.Combine(root, "")
                    // returns root unchanged.
                    if (atributoModeloCampoAtual.Nome == atributoPadrao.NomeNoCaseboard)
                    {
                        if(inserirNomeDaPasta)
                        pasta = (campoAtributo as TextBox).Text;
                    }

                    // For a TextBox, its text is the value written for the attribute in its Tag.
                    if (campoAtributo is TextBox)
                    {
                        atributoHelperSetParametros.AtributoModelo = (campoAtributo as TextBox).Tag as AtributoModelo;
                        atributoHelperSetParametros.ValorAtributo = (campoAtributo as TextBox).Text;

                        if (atributoHelperSetParametros.AtributoModelo.Obrigatorio && String.IsNullOrEmpty(atributoHelperSetParametros.ValorAtributo))
                        {
                            CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                            
                            (campoAtributo as TextBox).Focus();
                            return false;
                        }
                        else
                            AtributoHelper.SetValorAtributo(jAtributos, atributoHelperSetParametros);
                    }
                    else if (campoAtributo is ComboBox)
                    {
                        atributoHelperSetParametros.AtributoModelo = (campoAtributo as ComboBox).Tag as AtributoModelo;
                        // The combo's displayed Text is stored, not the selected item's Tag.
                        atributoHelperSetParametros.ValorAtributo = (campoAtributo as ComboBox).Text;

                        if (atributoHelperSetParametros.AtributoModelo.Obrigatorio && String.IsNullOrEmpty(atributoHelperSetParametros.ValorAtributo))
                        {
                            CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                            (campoAtributo as ComboBox).Focus();
                            return false;
                        }
                        else
                            AtributoHelper.SetValorAtributo(jAtributos, atributoHelperSetParametros);


                    }
                    else if (campoAtributo is CheckBox)
                    {

                        // Only a checkbox with a definite value is written, as "True" or "False"
                        // from bool.ToString.
                        if ((campoAtributo as CheckBox).IsChecked != null)
                        {
                            atributoHelperSetParametros.AtributoModelo = (campoAtributo as CheckBox).Tag as AtributoModelo;
                            atributoHelperSetParametros.ValorAtributo = (campoAtributo as CheckBox).IsChecked.HasValue ? (campoAtributo as CheckBox).IsChecked.GetValueOrDefault().ToString() : null;

                            if (atributoHelperSetParametros.AtributoModelo.Obrigatorio)
                            {
                                if ((campoAtributo as CheckBox).IsChecked == null)
                                {
                                    CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                                    (campoAtributo as CheckBox).Focus();
                                    return false;
                                }
                            }
                            AtributoHelper.SetValorAtributo(jAtributos, atributoHelperSetParametros);
                        }
                    }







                }
            }


            // Second pass over stkModelo: the folder checkbox is skipped and every other child is
            // treated as a Grid whose Tag is its attribute.
            foreach (FrameworkElement campo in stkModelo.Children.OfType<FrameworkElement>())
            {
                if (campo is CheckBox) continue;
                AtributoModelo atributoModeloCheckin = campo.Tag as AtributoModelo;
                atributoHelperSetParametros.AtributoModelo = atributoModeloCheckin;

                //entra se o atributo eh do modelo workflow
                if ((campo as Grid).Children.OfType<ComboBox>().FirstOrDefault() != null)
                {
                    // The value comes from the first child, the model grid, and stores the model
                    // id from the item's Tag as text.
                    ComboBox combo = (stkModelo.Children[0] as Grid).Children.OfType<ComboBox>().FirstOrDefault();
                    atributoHelperSetParametros.ValorAtributo = ((combo.SelectedItem as ComboBoxItem).Tag).ToString();
                }
                else
                {
                    TextBox txtResposta = (campo as Grid).Children.OfType<TextBox>().FirstOrDefault();
                    // The folder TextBox's own Tag replaces the grid's Tag as the attribute being
                    // set.
                    atributoHelperSetParametros.AtributoModelo = txtResposta.Tag as AtributoModelo;
                    atributoHelperSetParametros.ValorAtributo = txtResposta.Text;
                    if (inserirNomeDaPasta)
                    {
                        // With a root of Casos and a case named Caso 12, the stored value is Casos
                        // combined with Caso 12 under the platform's path separator.
                        atributoHelperSetParametros.ValorAtributo = Path.Combine(txtResposta.Text, pasta);
                    }

                }

                AtributoHelper.SetValorAtributo(jAtributos, atributoHelperSetParametros);
            }


            AtributoHelperGetParametros atributoHelperGetParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeCaso.EntidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeCaso)
            };

            // The discriminator hash is computed after every value is set, so it reflects the
            // final attributes.
            AtributoHelper.SetHashDiscriminadores(jAtributos, atributoHelperGetParametros);

            // Writes the completed JSON back into the entity before it is saved.
            entidadeCaso.SetJAtributos(jAtributos, true);

            return true;
        }

        /// <summary>
        /// Fetches the selected model row by the combo's Tag id and deserializes its binary
        /// content. This throws if nothing is selected.
        /// </summary>
        private ModeloWorkFlow GetModeloSelecionado()
        {
            return GestorHelper.GetByteArrayModelo(WorkFlowBO.GetModeloWorkFlowPorID(Convert.ToInt32((((stkModelo.Children[0] as Grid).Children.OfType<ComboBox>().FirstOrDefault().SelectedItem as ComboBoxItem).Tag)), App.ConfiguracaoCaseboard.Conexao));

        }

        /// <summary>
        /// Builds the first-step fields, fills the model list and shows the first step. Any
        /// exception is shown in a message box instead of propagating.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                CriarCamposParaDefinicaoDeModeloEPastasDoCaso();

                //Preenche o COmboBox com os modelos
                CarregarListaDeModelosWorkFlow(_entidadeModelo);


                VisualizarDefinicaoDeModeloEPastas();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Resets the diagram, subflows and task list before rebuilding, so a new model selection
        /// discards the previous model's state. A null model leaves everything cleared.
        /// </summary>
        private void CarregarListaDeSelecaoDeUsuariosParaTarefas(ModeloWorkFlow modeloWorkFlow)
        {
            _listaTarefasPorUsuario.Clear();
            _listaSubFluxos.Clear();
            _diagramaCaso = null;

            List<TarefaUsuarios> lstTarefasDeUsuario = new List<TarefaUsuarios>();

            if (modeloWorkFlow != null)
            {

                _diagramaCaso = GestorHelper.MontarEstruturaDoModeloWorkFlow(modeloWorkFlow);


                if ((_diagramaCaso.Nodes as NodeCollection).Any(x => (x as BpmnNodeViewModel).Key is SubFluxoWorkFlow))
                {

                    // Each model subflow is renumbered starting from the running maximum id, which
                    // then grows. For example, if the main flow's max is 10 and the first subflow
                    // reaches 14 after reordering, the next subflow starts from 14.
                    int maiorIdUsado = GestorHelper.GetMaiorIDUsadoNoFluxo(_diagramaCaso.Nodes as NodeCollection);

                    // Only subflows defined by a model are expanded. IdModelo.Value throws if such
                    // a node has no model id.
                    foreach (SubFluxoWorkFlow item in (_diagramaCaso.Nodes as NodeCollection).Where(x => x.Key is SubFluxoWorkFlow).Select(x => x.Key as SubFluxoWorkFlow).Where(x => x.DefinicaoSubfluxo == DefinicaoSubfluxo.Modelo))
                    {
                        SfDiagram fluxo = GestorHelper.MontarEstruturaDoModeloWorkFlow(WorkFlowBO.GetModeloWorkFlowPorID(item.IdModelo.Value, App.ConfiguracaoCaseboard.Conexao));
                        GestorHelper.ReordenarTarefasDoFluxo(fluxo, maiorIdUsado);
                        maiorIdUsado = Math.Max(maiorIdUsado, GestorHelper.GetMaiorIDUsadoNoFluxo(fluxo.Nodes as NodeCollection));
                        foreach (BpmnNodeViewModel nodes in fluxo.Nodes as NodeCollection)
                            GestorHelper.CriarItensDeSelecaoDasTarefasParaUsuario(nodes, lstTarefasDeUsuario, _listaTarefasPorUsuario, item.Nome);
                        _listaSubFluxos.Add(item.IdModelo.Value, (item.Id, fluxo));
                    }
                }



                foreach (BpmnNodeViewModel nodes in _diagramaCaso.Nodes as NodeCollection)
                    GestorHelper.CriarItensDeSelecaoDasTarefasParaUsuario(nodes, lstTarefasDeUsuario, _listaTarefasPorUsuario, "");


                // All collected tasks, from subflows first and then the main flow, feed the
                // user-selection control.
                ucSelecionarUsuarios.CarregarListaDeSelecaoDeUsuarios(lstTarefasDeUsuario);
            }
        }


        /// <summary>
        /// Shows the details of the model selected in the combo, or a warning if none is selected.
        /// </summary>
        private void BtnVisualizar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AtributoPadrao atributoPadrao = GestorHelper.ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");
                AtributoModelo atributoModelo = ModeloHelper.GetAtributoModelo(_entidadeModelo, atributoPadrao.NomeNoCaseboard);


                ComboBox cbo = ObjetoVisualHelper.FindChild(stkModelo, atributoModelo.Nome, typeof(ComboBox)) as ComboBox;
                if (cbo == null)
                    return;

                if (cbo.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_modelo_para_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                DetalhesModelo frm = new DetalhesModelo(WorkFlowBO.GetModeloWorkFlowPorID(Convert.ToInt32(((cbo.SelectedItem as ComboBoxItem).Tag)), App.ConfiguracaoCaseboard.Conexao));
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The diagram and user list are loaded before the fields, and the first rendered field
        /// gets focus. A cleared selection does nothing, so the previous model's state stays.
        /// </summary>
        private void SelecaoModelos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if ((sender as ComboBox).SelectedItem == null)
                    return;

                ModeloWorkFlow modeloWorkFlow = WorkFlowBO.GetModeloWorkFlowPorID(Convert.ToInt32((((sender as ComboBox).SelectedItem as ComboBoxItem).Tag)), App.ConfiguracaoCaseboard.Conexao);
                //Preenche as informações de usuários que participarão das tarefas
                CarregarListaDeSelecaoDeUsuariosParaTarefas(modeloWorkFlow);

                //preenchem campos iniciais de acordo com os modelos
                PreencherCamposNaTela(modeloWorkFlow);
                stkCampos.Children.OfType<FrameworkElement>().FirstOrDefault()?.Focus();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Reloads the selected model, lets the user edit its field lists, saves it encrypted like
        /// PreencherCamposNaTela does, and re-renders. Cancelling leaves everything as it was.
        /// </summary>
        private void BtnConfigurarCampos_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                //Monta a estrutura para a tela
                ModeloWorkFlow modeloWorkFlow = WorkFlowBO.GetModeloWorkFlowPorID(Convert.ToInt32((((stkModelo.Children[0] as Grid).Children.OfType<ComboBox>().FirstOrDefault().SelectedItem as ComboBoxItem).Tag)), App.ConfiguracaoCaseboard.Conexao);

                //Dessirializa o campo ByteArray para o modeloWorkFlow
                modeloWorkFlow = GestorHelper.GetByteArrayModelo(modeloWorkFlow);


                ConfigurarCampos frmConfigurar = new ConfigurarCampos(modeloWorkFlow.CamposIniciais, modeloWorkFlow.CamposFinais);
                bool? r = frmConfigurar.ShowDialog();
                if (r != true)
                    return;

                modeloWorkFlow.CamposIniciais = frmConfigurar.CamposIniciais;
                modeloWorkFlow.CamposFinais = frmConfigurar.CamposFinais;

                // Same serialize, encrypt and UTF-8 steps as the save in PreencherCamposNaTela, so
                // both paths store the model binary in one format.
                string conteudoCifrado = Crypto4sec.Cifrar(Serializador.SerializarWorkFlow(modeloWorkFlow).ToString(), "CHAVE_DE_CIFRAGEM");

                WorkFlowBO.AlterarBinarioDoModelo(Encoding.UTF8.GetBytes(conteudoCifrado), modeloWorkFlow.IdBanco, App.UsuarioLogado, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);

                PreencherCamposNaTela(modeloWorkFlow);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }




    }
}
