/*
 * Runs a case dashboard with four parts: a search form built from an entity model, a grid of
 * search results, case grids with nested task grids and Gantt charts, and rich-text case details.
 * On load, CarregarTelaDePesquisaDeCasos stores the model in _entidadeModelo and builds the search
 * fields into stkCamposPesquisa, and CarregarListaDeModelosWorkFlow then fills the workflow-model
 * combo among those fields. btnPesquisar_Click reads the fields back into a new Entidade's JSON,
 * runs the query and binds the results to dtPesquisaCasos. Selecting a case in either case grid
 * reloads that case by its database ID and writes its visible attributes into a RichTextBox. Every
 * handler catches exceptions and shows the message in CbMessageBox instead of letting them
 * propagate.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Controls.Gantt;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCDashboardCasos : System.Windows.Controls.UserControl
    {
        
        public UCDashboardCasos()
        {
            this.InitializeComponent();                                    
        }
        /// <summary>
        /// Binds the nested task grid to the row's tasks sorted by DataInicio; for example, tasks
        /// starting on the 10th, 3rd and 7th appear as 3rd, 7th, 10th. The row's DataContext must
        /// be a CasosDataGrid; any other DataContext throws in the cast and is reported in the
        /// message box.
        /// </summary>
        private void SfDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                (sender as Syncfusion.UI.Xaml.Grid.SfDataGrid).ItemsSource = ((CasosDataGrid)(sender as FrameworkElement).DataContext).TarefasCaso.OrderBy(x => x.DataInicio);                
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Fills the scale combo with four schedule types and stores each ScheduleType in the
        /// item's Tag, where cbScheduleGantt_SelectionChanged_1 reads it back.
        /// </summary>
        private void cbScheduleGantt_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The list order sets the indexes: Day 0, Month 1, Week 2, Year 3, so
                // SelectedIndex 2 starts on WeekWithDays. Setting SelectedIndex raises
                // SelectionChanged, which applies that scale to the sibling Gantt.
                List<System.Windows.Controls.ComboBoxItem> listaScheduleType = new List<System.Windows.Controls.ComboBoxItem>
                {
                    new ComboBoxItem { Content = Lang.Label("Dia_com_Horas"), Tag = ScheduleType.DayWithHours },
                    new ComboBoxItem { Content = Lang.Label("Mes_com_Dias"), Tag = ScheduleType.MonthWithDays },
                    new ComboBoxItem { Content = Lang.Label("Semana_com_Dias"), Tag = ScheduleType.WeekWithDays },
                    new ComboBoxItem { Content = Lang.Label("Ano_com_Meses"), Tag = ScheduleType.YearWithMonths }
                };
                (sender as System.Windows.Controls.ComboBox).ItemsSource = listaScheduleType;
                (sender as System.Windows.Controls.ComboBox).SelectedIndex = 2;
            }
            catch (Exception exc)
            {

                CbMessageBox.Show(exc.Message);
            }



        }

        /// <summary>
        /// Maps property names on the bound items to Gantt fields: Nome is the task name, SubItems
        /// the children, DataInicio and DataFim the start and finish. The mapping is assigned
        /// before ItemsSource so items are read with these names.
        /// </summary>
        private void GanttControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                (sender as GanttControl).TaskAttributeMapping = new TaskAttributeMapping { TaskNameMapping = "Nome", ChildMapping = "SubItems", StartDateMapping = "DataInicio", FinishDateMapping = "DataFim" };
                // The row's case is the inherited DataContext; a later load keeps the first binding.
                if (!((sender as FrameworkElement).DataContext is CasosDataGrid casoLinha)) return;
                (sender as GanttControl).DataContext = casoLinha.GanttCaso;
                (sender as GanttControl).ItemsSource = casoLinha.ItemsGantt;
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }

        }

        /// <summary>
        /// Keeps the case grid from consuming wheel scrolling. The preview event is marked handled
        /// and a plain MouseWheel event is raised on the grid's logical parent, so an enclosing
        /// scroll container scrolls instead. The Handled check stops an event that is already
        /// handled from being processed again.
        /// </summary>
        private void dtCasos_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            try
            {
                if (!e.Handled)
                {
                    e.Handled = true;
                    // Carries over device, timestamp and delta, so the parent scrolls by the same
                    // amount, such as 120 per wheel notch. If the grid has no UIElement parent,
                    // RaiseEvent throws and the error is shown.
                    var eventArg = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                    eventArg.RoutedEvent = UIElement.MouseWheelEvent;
                    eventArg.Source = sender;
                    var parent = ((Syncfusion.UI.Xaml.Grid.SfDataGrid)sender).Parent as UIElement;
                    parent.RaiseEvent(eventArg);
                }
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Gestor_de_Caso"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
            
        }
        /// <summary>
        /// Finds the first GanttControl among the combo's siblings in its parent Grid and gives it
        /// the ScheduleType stored in the selected item's Tag. A Tag that matches none of the four
        /// cases leaves the scale unchanged. If no Gantt sibling exists, the assignment throws and
        /// the error is shown.
        /// </summary>
        private void cbScheduleGantt_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                GanttControl gantt = ((sender as System.Windows.Controls.ComboBox).Parent as Grid).Children.OfType<GanttControl>().FirstOrDefault();
                if ((sender as System.Windows.Controls.ComboBox).SelectedItem != null)
                {
                    switch (((sender as System.Windows.Controls.ComboBox).SelectedItem as ComboBoxItem).Tag)
                    {
                        case ScheduleType schedule when schedule == ScheduleType.DayWithHours:
                            {
                                gantt.ScheduleType = ScheduleType.DayWithHours;
                                break;
                            }
                        case ScheduleType schedule when schedule == ScheduleType.MonthWithDays:
                            {
                                gantt.ScheduleType = ScheduleType.MonthWithDays;
                                break;
                            }
                        case ScheduleType schedule when schedule == ScheduleType.WeekWithDays:
                            {
                                gantt.ScheduleType = ScheduleType.WeekWithDays;
                                break;
                            }
                        case ScheduleType schedule when schedule == ScheduleType.YearWithMonths:
                            {
                                gantt.ScheduleType = ScheduleType.YearWithMonths;
                                break;
                            }
                    }

                }
            }
            catch (Exception exc)
            {

                CbMessageBox.Show(exc.Message);
            }



        }
        /// <summary>
        /// Opens the row's case window modally. ShowDialog blocks, so the ancestor
        /// DashBoardWorkFlow reloads its cases only after the window closes, and the reload picks
        /// up changes made there. If the control is not inside a DashBoardWorkFlow, nothing is
        /// reloaded.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var resultado = (sender as System.Windows.Controls.Button).DataContext as CasosDataGrid;
                if (resultado == null)
                {
                    return;
                }
                var janela = new JanelaCaso(resultado.CasoWorkFlow, resultado.Nome);
                janela.ShowDialog();
                DashBoardWorkFlow dash = ObjetoVisualHelper.LocalizarParent<DashBoardWorkFlow>(this);
                if (dash != null)
                {
                    dash.CarregarDadosCasos();
                }
            }
            catch (Exception exc)
            {

                CbMessageBox.Show(exc.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Builds a one-item context menu for the selected task and opens it at once.
        /// Right-clicking with no selection does nothing. The selected item is passed to CriarItem
        /// because AbrirDetalhesItemSelecionado_Click reads the task from the MenuItem's Tag.
        /// </summary>
        private void SfDataGrid_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                Syncfusion.UI.Xaml.Grid.SfDataGrid dtGrid = sender as Syncfusion.UI.Xaml.Grid.SfDataGrid;
                if (dtGrid.SelectedItem == null)
                {
                    return;
                }
                TarefaCaso item = dtGrid.SelectedItem as TarefaCaso;

                System.Windows.Controls.ContextMenu menuContexto = ContextMenuHelper.CriarMenuDeContexto();
                ContextMenuHelper.CriarItem(Lang.Label("Ver_Detalhes"), menuContexto, "WorkFlow_Cor", new RoutedEventHandler(AbrirDetalhesItemSelecionado_Click), item);
                menuContexto.IsOpen = true;
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }
        /// <summary>
        /// For a Subfluxo task, opens a non-modal details window centred on the screen. Tarefa
        /// nodes and any other node type open nothing. A Tag that is not a TarefaCaso makes item
        /// null, and reading Tipo throws into the message box.
        /// </summary>
        private void AbrirDetalhesItemSelecionado_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = (sender as System.Windows.Controls.MenuItem).Tag as TarefaCaso;
                switch (item.Tipo)
                {
                    case TipoNode.Subfluxo:
                        {
                            var janelaDetalhes = new DetalhesSubfluxo(item);
                            janelaDetalhes.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            janelaDetalhes.Show();
                            break;
                        }
                    case TipoNode.Tarefa:
                        {                           
                            break;
                        }
                }
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sizes the diagram to its first swimlane. The lane's offset is set to half its unit size,
        /// and the single page and control height follow the lane. For a lane of 800 by 400: offset
        /// (400, 200), page 800 by 400, height 430. Without a first swimlane, FirstOrDefault is
        /// null and the cast member access throws; nothing here catches it.
        /// </summary>
        private void RedimensionarDiagrama(Syncfusion.UI.Xaml.Diagram.SfDiagram diagrama)
        {
            ((Syncfusion.UI.Xaml.Diagram.NodeViewModel)(diagrama.Swimlanes as Syncfusion.UI.Xaml.Diagram.SwimlaneCollection).FirstOrDefault()).OffsetX = ((Syncfusion.UI.Xaml.Diagram.NodeViewModel)(diagrama.Swimlanes as Syncfusion.UI.Xaml.Diagram.SwimlaneCollection).FirstOrDefault()).UnitWidth / 2;
            ((Syncfusion.UI.Xaml.Diagram.NodeViewModel)(diagrama.Swimlanes as Syncfusion.UI.Xaml.Diagram.SwimlaneCollection).FirstOrDefault()).OffsetY = ((Syncfusion.UI.Xaml.Diagram.NodeViewModel)(diagrama.Swimlanes as Syncfusion.UI.Xaml.Diagram.SwimlaneCollection).FirstOrDefault()).UnitHeight / 2;
            diagrama.PageSettings.MultiplePage = false;
            diagrama.PageSettings.PageHeight = ((Syncfusion.UI.Xaml.Diagram.NodeViewModel)(diagrama.Swimlanes as Syncfusion.UI.Xaml.Diagram.SwimlaneCollection).FirstOrDefault()).UnitHeight;
            diagrama.PageSettings.PageWidth = ((Syncfusion.UI.Xaml.Diagram.NodeViewModel)(diagrama.Swimlanes as Syncfusion.UI.Xaml.Diagram.SwimlaneCollection).FirstOrDefault()).UnitWidth;
            diagrama.Height = ((Syncfusion.UI.Xaml.Diagram.NodeViewModel)(diagrama.Swimlanes as Syncfusion.UI.Xaml.Diagram.SwimlaneCollection).FirstOrDefault()).UnitHeight + 30;
        }
        /// <summary>
        /// Model of the case entity, set by CarregarTelaDePesquisaDeCasos during load. Searching
        /// and filling the workflow-model list both dereference it, so it must be loaded first.
        /// </summary>
        private EntidadeModelo _entidadeModelo { get; set; }
        /// <summary>
        /// Creates an empty search entity from the model, the logged-in user's ID and the model's
        /// first icon. It copies the typed field values into it, sets the operation type, queries
        /// and shows the results. The icon index throws if the model has no icons, and WaitCursor
        /// is disposed when the using block exits, including on exceptions.
        /// </summary>
        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Entidade entidade = new Entidade(_entidadeModelo, App.UsuarioLogado?.UsuarioID, _entidadeModelo.Icones[0]);
                using (new WaitCursor(TipoCursor.Caseboard))
                {
                    //filtra entidade para pesquisa
                    InserirAtributosNaEntidade(entidade, stkCamposPesquisa);

                    //seta operação
                    _solrezo.Caseboard.Entities.EntidadePadrao entidadePadrao = GestorHelper.GetEntidadePadrao();
                    // The operation type has to be set on the entity before
                    // PreencherResultadoDaPesquisa sends it to EntidadeBO.
                    OperacoesCaseboardHelper.SetValorTipoDeOperacaoCaseboard(entidade, entidadePadrao, "Gestor de Casos");

                    //pesquisa
                    PreencherResultadoDaPesquisa(entidade);
                }
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Opens the case from the current search-result row in a non-modal window; unlike
        /// Button_Click, nothing is reloaded afterwards. With no current row, the cast yields null
        /// and reading EntidadeCaso throws into the message box.
        /// </summary>
        private void BotaoAbrirCasoPesquisa_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var itemSelecionado = (CasoPesquisa)dtPesquisaCasos.CurrentItem;
                JanelaCaso janela = new JanelaCaso(itemSelecionado.EntidadeCaso, GestorHelper.ItemPadrao, itemSelecionado.Nome);

                janela.Show();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }
        /// <summary>
        /// Queries the entities whose attributes match the filled-in search entity and wraps each
        /// one in a CasoPesquisa for the grid. The splash is replaced by the grid even when the
        /// query returns nothing, so an empty result shows an empty grid.
        /// </summary>
        private void PreencherResultadoDaPesquisa(Entidade entidade)
        {
           List<Entidade> resultados =  EntidadeBO.BuscaEntidadesPelosAtributos(entidade, App.Modelo, App.UsuarioLogado, App.IPMaquina, Ferramenta.Workflow, App.ConfiguracaoCaseboard.Conexao);
            ObservableCollection<CasoPesquisa> lista = new ObservableCollection<CasoPesquisa>();
            foreach (Entidade e in resultados)
            {
                var caso = new CasoPesquisa(e);
                if(caso != null)
                {
                    lista.Add(caso);
                }
            }            
            // Clearing ItemsSource first makes the grid release the previous result collection
            // before the new one is bound.
            dtPesquisaCasos.ItemsSource = null;
            dtPesquisaCasos.ItemsSource = lista;
            MostrarListaDeResultados();
        }

        private void MostrarListaDeResultados()
        {
            grdSplash.Visibility = Visibility.Collapsed;            
            dtPesquisaCasos.Visibility = Visibility.Visible;            
        }
        /// <summary>
        /// Inverse of MostrarListaDeResultados: the splash is shown again and the results grid is
        /// hidden.
        /// </summary>
        private void EsconderListaDeResultados()
        {
            grdSplash.Visibility = Visibility.Visible;
            dtPesquisaCasos.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Order matters: the case search screen sets _entidadeModelo and builds the fields that
        /// CarregarListaDeModelosWorkFlow searches. An exception in any step skips the steps after
        /// it.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                CarregarTelaDePesquisaDeCasos();
                CarregarTelaDePesquisaDeArquivos();
                CarregarListaDeModelosWorkFlow(_entidadeModelo);
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
            
        }
        private void CarregarTelaDePesquisaDeArquivos()
        {
            // The file search control gets its model before CarregarTelaDePesquisa builds its
            // screen from it.
            ucPesquisaArquivos.ObjetoModelo = ArquivoCasoHelper.EntidadeModelo;
            ucPesquisaArquivos.CarregarTelaDePesquisa();
        }
        /// <summary>
        /// Locates the "Modelo" attribute of the default "Caso" entity and resolves it in the given
        /// model by NomeNoCaseboard. It then finds the search combo named after that attribute and
        /// lists the workflow models in it, with the name as content and the key in Tag.
        /// InserirAtributosNaEntidade later sends that Tag instead of the displayed text. A missing
        /// entity, attribute or combo throws a null reference.
        /// </summary>
        private void CarregarListaDeModelosWorkFlow(EntidadeModelo entidadeModelo)
        {
            AtributoPadrao atributoModelo = GestorHelper.ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso")
              .Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");
            AtributoModelo atr = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoModelo.NomeNoCaseboard);
            List<ComboBoxItem> comboItemCollection2 = new List<ComboBoxItem>();
            foreach (var item in BLL.WorkFlowBO.GetNomeComIDModelosWorkflow(App.ConfiguracaoCaseboard.Conexao))
            {
                comboItemCollection2.Add(new ComboBoxItem { Content = item.Value, Tag = item.Key });
            }
            (ObjetoVisualHelper.FindChild(stkCamposPesquisa, atr.Nome, typeof(ComboBox)) as ComboBox).ItemsSource = comboItemCollection2;
        }
        /// <summary>
        /// Loads the case-manager model into _entidadeModelo, shows its first icon and rebuilds the
        /// search fields from it.
        /// </summary>
        private void CarregarTelaDePesquisaDeCasos()
        {
            _entidadeModelo = GestorHelper.GetEntidadeModeloGestorDeCasos();
            imgIcone.Source = IconeHelper.GetIcone(_entidadeModelo.Icones[0]);
            PreencherTelaDeAtributos();
        }
        /// <summary>
        /// Rebuilds the search panel with one field per model attribute, followed by the default
        /// entity attributes, and gives each field margins of 20 on the sides and 10 below. Each
        /// child must be a FrameworkElement, or the margin loop throws.
        /// </summary>
        private void PreencherTelaDeAtributos()
        {
            stkCamposPesquisa.Children.Clear();
            foreach (AtributoModelo atributo in _entidadeModelo.Atributos)
            {
                stkCamposPesquisa.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributo, TipoObjeto.Entidade) as UIElement);
            }
            foreach (AtributoModelo atributo in AtributoHelper.GetAtributosPadraoEntidade(true, true))
            {
                stkCamposPesquisa.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributo, TipoObjeto.Entidade) as UIElement);
            }
            foreach (FrameworkElement element in stkCamposPesquisa.Children)
            {
                element.Margin = new Thickness(20, 0, 20, 10);
            }
            // The layout pass lets the newly added fields accept focus. First() throws if the
            // panel ended up with no fields.
            stkCamposPesquisa.UpdateLayout();            
            //foca no primeiro
            stkCamposPesquisa.Children.OfType<UIElement>().First().Focus();
        }
        /// <summary>
        /// Copies each search field into the entity's JSON; text boxes, combos and check boxes
        /// carry their AtributoModelo in Tag. The Modelo combo stores its selected item's Tag, so a
        /// combo showing a model whose key is 12 stores "12". Check boxes in the indeterminate
        /// state are skipped. Exceptions are shown and swallowed here, so btnPesquisar_Click still
        /// searches with whatever was filled.
        /// </summary>
        private void InserirAtributosNaEntidade(Entidade entidade, System.Windows.Controls.StackPanel stack)
        {
            try
            {
                AtributoPadrao atributoModelo = GestorHelper.ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso")
                  .Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");
                JObject json = entidade.GetJAtributos();
                AtributoHelperSetParametros setParametros = new AtributoHelperSetParametros
                {
                    MascaraCustomizada = string.Empty,
                    GerarHash = false,
                };
                // setParametros is reused across fields; each branch overwrites AtributoModelo and
                // ValorAtributo before writing, so values do not carry over between fields.
                foreach (var control in stack.Children)
                {
                    if (control is System.Windows.Controls.TextBox)
                    {                                         
                        setParametros.AtributoModelo = (control as System.Windows.Controls.TextBox).Tag as AtributoModelo;                        
                        setParametros.ValorAtributo = (control as System.Windows.Controls.TextBox).Text;
                        AtributoHelper.SetValorAtributo(json, setParametros);

                    }
                    else if (control is System.Windows.Controls.ComboBox)
                    {
                        setParametros.AtributoModelo = (control as System.Windows.Controls.ComboBox).Tag as AtributoModelo;                        
                        setParametros.ValorAtributo = (control as System.Windows.Controls.ComboBox).Text;
                        if (setParametros.AtributoModelo.Nome == atributoModelo.NomeNoCaseboard)
                            if((control as System.Windows.Controls.ComboBox).SelectedItem != null)
                                setParametros.ValorAtributo = ((control as System.Windows.Controls.ComboBox).SelectedItem as ComboBoxItem).Tag.ToString();
                        AtributoHelper.SetValorAtributo(json, setParametros);
                    }
                    else if (control is System.Windows.Controls.CheckBox)
                    {
                        if ((control as System.Windows.Controls.CheckBox).IsChecked != null)
                        {                            
                            setParametros.AtributoModelo = (control as System.Windows.Controls.CheckBox).Tag as AtributoModelo;
                            setParametros.ValorAtributo = ((System.Windows.Controls.CheckBox)control).IsChecked.HasValue? ((System.Windows.Controls.CheckBox)control).IsChecked.Value.ToString():null;                            
                            AtributoHelper.SetValorAtributo(json, setParametros);
                        }
                    }                    
                    // Runs after every child, whatever its type: the discriminator hash is
                    // recomputed from the JSON so far and written back to the entity. The pass
                    // after the last field holds all values.
                    AtributoHelperGetParametros setHashParametros = new AtributoHelperGetParametros
                    {
                        RetornarComoString = true,
                        NomeObjeto = entidade.EntidadeModelo.Nome,
                        AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
                    };
                    AtributoHelper.SetHashDiscriminadores(json, setHashParametros);
                    entidade.SetJAtributos(json, true);
                }
            } catch(Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }
        private void dtCasos_DetailsViewCollapsing(object sender, Syncfusion.UI.Xaml.Grid.GridDetailsViewCollapsingEventArgs e)
        {

        }

        /// <summary>
        /// Shows the selected case's details in rtbDetalhesCaso. Nothing happens when the selection
        /// is cleared, and a row that is not a CasosDataGrid throws into the message box.
        /// </summary>
        private void dtTodosOsCasos_SelectionChanged(object sender, Syncfusion.UI.Xaml.Grid.GridSelectionChangedEventArgs e)
        {
            try
            {
                if(dtTodosOsCasos.SelectedItem == null)
                {
                    return;
                }
                var itemSelecionado = dtTodosOsCasos.SelectedItem as CasosDataGrid;
                PreencherDetalhesDoCaso(itemSelecionado.CasoWorkFlow.IdBanco, rtbDetalhesCaso);
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Same as dtTodosOsCasos_SelectionChanged but for dtCasos, writing into rtbDetalhes
        /// instead.
        /// </summary>
        private void dtCasos_SelectionChanged(object sender, Syncfusion.UI.Xaml.Grid.GridSelectionChangedEventArgs e)
        {
            try
            {
                if(dtCasos.SelectedItem == null)
                {
                    return;
                }
                var itemSelecionado = dtCasos.SelectedItem as CasosDataGrid;
                PreencherDetalhesDoCaso(itemSelecionado.CasoWorkFlow.IdBanco, rtbDetalhes);
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Reloads the case by ID, so the details reflect stored data and not the grid row. It
        /// clears the box and writes one paragraph per visible attribute whose masked string value
        /// is not empty: first the case model's attributes, then the default entity attributes. An
        /// attribute with an empty value gets no paragraph.
        /// </summary>
        private void PreencherDetalhesDoCaso(int idCaso, RichTextBox richTextBox)
        {
            Entidade entidadeCaso = EntidadeBO.RecuperarEntidadePeloID(idCaso, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
            JObject json = entidadeCaso.GetJAtributos();
            List<AtributoModelo> atributosVisiveisCaso = new List<AtributoModelo>();
            List<AtributoModelo> atributosCaso = EntidadeModeloHelper.GetAtributos(App.Modelo, entidadeCaso.EntidadeModelo.Nome);
            atributosVisiveisCaso = AtributoHelper.GetAtributosPadraoEntidade(false, false).Where(atr => atr.Visivel).ToList();
            
            RichTextBoxHelper.LimparTexto(richTextBox);
            // The same parameter object is reused for every attribute; only AtributoModelo changes
            // per iteration, and masking and string output stay on for both loops.
            AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
            {
                AplicarMascara = true,
                RetornarComoString = true
            };
            foreach (AtributoModelo atr in atributosCaso.Where(atr => atr.Visivel))
            {
                getParametros.AtributoModelo = atr;
                var valorAtributo = EntidadeHelper.GetValorAtributo(entidadeCaso, getParametros)?.ToString();                
                if (!string.IsNullOrEmpty(valorAtributo))
                {
                    RichTextBoxHelper.InserirParagrafo(richTextBox, atr.NomeExibicao, valorAtributo, 7);
                }                
            }
            foreach (AtributoModelo atr in atributosVisiveisCaso.Where(atr => atr.Visivel))
            {
                getParametros.AtributoModelo = atr;
                var valorAtributo = EntidadeHelper.GetValorAtributo(entidadeCaso, getParametros)?.ToString();                
                if (!string.IsNullOrEmpty(valorAtributo))
                {
                    RichTextBoxHelper.InserirParagrafo(richTextBox, atr.NomeExibicao, valorAtributo, 7);
                }
            }
        }        
    }
}
