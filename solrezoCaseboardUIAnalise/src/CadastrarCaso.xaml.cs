/*
 * Builds a form of case attributes from the workflow data model, stores the case entity, and sets
 * up a chosen workflow model for it. On confirmation the form values go into the entity's JSON
 * attributes, checked for required fields and hashed by discriminators. The entity is then
 * inserted or merged with a stored duplicate, and a second dialog collects the users for each task
 * of the chosen model and its model-defined subflows. Assignments, folders on disk, sequence rows,
 * the serialized flows, dates, statuses and the task, gateway and subflow records are then written
 * in that order. The diagram, subflow list, assignments and predicted end date are instance state
 * that each step fills for the next. If assignment is cancelled or any step throws, a case this
 * dialog inserted is deleted and a fresh entity replaces it, so the dialog can be confirmed again.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Diagram;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for CadastrarCaso.xaml
    /// </summary>
    public partial class CadastrarCaso
    {
        /// <summary>
        /// Set to true only after every step of the confirmation has succeeded, just before the
        /// dialog closes. Callers can read it once the dialog returns to tell creation from
        /// cancellation.
        /// </summary>
        public bool Continuar = false;
        /// <summary>
        /// Built when the dialog opens and replaced by a new, unsaved entity after a cancelled or
        /// failed confirmation. Its IdBanco is the key that every later write for tasks, folders,
        /// sequences and status is made against.
        /// </summary>
        public Entidade EntidadeCaso { get; set; }
        /// <summary>
        /// The default item whose provider is "Gestor de Caso". Its "Caso" entity maps interface
        /// names such as "Modelo", "Nome" or "Pasta do Caso" to the model attribute names used as
        /// control names and table columns. FirstOrDefault gives null when no such item exists, and
        /// the first dereference then throws.
        /// </summary>
        private ItemPadrao ItemPadrao { get; set; }
        /// <summary>
        /// Only the initializer sets it, through the private setter. Its OpcaoCheckin decides in
        /// AlterarEntidade which side of a duplicate is the source of the merge.
        /// </summary>
        public ParametrosCheckin Parametros { get; private set; } = new ParametrosCheckin();
        /// <summary>
        /// Built from the selected workflow model when users are assigned. The Key objects of its
        /// nodes carry the TarefaCaso records that the sequence walk dates and the final loop
        /// inserts. Subflow nodes are appended to it only after the main flow has been serialized.
        /// </summary>
        public SfDiagram DiagramaCaso { get; set; }
        /// <summary>
        /// Overwritten at each node the sequence walk visits and at each end of a branch. Its last
        /// value is written to the case as the predicted end.
        /// </summary>
        public DateTime DataFimPrevisto { get; set; }
        /// <summary>
        /// Holds the user assignments confirmed in the selection dialog. CriarTarefa reads the
        /// Automatico flag from it by task id, and it is passed to the helpers that write
        /// assignments and sequences.
        /// </summary>
        public List<TarefaUsuarios> ListaTarefasPorUsuario { get; set; } = new List<TarefaUsuarios>();
        /// <summary>
        /// Keyed by the workflow model id of each model-defined subflow; the value pairs the
        /// subflow node's id in the main flow with the diagram built from that model. Add throws
        /// ArgumentException when two subflow nodes use the same model id.
        /// </summary>
        public Dictionary<int, (int, SfDiagram)> ListaSubFluxos { get; set; } = new Dictionary<int, (int, SfDiagram)>();
        // Only a case this dialog inserted is deleted when the confirmation is undone; a stored case it was merged into stays.
        private bool CasoInserido { get; set; }

        /// <summary>
        /// InitializeComponent has to run first, because the field loading below fills and searches
        /// the stkCampos panel that it creates.
        /// </summary>
        public CadastrarCaso()
        {
            InitializeComponent();

            ItemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Gestor de Caso");
            CarregarCamposEntidadeCaso();
        }

        /// <summary>
        /// Takes the first entity of the default item and resolves the matching entity model by its
        /// Caseboard name. It builds the form fields from that model, then creates the unsaved case
        /// entity with the logged user's id (null when nobody is logged in) and the model's first
        /// icon.
        /// </summary>
        private void CarregarCamposEntidadeCaso()
        {
            var entidade = ItemPadrao.Entidades.FirstOrDefault();
            var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidade.NomeNoCaseboard);
            PreencherAtributosNaEntidade(entidadeModelo, stkCampos);

            EntidadeCaso = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());
        }

        /// <summary>
        /// Clears the panel and adds one generated control per model attribute, except the two left
        /// out below. It then fills the workflow model combo, sets uniform margins and focuses the
        /// first control.
        /// </summary>
        private void PreencherAtributosNaEntidade(EntidadeModelo entidadeModelo, StackPanel stack)
        {
            stack.Children.Clear();

            var nomesAlterarAtributosNaTela = new List<string>();
            // The attributes whose interface names are "Data Hora Fim" and "Data Hora Fim
            // Previsto" are mapped to model attribute names and kept off the form. The predicted
            // end is written later from the workflow by InserirDataPrevistaDeFimDoCaso.
            var atributoPadraoDataInicioDoCaso = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(x => x.NomeNaInterface == "Data Hora Fim");

            var atributoDataInicioDoCaso = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadraoDataInicioDoCaso.NomeNoCaseboard);
            nomesAlterarAtributosNaTela.Add(atributoDataInicioDoCaso.Nome);

            var atributoPadraoDataFimDoCaso = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(x => x.NomeNaInterface == "Data Hora Fim Previsto");
            var atributoDataFimDoCaso = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadraoDataFimDoCaso.NomeNoCaseboard);
            nomesAlterarAtributosNaTela.Add(atributoDataFimDoCaso.Nome);

            // The exclusion matches on the model attribute Nome, the same name the generated
            // controls carry. Every other attribute gets a control, in model order.
            foreach (var atributo in entidadeModelo.Atributos)
            {
                if (!nomesAlterarAtributosNaTela.Contains(atributo.Nome))
                {
                    stack.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributo, TipoObjeto.Entidade) as UIElement);
                }
            }

            //Carregar lista de modelos de workflow
            CarregarListaDeModelosWorkFlow(entidadeModelo);

            // This runs after the workflow combo has been filled, which has to happen once the
            // fields are in the panel because the combo is found there by name. Every child gets
            // the margin, and each child is cast to FrameworkElement.
            foreach (var item in stack.Children)
            {
                (item as FrameworkElement).Margin = new Thickness(20, 0, 40, 10);
            }

            // UpdateLayout is called before Focus so that the first control is laid out and can
            // take keyboard focus. First() throws when the model yields no visible attribute,
            // which leaves the panel empty.
            stack.UpdateLayout();
            stack.Children.OfType<UIElement>().First().Focus();
        }

        /// <summary>
        /// Walks the panel's controls in order; each control's Tag holds its AtributoModelo. The
        /// value read from each control is written into the entity's attribute object. The first
        /// required field left empty shows a message, takes focus and makes the method return
        /// false. The discriminator hash is computed and the attributes are stored back on the
        /// entity only when every control passes. Any exception is shown and also gives false.
        /// </summary>
        private bool InserirAtributosNaEntidade(Entidade entidade, StackPanel stack)
        {
            try
            {
                var atributoModeloPadrao = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");
                var atributos = entidade.GetJAtributos();
                // One parameter object is reused for every control, and each branch overwrites
                // AtributoModelo and ValorAtributo before the value is set. Values are written
                // with no custom mask and no per-attribute hash.
                var atributoHelperSetParametros = new AtributoHelperSetParametros() { MascaraCustomizada = string.Empty, GerarHash = false };

                foreach (var item in stack.Children)
                {
                    if (item is TextBox)
                    {
                        atributoHelperSetParametros.AtributoModelo = (item as TextBox).Tag as AtributoModelo;
                        atributoHelperSetParametros.ValorAtributo = (item as TextBox).Text;

                        if (atributoHelperSetParametros.AtributoModelo.Obrigatorio && string.IsNullOrEmpty(atributoHelperSetParametros.ValorAtributo))
                        {
                            CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                            (item as TextBox).Focus();
                            return false;
                        }
                        AtributoHelper.SetValorAtributo(atributos, atributoHelperSetParametros);
                    }
                    else if (item is ComboBox)
                    {
                        atributoHelperSetParametros.AtributoModelo = (item as ComboBox).Tag as AtributoModelo;
                        atributoHelperSetParametros.ValorAtributo = (item as ComboBox).Text;

                        // For the workflow model combo the stored value is the model id from the
                        // selected item's Tag, not the displayed name. An item shown as "Contrato"
                        // with Tag 7 is saved as "7". With nothing selected, SelectedItem is null
                        // and the dereference throws; the catch below shows the error and returns
                        // false.
                        if (atributoHelperSetParametros.AtributoModelo.Nome == atributoModeloPadrao.NomeNoCaseboard)
                            atributoHelperSetParametros.ValorAtributo = ((int)((((item as ComboBox).SelectedItem as ComboBoxItem)).Tag)).ToString();

                        if (atributoHelperSetParametros.AtributoModelo.Obrigatorio && string.IsNullOrEmpty(atributoHelperSetParametros.ValorAtributo))
                        {
                            CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                            (item as ComboBox).Focus();
                            return false;
                        }

                        AtributoHelper.SetValorAtributo(atributos, atributoHelperSetParametros);
                    }
                    else if (item is CheckBox)
                    {
                        // A checkbox in the indeterminate state writes nothing. A checked or
                        // unchecked box stores the bool's ToString, "True" or "False".
                        if ((item as CheckBox).IsChecked != null)
                        {
                            atributoHelperSetParametros.AtributoModelo = (item as CheckBox).Tag as AtributoModelo;
                            atributoHelperSetParametros.ValorAtributo = ((item as CheckBox).IsChecked).ToString();

                            if (atributoHelperSetParametros.AtributoModelo.Obrigatorio && (item as CheckBox).IsChecked == null)
                            {
                                CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                                (item as CheckBox).Focus();
                                return false;
                            }

                            AtributoHelper.SetValorAtributo(atributos, atributoHelperSetParametros);
                        }
                    }
                    else if (item is Grid)
                    {
                        // The folder field sits inside a Grid child, so its TextBox is found by
                        // the control name "pPasta_do_Caso". If that TextBox is missing, the null
                        // result throws when its Tag is read, and the catch below reports the
                        // error.
                        var caixaDeTextoDaPasta = (TextBox)ObjetoVisualHelper.FindChild(item as Grid, "pPasta_do_Caso", typeof(TextBox));
                        atributoHelperSetParametros.AtributoModelo = caixaDeTextoDaPasta.Tag as AtributoModelo;
                        atributoHelperSetParametros.ValorAtributo = caixaDeTextoDaPasta.Text;

                        if (atributoHelperSetParametros.AtributoModelo.Obrigatorio && string.IsNullOrEmpty(atributoHelperSetParametros.ValorAtributo))
                        {
                            CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                            caixaDeTextoDaPasta.Focus();
                            return false;
                        }

                        AtributoHelper.SetValorAtributo(atributos, atributoHelperSetParametros);
                    }
                }

                // The hash is computed only after every form value is in the attribute object, so
                // it reflects the values just entered. GravarEntidadeNoBanco then looks for
                // duplicates by these discriminators.
                var atributoHelperGetParametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidade.EntidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
                };

                AtributoHelper.SetHashDiscriminadores(atributos, atributoHelperGetParametros);
                entidade.SetJAtributos(atributos, true);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The option decides the direction of the merge. The checkin options pass the form entity
        /// as the source and the stored one as the target, and the banco options pass them the
        /// other way round. Any other option value writes nothing.
        /// </summary>
        private void AlterarEntidade(Entidade entidadeOrigem, Entidade entidadeBanco)
        {
            switch (Parametros.OpcaoCheckin)
            {
                case OpcoesCheckin.checkinMesclar:
                case OpcoesCheckin.checkinAtualizar:
                case OpcoesCheckin.checkinSubstituir:
                    EntidadeBO.AlteraComAcoesParaRegistrosDuplicados(Parametros.OpcaoCheckin, entidadeOrigem, entidadeBanco, App.UsuarioLogado, Ferramenta.Workflow, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    entidadeOrigem = entidadeBanco;
                    break;
                case OpcoesCheckin.bancoMesclar:
                case OpcoesCheckin.bancoAtualizar:
                case OpcoesCheckin.bancoSubstituir:
                    EntidadeBO.AlteraComAcoesParaRegistrosDuplicados(Parametros.OpcaoCheckin, entidadeBanco, entidadeOrigem, App.UsuarioLogado, Ferramenta.Workflow, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    break;
            }
        }

        /// <summary>
        /// Duplicates are found through the discriminator hash. A new entity with no match is
        /// inserted. A new or existing entity with a match is merged according to the checkin
        /// option. An existing entity with no match is left unchanged. Returns false when the save
        /// failed, after reporting the error.
        /// </summary>
        private bool GravarEntidadeNoBanco(Entidade entidade)
        {
            try
            {
                // The lookup uses the discriminator values already hashed into the entity by
                // InserirAtributosNaEntidade, so that method must run first.
                var entidadesBuscaeComHash = EntidadeBO.RecuperaPelosDiscriminadores(entidade, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);

                // An IdBanco of 0 marks an entity that has not been stored yet.
                if (entidade.IdBanco == 0)
                {
                    // This is set before the insert runs, so it is already true if Inserir throws.
                    // For an entity that already has an id, it keeps the value from the earlier
                    // call.
                    CasoInserido = entidadesBuscaeComHash.Count == 0;
                    if (entidadesBuscaeComHash.Count == 0)
                    {
                        var atributos = entidade.GetJAtributos();

                        EntidadeBO.Inserir(entidade, atributos, App.UsuarioLogado, Ferramenta.Workflow, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    }
                    else
                    {
                        // The stored record found is this case's: its id goes with the case, which
                        // the merge saves under it and the tasks, folders and sequences are written against.
                        entidade.IdBanco = entidadesBuscaeComHash.First().IdBanco;
                        AlterarEntidade(entidade, entidadesBuscaeComHash.First());
                    }
                }
                else
                {
                    if (entidadesBuscaeComHash.Count == 0)
                    {
                        return true;
                    }
                    // When several stored records match, only the first one is merged.
                    AlterarEntidade(entidade, entidadesBuscaeComHash.First());
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills the workflow model combo from the stored models, with the name as Content and the
        /// id as Tag. Later code casts that Tag to int to load the chosen model. The combo is found
        /// in stkCampos by the model attribute name, so the fields have to be built first.
        /// </summary>
        private void CarregarListaDeModelosWorkFlow(EntidadeModelo entidadeModelo)
        {
            var atributoPadraoTipoDeCaso = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");
            var atributoTipoDeCaso = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadraoTipoDeCaso.NomeNoCaseboard);
            var listaDeModelos = new List<ComboBoxItem>();

            foreach (var modelo in WorkFlowBO.GetNomeComIDModelosWorkflow(App.ConfiguracaoCaseboard.Conexao))
            {
                listaDeModelos.Add(new ComboBoxItem { Content = modelo.Value, Tag = modelo.Key });
            }

            ((ComboBox)ObjetoVisualHelper.FindChild(stkCampos, atributoTipoDeCaso.Nome, typeof(ComboBox))).ItemsSource = listaDeModelos;
        }
        /// <summary>
        /// Loads the model selected in the combo and builds DiagramaCaso from it. Each subflow
        /// defined by a model gets its own diagram, renumbered and listed in ListaSubFluxos.
        /// Selection items are made for the tasks of every subflow and then of the main flow, and
        /// SelecionarUsuarios is shown modally. When the model is not found, the dialog opens with
        /// an empty list and DiagramaCaso is left unchanged.
        /// </summary>
        private bool AbrirDefinicaoDeUsuariosPorTarefa()
        {
            var atributoPadraoTipoDeCaso = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");
            var atributoTipoDeCaso = ModeloHelper.GetAtributoModelo(EntidadeCaso.EntidadeModelo, atributoPadraoTipoDeCaso.NomeNoCaseboard);
            // The cast of the selected item's Tag to int throws when no model has been chosen.
            // That exception reaches the catch of the confirmation handler.
            var modelo = WorkFlowBO.GetModeloWorkFlowPorID(((int)(((ComboBoxItem)((ComboBox)ObjetoVisualHelper.FindChild(stkCampos, atributoTipoDeCaso.Nome, typeof(ComboBox))).SelectedItem)).Tag), App.ConfiguracaoCaseboard.Conexao);
            var tarefasPorUsuario = new List<TarefaUsuarios>();

            if (modelo != null)
            {
                DiagramaCaso = GestorHelper.MontarEstruturaDoModeloWorkFlow(modelo, null);

                if ((DiagramaCaso.Nodes as NodeCollection).Where(x => x.Key is SubFluxoWorkFlow).Any())
                {
                    // The largest id used in the main flow is passed as the base when each subflow
                    // diagram's nodes are renumbered.
                    int maiorIDUsadoNoFluxo = GestorHelper.GetMaiorIDUsadoNoFluxo(DiagramaCaso.Nodes as NodeCollection);

                    // Only subflow nodes whose DefinicaoSubfluxo is Modelo are expanded here.
                    // Subflows defined as Caso get no diagram and no selection items.
                    foreach (var item in (from x in (DiagramaCaso.Nodes as NodeCollection).Where(x => x.Key is SubFluxoWorkFlow).Select(x => (x).Key as SubFluxoWorkFlow) where x.DefinicaoSubfluxo == DefinicaoSubfluxo.Modelo select x))
                    {
                        var diagramaSubFluxo = GestorHelper.MontarEstruturaDoModeloWorkFlow(WorkFlowBO.GetModeloWorkFlowPorID((int)item.IdModelo, App.ConfiguracaoCaseboard.Conexao), null);

                        GestorHelper.ReordenarTarefasDoFluxo(diagramaSubFluxo, maiorIDUsadoNoFluxo);

                        foreach (var tarefa in diagramaSubFluxo.Nodes as NodeCollection)
                        {
                            // Items for the dialog are collected in tarefasPorUsuario. Subflow
                            // tasks are labelled with the subflow's name, and main flow tasks get
                            // an empty label.
                            GestorHelper.CriarItensDeSelecaoDasTarefasParaUsuario((BpmnNodeViewModel)tarefa, tarefasPorUsuario, ListaTarefasPorUsuario, item.Nome);
                        }

                        // The pair stored here, the subflow node id and the built diagram, is
                        // later serialized and written as the case's subflow, and it drives the
                        // folder creation for that subflow model.
                        ListaSubFluxos.Add((int)(item.IdModelo), (item.Id, diagramaSubFluxo));
                    }
                }

                foreach (var tarefa in DiagramaCaso.Nodes as NodeCollection)
                {
                    GestorHelper.CriarItensDeSelecaoDasTarefasParaUsuario((BpmnNodeViewModel)tarefa, tarefasPorUsuario, ListaTarefasPorUsuario, "");
                }
            }

            var tarefasPorUsuarioDialog = new SelecionarUsuarios(tarefasPorUsuario);
            tarefasPorUsuarioDialog.ShowDialog();
            // Only the assignments confirmed in the dialog are added to ListaTarefasPorUsuario. If
            // the dialog is cancelled, the caller deletes the case it has just inserted.
            if (tarefasPorUsuarioDialog.Continuar)
            {
                ListaTarefasPorUsuario.AddRange(tarefasPorUsuarioDialog.ListaTarefas);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the in-memory case record for a task node, with status EmEspera and the
        /// deadlines, documents and team type copied from the model task. The case name is read
        /// from the database through the column of the "Nome" attribute. Automatico comes from the
        /// first assignment for this task id and is false when there is none. CriarTarefaNoBanco
        /// stores the record later.
        /// </summary>
        private void CriarTarefa(TarefaWorkFlow tarefa)
        {
            var atributoPadraoNomeDoCaso = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
            var nomeAtributoCasoDoCaso = ModeloHelper.GetAtributoModelo(EntidadeCaso.EntidadeModelo, atributoPadraoNomeDoCaso.NomeNoCaseboard).Nome;
            var nomeTabelaDoCaso = EntidadeCaso.EntidadeModelo.NomeTabelaBanco;

            tarefa.TarefaCaso = new TarefaCaso
            {
                Nome = tarefa.Nome,
                Descricao = tarefa.Descricao,
                IdTarefa = tarefa.Id,
                IdCaso = EntidadeCaso.IdBanco,
                Caso = WorkFlowBO.GetNomeDoCaso(EntidadeCaso.IdBanco, nomeAtributoCasoDoCaso, nomeTabelaDoCaso, App.ConfiguracaoCaseboard.Conexao),
                Automatico = ListaTarefasPorUsuario.Where(x => x.TarefaID == tarefa.Id).Select(x => x.Automatico).FirstOrDefault(),
                Prazo = tarefa.PrazoTarefa,
                Periodo = tarefa.TipoPeriodo,
                PrazoNotificar = tarefa.PrazoNotificacao,
                PeriodoNotificar = tarefa.PeriodoNotificacao,
                DocumentosTarefa = tarefa.DocumentosProduzidos,
                Tipo = TipoNode.Tarefa,
                TipoTarefa = tarefa.TipoTarefa,
                TipoEquipe = tarefa.TipoAtor,
                Status = StatusTarefa.EmEspera
            };
        }
        /// <summary>
        /// A gateway record has no deadline and no user (UsuarioID 0), and it starts as EmEspera
        /// like tasks. CriarGatewayNoBanco stores it.
        /// </summary>
        private void CriarGateway(GatewayWorkFlow gatewayWorkFlow)
        {
            gatewayWorkFlow.TarefaCaso = new TarefaCaso
            {
                Nome = gatewayWorkFlow.Nome,
                Descricao = gatewayWorkFlow.Descricao,
                IdCaso = EntidadeCaso.IdBanco,
                IdTarefa = gatewayWorkFlow.ID,
                Tipo = TipoNode.Gateway,
                TipoGateway = gatewayWorkFlow.Tipo,
                Status = StatusTarefa.EmEspera,
                UsuarioID = 0,
            };
        }

        /// <summary>
        /// Subflow records get fixed deadlines that do not come from the model: due in 2 hours,
        /// with a notice 1 hour before. They are never automatic.
        /// </summary>
        private void CriarSubfluxo(SubFluxoWorkFlow subFluxoWorkFlow)
        {
            var atributoPadraoNomeDoCaso = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
            var nomeAtributoCasoDoCaso = ModeloHelper.GetAtributoModelo(EntidadeCaso.EntidadeModelo, atributoPadraoNomeDoCaso.NomeNoCaseboard).Nome;
            var nomeTabelaDoCaso = EntidadeCaso.EntidadeModelo.NomeTabelaBanco;

            subFluxoWorkFlow.TarefaCaso = new TarefaCaso
            {
                Nome = subFluxoWorkFlow.Nome,
                Descricao = subFluxoWorkFlow.Descricao,
                Automatico = false,
                IdCaso = EntidadeCaso.IdBanco,
                Caso = WorkFlowBO.GetNomeDoCaso(EntidadeCaso.IdBanco, nomeAtributoCasoDoCaso, nomeTabelaDoCaso, App.ConfiguracaoCaseboard.Conexao),
                IdTarefa = subFluxoWorkFlow.Id,
                Tipo = TipoNode.Subfluxo,
                DefinicaoSubfluxo = subFluxoWorkFlow.DefinicaoSubfluxo,
                Prazo = 2,
                Periodo = TipoPeriodo.Horas,
                PrazoNotificar = 1,
                PeriodoNotificar = TipoPeriodo.Horas,
                Status = StatusTarefa.EmEspera,
                TipoEquipe = subFluxoWorkFlow.TipoAtor
            };
        }

        /// <summary>
        /// Inserts the task record, then a log entry with a localized text built from the task and
        /// case names, then each produced document. Every document is tied to the task's current id
        /// and written under the case id.
        /// </summary>
        private void CriarTarefaNoBanco(TarefaWorkFlow tarefa)
        {
            WorkFlowBO.InserirTarefaDoCaso(tarefa.TarefaCaso, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);

            var logTarefa = new LogTarefa
            {
                IdCaso = EntidadeCaso.IdBanco,
                IdTarefa = tarefa.Id,
                Descricao = Lang.Label("A_tarefa_P0_foi_criada_em_P1", tarefa.TarefaCaso.Nome, tarefa.TarefaCaso.Caso),
                Data = DateTime.Now,
                UsuarioID = App.UsuarioLogado.UsuarioID,
            };

            WorkFlowBO.InserirRegistroLogDaTarefa(logTarefa, App.ConfiguracaoCaseboard.Conexao);

            if (tarefa.DocumentosProduzidos != null)
            {
                foreach (var documento in tarefa.DocumentosProduzidos)
                {
                    documento.IdTarefa = tarefa.Id;
                    // A directory equal to the localized "Raiz" label means the case root and is
                    // stored as an empty path.
                    if (documento.Diretorio == Lang.Label("Raiz")) documento.Diretorio = "";

                    // For a task that belongs to a model subflow, the document directory is
                    // prefixed with that subflow model's name. For a model named "Contrato",
                    // "Anexos" becomes "Contrato\Anexos" and an empty directory becomes
                    // "Contrato".
                    if (tarefa.TarefaCaso.IdModeloSubfluxo != null)
                    {
                        var nomeModeloWorkFlow = WorkFlowBO.GetModeloWorkFlowPorID((int)tarefa.TarefaCaso.IdModeloSubfluxo, App.ConfiguracaoCaseboard.Conexao).Nome;
                        documento.Diretorio = !string.IsNullOrEmpty(documento.Diretorio) ? nomeModeloWorkFlow + "\\" + documento.Diretorio : nomeModeloWorkFlow;
                    }
                    WorkFlowBO.InserirDocumentoTarefaDoCaso(documento, EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                }
            }
        }

        /// <summary>
        /// Creates the root folder and then the model's folder tree beneath it. The root stands in
        /// as a structure with ID 0, so folders whose PastaPaiID is 0 become its direct children.
        /// </summary>
        private void PopuparPastasDoCaso(string pastaRaiz, List<PastaEstrutura> pastas)
        {
            //Cria estrutura de pastas

            var pastaPai = CarregarPastaRaiz(pastaRaiz);
            CriarPastasFilhas(pastaPai, pastas, pastaRaiz);
        }

        private void CriarPastasFilhas(PastaEstrutura pastaPai, List<PastaEstrutura> pastasWorkflow, string path)
        {
            // Recursion descends one level for each parent link, and siblings are created in name
            // order. With root "D:\Casos\X", folder A (ID 1, parent 0) and folder B (ID 2, parent
            // 1), the paths made are "D:\Casos\X\A" and then "D:\Casos\X\A\B".
            foreach (var item in pastasWorkflow.Where(item => item.PastaPaiID == pastaPai.ID).OrderBy(item => item.Nome))
            {
                var novoPath = CriarPastasFilhasNoWindows(item, pastasWorkflow, path);
                CriarPastasFilhas(item, pastasWorkflow, novoPath);
            }
        }

        private string CriarPastasFilhasNoWindows(PastaEstrutura pasta, List<PastaEstrutura> pastasWorkflow, string path)
        {
            // Each folder's path is its parent's path plus a backslash and its name. The path is
            // also stored in Caminho, so the folder objects of the loaded model record where they
            // were created.
            path += string.Format(@"\{0}", pasta.Nome);

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            pasta.Caminho = path;

            return path;
        }

        private PastaEstrutura CarregarPastaRaiz(string pastaRaiz)
        {
            // The root's name is the last backslash-separated segment of the path, and its ID 0
            // matches the PastaPaiID of the top-level folders.
            var nomepastaRaiz = pastaRaiz.Split('\\').Last();
            var pastaEstrutura = new PastaEstrutura();
            pastaEstrutura.Nome = nomepastaRaiz;
            pastaEstrutura.ID = 0;

            //Verifica se tem na estrutura de pastas um caminho Raiz declarado e cria o mesmo
            CriarPastaRaizNoWindows(pastaRaiz);
            return pastaEstrutura;
        }

        /// <summary>
        /// Directory.CreateDirectory also creates any missing parent directories of the path.
        /// </summary>
        private void CriarPastaRaizNoWindows(string caminho)
        {
            if (!Directory.Exists(caminho))
            {
                Directory.CreateDirectory(caminho);
            }
        }

        /// <summary>
        /// Gateways and subflows only get their record inserted, with no log entry and no
        /// documents.
        /// </summary>
        private void CriarGatewayNoBanco(TarefaCaso tarefaCaso)
        {
            WorkFlowBO.InserirTarefaDoCaso(tarefaCaso, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
        }

        private void CriarSubfluxoNoBanco(TarefaCaso tarefaCaso)
        {
            WorkFlowBO.InserirTarefaDoCaso(tarefaCaso, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
        }

        /// <summary>
        /// Reloads the selected workflow model and turns its stored diagram into model data,
        /// including the folder list read below. The tree is created under the path typed in the
        /// case folder field. Each model subflow listed in ListaSubFluxos is loaded the same way
        /// and its folders are created beneath a path that adds the subflow model's name.
        /// </summary>
        private void CriarPastasDoCaso()
        {
            var atributoPadraoNomeDoCaso = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");
            var atributoTipoDeCaso = ModeloHelper.GetAtributoModelo(EntidadeCaso.EntidadeModelo, atributoPadraoNomeDoCaso.NomeNoCaseboard);
            var modelo = WorkFlowBO.GetModeloWorkFlowPorID((int)(((ComboBoxItem)((ComboBox)ObjetoVisualHelper.FindChild(stkCampos, atributoTipoDeCaso.Nome, typeof(ComboBox))).SelectedItem)).Tag, App.ConfiguracaoCaseboard.Conexao);
            // The diagram bytes are read as UTF-8 text, deciphered with the fixed key string and
            // parsed as JSON. DesserializarWorkFlow is called before modelo.PastasWorkFlow is
            // read.
            var diagrama = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(modelo.Diagrama), "CHAVE_DE_CIFRAGEM"));
            Serializador.DesserializarWorkFlow(modelo, diagrama);

            //Pasta raiz
            var atributoPadraoPastaDoCaso = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Pasta do Caso");
            var atributoPastaDoCaso = ModeloHelper.GetAtributoModelo(EntidadeCaso.EntidadeModelo, atributoPadraoPastaDoCaso.NomeNoCaseboard);
            // The folder field lies inside the first Grid child of the panel, which is the same
            // Grid the attribute loop reads it from.
            var campoRaizPasta = ((TextBox)ObjetoVisualHelper.FindChild(stkCampos.Children.OfType<Grid>().FirstOrDefault(), atributoPastaDoCaso.Nome, typeof(TextBox)));
            var pastaRaiz = campoRaizPasta.Text;
            PopuparPastasDoCaso(pastaRaiz, modelo.PastasWorkFlow);

            // The dictionary keys are subflow model ids, and each id is used to load that model
            // again from the database.
            foreach (var item in ListaSubFluxos)
            {
                var modeloSubfluxo = WorkFlowBO.GetModeloWorkFlowPorID(item.Key, App.ConfiguracaoCaseboard.Conexao);
                diagrama = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(modeloSubfluxo.Diagrama), "CHAVE_DE_CIFRAGEM"));
                Serializador.DesserializarWorkFlow(modeloSubfluxo, diagrama);
                pastaRaiz = pastaRaiz + "\\" + modeloSubfluxo.Nome;
                PopuparPastasDoCaso(pastaRaiz, modeloSubfluxo.PastasWorkFlow);
            }
        }

        /// <summary>
        /// Reads back the sequence rows stored for the case and finds the start node, the item of
        /// the first row whose IdAnterior is 0, among the task nodes and then the gateway nodes. It
        /// sets that node's start date and status and saves the status. Each outgoing edge is then
        /// walked with IrParaOProximoNaSequencia, which dates every reachable node and leaves the
        /// last end date in DataFimPrevisto.
        /// </summary>
        private void PrepararSequenciaDoFluxo(DateTime dataAnterior)
        {
            var sequencias = WorkFlowBO.GetSequenciaDoCaso(EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao);
            var gatewayRestritivoEmLoop = false;
            TarefaCaso tarefaCaso = null;
            var tarefaWorkFlow = (DiagramaCaso.Nodes as NodeCollection).Where(x => x.Key is TarefaWorkFlow).ToList().FirstOrDefault(x => ((x).Key as TarefaWorkFlow).Id == (sequencias.FirstOrDefault(x => x.IdAnterior == 0)).IdItem)?.Key as TarefaWorkFlow;
            if (tarefaWorkFlow == null)
            {
                var gatewayWorkFlow = (DiagramaCaso.Nodes as NodeCollection).Where(x => x.Key is GatewayWorkFlow).ToList().FirstOrDefault(x => ((x).Key as GatewayWorkFlow).ID == (sequencias.FirstOrDefault(x => x.IdAnterior == 0)).IdItem)?.Key as GatewayWorkFlow;
                tarefaCaso = gatewayWorkFlow.TarefaCaso;
            }
            else
            {
                tarefaCaso = tarefaWorkFlow.TarefaCaso;
            }

            // A start node that is a gateway of any type other than parallel makes the nodes
            // reached directly after it wait on the gateway.
            if(tarefaCaso.Tipo == TipoNode.Gateway && tarefaCaso.TipoGateway != TipoGateway.Paralelo)
            {
                gatewayRestritivoEmLoop = true;
            }

            // These are all the sequence rows of the start node. Rows with IdAnterior 0 mark it as
            // the start, and rows with a nonzero IdPosterior are its outgoing edges.
            var proximasTarefas = from x in sequencias where x.IdItem == tarefaCaso.IdTarefa select x;

            var idsPercorridos = new List<int>();
            if (proximasTarefas.Where(x => x.IdAnterior == 0).Count() > 0)
            {
                tarefaCaso.DataInicio = dataAnterior;
            }

            // The start node is recorded as visited so that the walk does not come back to it
            // through a loop.
            idsPercorridos.Add(tarefaCaso.IdTarefa);

            // A start date that is not later than the current clock means the case starts now.
            if(dataAnterior <= DateTime.Now && tarefaWorkFlow?.TarefaCaso.Automatico == true)
            {
                // This applies only when the start node is an automatic task, because for a
                // gateway start tarefaWorkFlow is null and the test is false. A start at 09:00
                // with the clock at 10:00 gives EmDia, while a start in the future leaves
                // EmEspera.
                tarefaCaso.Status = StatusTarefa.EmDia;
            }


            WorkFlowBO.AlterarStatusDaTarefa(tarefaCaso, App.ConfiguracaoCaseboard.Conexao);

            // The actual end is used when it is set, and the predicted end otherwise. The cast
            // throws InvalidOperationException when both are null.
            DataFimPrevisto = tarefaCaso.DataFim == null ? (DateTime)tarefaCaso.DataFimPrevisto : (DateTime)tarefaCaso.DataFim;
            // Each successor starts at this node's end date, and every branch shares the same
            // visited list.
            foreach (var item in proximasTarefas.Where(x => x.IdPosterior != 0))
            {
                IrParaOProximoNaSequencia(item, tarefaCaso.DataFim == null ? tarefaCaso.DataFimPrevisto : tarefaCaso.DataFim, sequencias, idsPercorridos, gatewayRestritivoEmLoop);
            }
        }

        /// <summary>
        /// Builds a subflow's diagram from its model and numbers its tasks and gateways after the
        /// largest id visited so far. For each node it writes sequence rows to its neighbours. A
        /// start or end event is replaced by the ids that feed or follow the subflow node in the
        /// parent flow for tasks, and by 0 for gateways. idsPercorridos.Max throws on an empty
        /// list.
        /// </summary>
        private void PrepararSequenciasNoSubfluxo(SubFluxoWorkFlow subFluxo, List<int> idsEntrada, List<int> idsSaida, List<int> idsPercorridos)
        {
            var diagramaSubFluxo = GestorHelper.MontarEstruturaDoModeloWorkFlow(WorkFlowBO.GetModeloWorkFlowPorID(Convert.ToInt32(subFluxo.IdModelo), App.ConfiguracaoCaseboard.Conexao), null);
            // With visited ids up to 9, the subflow's first task or gateway becomes 10, the next
            // 11, and so on.
            var maiorIDUsadoNoFluxo = idsPercorridos.Max() + 1;
            ReordenarTarefasDoFluxo(diagramaSubFluxo, maiorIDUsadoNoFluxo);

            foreach (BpmnNodeViewModel item in diagramaSubFluxo.Nodes as NodeCollection)
            {
                if ((item).Key is TarefaWorkFlow)
                {
                    var tarefa = (item).Key as TarefaWorkFlow;
                    var itensSequencia = new List<ItemSequencia>();
                    foreach (var source in ((INodeInfo)(item).Info).InNeighbors)
                    {
                        var sourceNode = (BpmnNodeViewModel)source;
                        if ((sourceNode).Key is TarefaWorkFlow)
                        {
                            itensSequencia.Add(new ItemSequencia { IdItem = tarefa.Id, IdAnterior = ((sourceNode).Key as TarefaWorkFlow).Id });
                        }
                        else if ((sourceNode).Key is GatewayWorkFlow)
                        {
                            itensSequencia.Add(new ItemSequencia { IdItem = tarefa.Id, IdAnterior = ((sourceNode).Key as GatewayWorkFlow).ID });
                        }
                        else if (sourceNode.Type == Syncfusion.UI.Xaml.Diagram.Controls.BpmnShapeType.Event)
                        {
                            // A task fed by the subflow's start event gets one row for each parent
                            // entry. With entries 3 and 5, it gets rows (task, 3) and (task, 5),
                            // so it follows both.
                            foreach (var idEntrada in idsEntrada)
                            {
                                itensSequencia.Add(new ItemSequencia { IdItem = tarefa.Id, IdAnterior = idEntrada });
                            }
                        }

                        // The id is recorded inside the neighbour loop, so a node with no incoming
                        // link is only recorded if it has an outgoing one.
                        if (!idsPercorridos.Contains(tarefa.Id))
                        {
                            idsPercorridos.Add(tarefa.Id);
                        }
                    }

                    foreach (var source in ((INodeInfo)(item).Info).OutNeighbors)
                    {
                        var sourceNode = (BpmnNodeViewModel)source;
                        if ((sourceNode).Key is TarefaWorkFlow)
                        {
                            itensSequencia.Add(new ItemSequencia { IdItem = tarefa.Id, IdPosterior = ((sourceNode).Key as TarefaWorkFlow).Id });
                        }
                        else if ((sourceNode).Key is GatewayWorkFlow)
                        {
                            itensSequencia.Add(new ItemSequencia { IdItem = tarefa.Id, IdPosterior = ((sourceNode).Key as GatewayWorkFlow).ID });
                        }
                        else if (sourceNode.Type == Syncfusion.UI.Xaml.Diagram.Controls.BpmnShapeType.Event)
                        {
                            foreach (var idSaida in idsSaida)
                            {
                                itensSequencia.Add(new ItemSequencia { IdItem = tarefa.Id, IdPosterior = idSaida });
                            }
                        }

                        if (!idsPercorridos.Contains(tarefa.Id))
                        {
                            idsPercorridos.Add(tarefa.Id);
                        }
                    }

                    foreach (var itemSequencia in itensSequencia)
                    {
                        WorkFlowBO.InserirSequenciaDaTarefa(itemSequencia, EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                    }

                    // The task's case record is built after its rows are written. It takes the
                    // renumbered id as IdTarefa.
                    CriarTarefa(tarefa);
                }
                else if ((item).Key is GatewayWorkFlow)
                {
                    var gatewayWorkFlow = (item).Key as GatewayWorkFlow;
                    CriarGateway(gatewayWorkFlow);

                    var itensSequencia = new List<ItemSequencia>();
                    foreach (var source in ((INodeInfo)(item).Info).InNeighbors)
                    {
                        var sourceNode = (BpmnNodeViewModel)source;
                        if ((sourceNode).Key is TarefaWorkFlow)
                        {
                            itensSequencia.Add(new ItemSequencia { IdItem = gatewayWorkFlow.ID, IdAnterior = ((sourceNode).Key as TarefaWorkFlow).Id });
                        }
                        else if ((sourceNode).Key is GatewayWorkFlow)
                        {
                            itensSequencia.Add(new ItemSequencia { IdItem = gatewayWorkFlow.ID, IdAnterior = ((sourceNode).Key as GatewayWorkFlow).ID });
                        }
                        else if (sourceNode.Type == Syncfusion.UI.Xaml.Diagram.Controls.BpmnShapeType.Event)
                        {
                            // A gateway connected to an event records 0 as its predecessor instead
                            // of the parent's entry ids.
                            itensSequencia.Add(new ItemSequencia { IdItem = gatewayWorkFlow.ID, IdAnterior = 0 });
                        }

                        if (!idsPercorridos.Contains(gatewayWorkFlow.ID))
                        {
                            idsPercorridos.Add(gatewayWorkFlow.ID);
                        }
                    }

                    foreach (var source in ((INodeInfo)(item).Info).OutNeighbors)
                    {
                        var sourceNode = (BpmnNodeViewModel)source;
                        if ((sourceNode).Key is TarefaWorkFlow)
                        {
                            itensSequencia.Add(new ItemSequencia { IdItem = gatewayWorkFlow.ID, IdPosterior = ((sourceNode).Key as TarefaWorkFlow).Id });
                        }
                        else if ((sourceNode).Key is GatewayWorkFlow)
                        {
                            itensSequencia.Add(new ItemSequencia { IdItem = gatewayWorkFlow.ID, IdPosterior = ((sourceNode).Key as GatewayWorkFlow).ID });
                        }
                        else if (sourceNode.Type == Syncfusion.UI.Xaml.Diagram.Controls.BpmnShapeType.Event)
                        {
                            itensSequencia.Add(new ItemSequencia { IdItem = gatewayWorkFlow.ID, IdPosterior = 0 });
                        }

                        if (!idsPercorridos.Contains(gatewayWorkFlow.ID))
                        {
                            idsPercorridos.Add(gatewayWorkFlow.ID);
                        }
                    }

                    foreach (var itemSequencia in itensSequencia)
                    {
                        WorkFlowBO.InserirSequenciaDaTarefa(itemSequencia, EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                    }
                }
                else if ((item).Key is SubFluxoWorkFlow)
                {
                    var subFluxoWorkFlow = (item).Key as SubFluxoWorkFlow;
                    CriarSubfluxo(subFluxoWorkFlow);

                    var itensSequencia = new List<ItemSequencia>();
                    // A subflow defined as Caso only gets rows for its own links, with 0 standing
                    // for events. It is not expanded, and its id is not added to idsPercorridos.
                    if (subFluxoWorkFlow.DefinicaoSubfluxo == DefinicaoSubfluxo.Caso)
                    {
                        foreach (var source in ((INodeInfo)(item).Info).InNeighbors)
                        {
                            var sourceNode = (BpmnNodeViewModel)source;
                            if ((sourceNode).Key is TarefaWorkFlow)
                            {
                                itensSequencia.Add(new ItemSequencia { IdItem = subFluxoWorkFlow.Id, IdAnterior = ((sourceNode).Key as TarefaWorkFlow).Id });
                            }
                            else if ((sourceNode).Key is GatewayWorkFlow)
                            {
                                itensSequencia.Add(new ItemSequencia { IdItem = subFluxoWorkFlow.Id, IdAnterior = ((sourceNode).Key as GatewayWorkFlow).ID });
                            }
                            else if (sourceNode.Type == Syncfusion.UI.Xaml.Diagram.Controls.BpmnShapeType.Event)
                            {
                                itensSequencia.Add(new ItemSequencia { IdItem = subFluxoWorkFlow.Id, IdAnterior = 0 });
                            }
                        }

                        foreach (var source in ((INodeInfo)(item).Info).OutNeighbors)
                        {
                            var sourceNode = (BpmnNodeViewModel)source;
                            if ((sourceNode).Key is TarefaWorkFlow)
                            {
                                itensSequencia.Add(new ItemSequencia { IdItem = subFluxoWorkFlow.Id, IdPosterior = ((sourceNode).Key as TarefaWorkFlow).Id });
                            }
                            else if ((sourceNode).Key is GatewayWorkFlow)
                            {
                                itensSequencia.Add(new ItemSequencia { IdItem = subFluxoWorkFlow.Id, IdPosterior = ((sourceNode).Key as GatewayWorkFlow).ID });
                            }
                            else if (sourceNode.Type == Syncfusion.UI.Xaml.Diagram.Controls.BpmnShapeType.Event)
                            {
                                itensSequencia.Add(new ItemSequencia { IdItem = subFluxoWorkFlow.Id, IdPosterior = 0 });
                            }
                        }

                        foreach (var itemSequencia in itensSequencia)
                        {
                            WorkFlowBO.InserirSequenciaDaTarefa(itemSequencia, EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                        }
                    }
                    else if (subFluxoWorkFlow.DefinicaoSubfluxo == DefinicaoSubfluxo.Modelo)
                    {
                        var idsEntradaSubfluxo = new List<int>();
                        var idsSaidaSubfluxo = new List<int>();
                        // A nested model subflow gathers its own neighbours in this diagram and is
                        // expanded recursively with the same visited list.
                        ResgatarIdsDeEntradaESaidaDoSubfluxo(item, idsEntradaSubfluxo, idsSaidaSubfluxo);

                        PrepararSequenciasNoSubfluxo(subFluxoWorkFlow, idsEntradaSubfluxo, idsSaidaSubfluxo, idsPercorridos);
                    }
                }
            }
        }

        /// <summary>
        /// Gives tasks and gateways consecutive ids in node collection order, starting at ID.
        /// Subflow nodes and events keep their ids. With ID 10, a task, a gateway and a task become
        /// 10, 11 and 12.
        /// </summary>
        private void ReordenarTarefasDoFluxo(SfDiagram diagramaSubFluxo, int ID)
        {
            foreach (var item in diagramaSubFluxo.Nodes as NodeCollection)
            {
                if ((item).Key is TarefaWorkFlow)
                {
                    ((item).Key as TarefaWorkFlow).Id = ID;
                    ID++;
                }
                if ((item).Key is GatewayWorkFlow)
                {
                    ((item).Key as GatewayWorkFlow).ID = ID;
                    ID++;
                }

            }
        }

        /// <summary>
        /// Collects the ids of the task and gateway nodes linked into and out of a subflow node.
        /// Event and subflow neighbours add nothing.
        /// </summary>
        private void ResgatarIdsDeEntradaESaidaDoSubfluxo(BpmnNodeViewModel node, List<int> idsEntrada, List<int> idsSaida)
        {
            foreach (var item in ((INodeInfo)(node).Info).InNeighbors)
            {
                var nentrada = item as BpmnNodeViewModel;
                if ((nentrada).Key is TarefaWorkFlow)
                {
                    idsEntrada.Add(((nentrada).Key as TarefaWorkFlow).Id);
                }
                else if ((nentrada).Key is GatewayWorkFlow)
                {
                    idsEntrada.Add(((nentrada).Key as GatewayWorkFlow).ID);
                }
            }

            foreach (var item in ((INodeInfo)(node).Info).OutNeighbors)
            {
                var nsaida = item as BpmnNodeViewModel;
                if ((nsaida).Key is TarefaWorkFlow)
                {
                    idsSaida.Add(((nsaida).Key as TarefaWorkFlow).Id);
                }
                else if ((nsaida).Key is GatewayWorkFlow)
                {
                    idsSaida.Add(((nsaida).Key as GatewayWorkFlow).ID);
                }
            }
        }

        /// <summary>
        /// Walks the flow depth-first from one sequence row. IdPosterior is looked up as a task,
        /// then as a subflow, and otherwise as a gateway. The node's start is set to the incoming
        /// date, its id is marked visited, and its successors start at its predicted end; a gateway
        /// passes the incoming date through. A row with IdPosterior 0 ends the branch and leaves
        /// its date in DataFimPrevisto.
        /// </summary>
        private void IrParaOProximoNaSequencia(ItemSequencia itemProximo, DateTime? dataFimPrevisto, List<ItemSequencia> sequencias, List<int> idsPercorridos, bool anteriorGatewayRestritivo = false)
        {
            //** Atualizar o necessário para entrar no próximo item da sequencia
            IEnumerable<ItemSequencia> novasSequencias = null;
            DateTime dataUltimoItem = new DateTime();

            if (itemProximo.IdPosterior == 0)
            {
                // Reaching an end sets the case's predicted end to the date of the branch that
                // arrived last in walk order. The cast throws when that date is null.
                DataFimPrevisto = (DateTime)dataFimPrevisto;
                return;
            }
            else if (VerificaSeProximoItemEhTarefa(itemProximo.IdPosterior))
            {
                var tarefaWorkFlow = ((DiagramaCaso.Nodes as NodeCollection).Where(t => (t).Key is TarefaWorkFlow).FirstOrDefault(t => ((t).Key as TarefaWorkFlow).Id == itemProximo.IdPosterior).Key as TarefaWorkFlow);
                // The task's predicted end is read a few steps later, after DataInicio has been
                // set here.
                tarefaWorkFlow.TarefaCaso.DataInicio = dataFimPrevisto;
                novasSequencias = from x in sequencias where x.IdItem == tarefaWorkFlow.Id select x;

                if (anteriorGatewayRestritivo)
                {
                    tarefaWorkFlow.TarefaCaso.Status = StatusTarefa.EmEsperaGateway;
                }

                idsPercorridos.Add(tarefaWorkFlow.Id);

                dataUltimoItem = (DateTime)tarefaWorkFlow.TarefaCaso.DataFimPrevisto;

                DataFimPrevisto = (DateTime)(tarefaWorkFlow.TarefaCaso.DataFimPrevisto);
            }
            else if (VerificaSeProximoItemEhSubFluxo(itemProximo.IdPosterior))
            {
                var subFluxoWorkFlow = ((DiagramaCaso.Nodes as NodeCollection).Where(t => (t).Key is SubFluxoWorkFlow).FirstOrDefault(t => ((t).Key as SubFluxoWorkFlow).Id == itemProximo.IdPosterior).Key as SubFluxoWorkFlow);
                subFluxoWorkFlow.TarefaCaso.DataInicio = dataFimPrevisto;
                novasSequencias = from x in sequencias where x.IdItem == subFluxoWorkFlow.Id select x;

                if (anteriorGatewayRestritivo)
                {
                    subFluxoWorkFlow.TarefaCaso.Status = StatusTarefa.EmEsperaGateway;
                }

                idsPercorridos.Add(subFluxoWorkFlow.Id);

                dataUltimoItem = (DateTime)subFluxoWorkFlow.TarefaCaso.DataFimPrevisto;

                DataFimPrevisto = (DateTime)(subFluxoWorkFlow.TarefaCaso.DataFimPrevisto);
            }
            else
            {
                // An id that matches neither a task nor a subflow is taken as a gateway. If no
                // gateway has that id either, reading Key from the null result throws.
                var gatewayWorkFlow = ((DiagramaCaso.Nodes as NodeCollection).Where(t => (t).Key is GatewayWorkFlow).FirstOrDefault(t => ((t).Key as GatewayWorkFlow).ID == itemProximo.IdPosterior).Key as GatewayWorkFlow);
                gatewayWorkFlow.TarefaCaso.DataInicio = dataFimPrevisto;
                novasSequencias = from x in sequencias where x.IdItem == gatewayWorkFlow.ID select x;

                if(anteriorGatewayRestritivo)
                {
                    gatewayWorkFlow.TarefaCaso.Status = StatusTarefa.EmEsperaGateway;
                }
                // Parallel and inclusive gateways pass the waiting flag on to the nodes after
                // them, and every other gateway type clears it for its branch.
                if(gatewayWorkFlow.Tipo == TipoGateway.Paralelo || gatewayWorkFlow.Tipo == TipoGateway.Inclusivo)
                {
                    anteriorGatewayRestritivo = true;
                }
                else
                {
                    anteriorGatewayRestritivo = false;
                }

                idsPercorridos.Add(gatewayWorkFlow.ID);

                // A gateway takes no time, so the nodes after it start at the date the gateway
                // received.
                dataUltimoItem = (DateTime)dataFimPrevisto;
            }

            // Nodes already visited are skipped, which stops loops. A node reached by two branches
            // keeps the start date of the branch walked first, even if the other branch ends
            // later.
            foreach (var item in novasSequencias.Where(x => x.IdPosterior != 0))
            {
                if (!idsPercorridos.Contains((int)item.IdPosterior))
                {
                    if (!anteriorGatewayRestritivo)
                    {
                        IrParaOProximoNaSequencia(item, dataUltimoItem, sequencias, idsPercorridos);
                    }
                    else
                    {
                        IrParaOProximoNaSequencia(item, dataUltimoItem, sequencias, idsPercorridos, anteriorGatewayRestritivo);
                    }
                }
            }
        }

        /// <summary>
        /// True when any subflow node in the case diagram has this id. A null id matches nothing.
        /// </summary>
        private bool VerificaSeProximoItemEhSubFluxo(int? idPosterior)
        {
            if ((DiagramaCaso.Nodes as NodeCollection).Where(x => x.Key is SubFluxoWorkFlow).Select(x => ((x).Key as SubFluxoWorkFlow).Id == idPosterior).Where(y => y).Count() > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes DataFimPrevisto into the column of the "Data Hora Fim Previsto" attribute in the
        /// case's table. It must run after PrepararSequenciaDoFluxo, which computes that date.
        /// </summary>
        private void InserirDataPrevistaDeFimDoCaso()
        {
            var atributoPadraoDataFimPrevistoDoCaso = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == ("Data Hora Fim Previsto"));
            var atributoDataFimPrevistoDoCaso = ModeloHelper.GetAtributoModelo(EntidadeCaso.EntidadeModelo, atributoPadraoDataFimPrevistoDoCaso.NomeNoCaseboard);

            WorkFlowBO.AlterarDataFimPrevistoDoCaso(DataFimPrevisto, EntidadeCaso.IdBanco, EntidadeCaso.EntidadeModelo.NomeTabelaBanco, atributoDataFimPrevistoDoCaso.Nome, App.ConfiguracaoCaseboard.Conexao);
        }

        /// <summary>
        /// True when any task node in the case diagram has this id. Subflow nodes are checked
        /// separately, and any other id is treated as a gateway by the sequence walk.
        /// </summary>
        private bool VerificaSeProximoItemEhTarefa(int? idPosterior)
        {
            if ((DiagramaCaso.Nodes as NodeCollection).Where(x => x.Key is TarefaWorkFlow).Select(x => ((x).Key as TarefaWorkFlow).Id == idPosterior).Where(y => y).Count() > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The whole diagram is written to memory with SfDiagram.Save, and its bytes are returned
        /// to be stored with the case.
        /// </summary>
        private byte[] SerializarFluxoDoCaso(SfDiagram diagramaCaso)
        {
            var stream = new MemoryStream();
            diagramaCaso.Save(stream);
            return stream.ToArray();
        }


        /// <summary>
        /// Runs the whole creation in order: read the form, save the case, assign users, write
        /// assignments and folders, set the start date, write sequence rows and flows, date the
        /// sequence, write the predicted end, insert each node's record, and mark the case EmDia.
        /// Any exception deletes a case this dialog inserted and resets the entity, so the dialog
        /// stays open for another attempt.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The list is cleared so that a new attempt after a cancel or a failure starts
                // without the last attempt's subflows. Otherwise Add would throw on the repeated
                // model ids.
                ListaSubFluxos.Clear();
                if (InserirAtributosNaEntidade(EntidadeCaso, stkCampos))
                {
                    // GravarEntidadeNoBanco reports its own errors and does not rethrow them. When
                    // the save failed, nothing below runs and the dialog stays open.
                    if (!GravarEntidadeNoBanco(EntidadeCaso))
                        return;

                    if (AbrirDefinicaoDeUsuariosPorTarefa())
                    {
                        // Assignments are written against the case id that the insert or merge
                        // just gave the entity.
                        GestorHelper.GravarTarefasPorUsuario(ListaTarefasPorUsuario, EntidadeCaso.IdBanco, EntidadeCaso.EntidadeModelo);

                        // Folders are created on disk from the folder field's path before any
                        // workflow rows are written.
                        CriarPastasDoCaso();

                        var atributoPadraoDataInicioDoCaso = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Data Hora Início");
                        var atributoDataInicioDoCaso = ModeloHelper.GetAtributoModelo(EntidadeCaso.EntidadeModelo, atributoPadraoDataInicioDoCaso.NomeNoCaseboard);
                        var campoTextoDataHoraInicioDoCaso = ((TextBox)ObjetoVisualHelper.FindChild(stkCampos, atributoDataInicioDoCaso.Nome, typeof(TextBox)));
                        DateTime dataHoraInicioDoCaso;
                        // An empty start field means the case starts now. Other text is parsed
                        // with the current culture, and text that cannot be parsed throws
                        // FormatException into the catch below.
                        if (!string.IsNullOrEmpty(campoTextoDataHoraInicioDoCaso.Text))
                        {
                            dataHoraInicioDoCaso = DateTime.Parse(campoTextoDataHoraInicioDoCaso.Text);
                        }
                        else
                        {
                            dataHoraInicioDoCaso = DateTime.Now;
                        }

                        // The column written is the one mapped from the "Data Hora Início"
                        // attribute of the case's table.
                        WorkFlowBO.AlterarDataInicioDoCaso(EntidadeCaso.IdBanco, EntidadeCaso.EntidadeModelo.NomeTabelaBanco, atributoDataInicioDoCaso.Nome, App.ConfiguracaoCaseboard.Conexao);

                        var idsPercorridos = new List<int>();

                        // All main flow nodes share one visited list and the subflow map. The
                        // sequence rows they produce are what PrepararSequenciaDoFluxo reads back
                        // for the case.
                        foreach (var item in DiagramaCaso.Nodes as NodeCollection)
                        {
                            GestorHelper.CriarItensDeSequenciaDoFluxo((BpmnNodeViewModel)item, EntidadeCaso.IdBanco, EntidadeCaso.EntidadeModelo, ListaTarefasPorUsuario, idsPercorridos, null, null, ListaSubFluxos);
                        }

                        // The main flow is serialized before the subflow nodes are appended, so
                        // the stored main flow holds only its own nodes.
                        WorkFlowBO.InserirFluxoDoCaso(SerializarFluxoDoCaso(DiagramaCaso), EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao);

                        // Each subflow's nodes are appended to the case diagram so that the
                        // sequence walk and the insert loop below can find them by id. The subflow
                        // diagram is stored under the subflow node's id, Item1.
                        foreach (var item in ListaSubFluxos)
                        {
                            var diagramaSubFluxo = item.Value.Item2;
                            foreach (var node in diagramaSubFluxo.Nodes as NodeCollection)
                            {
                                (DiagramaCaso.Nodes as NodeCollection).Add(node);
                            }

                            var diagramaEmByte = SerializarFluxoDoCaso(diagramaSubFluxo);

                            WorkFlowBO.InserirSubFluxoDoCaso(EntidadeCaso.IdBanco, item.Value.Item1, diagramaEmByte, App.ConfiguracaoCaseboard.Conexao);
                        }

                        // Dating the sequence reads the TarefaCaso of each node, so the records
                        // have to exist on the nodes before this call. The predicted end it leaves
                        // is written right after.
                        PrepararSequenciaDoFluxo(dataHoraInicioDoCaso);
                        InserirDataPrevistaDeFimDoCaso();

                        // Each node's case record is inserted with the dates and statuses the
                        // sequence walk gave it. Nodes of other types, such as events, are
                        // skipped.
                        foreach (var item in DiagramaCaso.Nodes as NodeCollection)
                        {
                            if ((item).Key is TarefaWorkFlow)
                            {
                                var tarefa = (item).Key as TarefaWorkFlow;
                                CriarTarefaNoBanco(tarefa);
                            }
                            else if ((item).Key is GatewayWorkFlow)
                            {
                                var gatewayWorkFlow = (item).Key as GatewayWorkFlow;
                                CriarGatewayNoBanco(gatewayWorkFlow.TarefaCaso);
                            }
                            else if ((item).Key is SubFluxoWorkFlow)
                            {
                                var subFluxoWorkFlow = (item).Key as SubFluxoWorkFlow;
                                CriarSubfluxoNoBanco(subFluxoWorkFlow.TarefaCaso);
                            }
                        }

                        // The case is marked EmDia only after every record is written, and
                        // Continuar tells the caller that the case was created.
                        WorkFlowBO.InserirStatusDoCaso(EntidadeCaso.IdBanco, StatusCaso.EmDia, App.ConfiguracaoCaseboard.Conexao);
                        Continuar = true;
                        Close();
                    }
                    else
                    {
                        // If user assignment is cancelled, the case this confirmation inserted in the
                        // database is deleted. A fresh entity is then created so that the user can confirm
                        // again.
                        if (CasoInserido)
                            EntidadeBO.Excluir(new List<Entidade> { EntidadeCaso }, App.UsuarioLogado, Ferramenta.Workflow, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                        // The new entity has no database id, so the next confirmation inserts or
                        // merges it afresh. Icones[0] throws when the case manager model has no
                        // icons.
                        EntidadeCaso = new Entidade(GestorHelper.GetEntidadeModeloGestorDeCasos(), App.UsuarioLogado?.UsuarioID, GestorHelper.GetEntidadeModeloGestorDeCasos().Icones[0]);
                        ListaSubFluxos.Clear();
                    }

                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                // A failure at any step after the insert removes the case only if this dialog
                // inserted it. A stored case that was merged into is kept.
                if (CasoInserido)
                    EntidadeBO.Excluir(new List<Entidade> { EntidadeCaso }, App.UsuarioLogado, Ferramenta.Workflow, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                // The reset and the message mirror the cancel path, so the user can correct the
                // input and confirm again.
                EntidadeCaso = new Entidade(GestorHelper.GetEntidadeModeloGestorDeCasos(), App.UsuarioLogado?.UsuarioID, GestorHelper.GetEntidadeModeloGestorDeCasos().Icones[0]);
                ListaSubFluxos.Clear();
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Closing here leaves Continuar false, which tells the caller that no case was created.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
