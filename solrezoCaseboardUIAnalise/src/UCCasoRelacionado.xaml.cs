/*
 * Shows the cases linked to one case as targets, and lets the user add and remove those links, in
 * a WPF user control. InicializarControle must run first, because CarregarCasosRelacionados and
 * every button handler read the case it stores. Selecting a tree item fills the details panel and
 * draws that case's workflow in a Syncfusion diagram, with nodes and connectors coloured by task
 * status. _casoFluxo carries the displayed case from the details step to the styling step. Adding
 * takes two clicks: btnAdicionarCasoRelacionado_Click picks a case into _entidade and builds a
 * link form, and btnConfirmarAlvo_Click saves the link and the involvement and adds the tree item.
 * The right-click menu deletes both again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;
using Syncfusion.SfSkinManager;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.Caseboard.DAL;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCCasoRelacionado.xam
    /// </summary>
    public partial class UCCasoRelacionado : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Read from EnvolvimentoCasoHelper on each access rather than stored; it supplies the link
        /// model both for the form fields and for the new Ligacao built on confirm.
        /// </summary>
        LigacaoModelo _ligacaoModelo => EnvolvimentoCasoHelper.LigacaoCaso;
        /// <summary>
        /// Holds the link built by the most recent confirmation and is overwritten by each one.
        /// </summary>
        Ligacao _ligacao { get; set; }
        string _nomeCaso { get; set; }
        Entidade _entidadeCaso { get; set; }
        /// <summary>
        /// Case picked in the search dialog by btnAdicionarCasoRelacionado_Click.
        /// btnConfirmarAlvo_Click and ValidarAdicaoDeVinculo read it, so that click must happen
        /// first. Cancelling the form leaves it as it was.
        /// </summary>
        Entidade _entidade { get; set; }
        /// <summary>
        /// Case whose workflow is on screen. PrepararElementosDoFluxograma uses its IdBanco for
        /// every task lookup, so it has to be assigned before the diagram is drawn.
        /// </summary>
        Entidade _casoFluxo { get; set; }

        public UCCasoRelacionado()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the current case and its display name. Call it before CarregarCasosRelacionados
        /// or any button handler, since they dereference _entidadeCaso; the name is used only in
        /// the log line written on confirm.
        /// </summary>
        internal void InicializarControle(Entidade entidadeCaso, string nomeCaso)
        {
            _entidadeCaso = entidadeCaso;
            _nomeCaso = nomeCaso;

            SfSkinManager.SetTheme(dgFluxogramaRelacionado, new Syncfusion.SfSkinManager.Theme("MaterialLight"));
        }

        /// <summary>
        /// Queries the ids of entities involved with the current case as Alvo and loads each one in
        /// full. It then appends one tree item per entity, tagged with the entity so the selection
        /// and delete handlers can get it back. Existing tree items are not removed first.
        /// </summary>
        internal void CarregarCasosRelacionados()
        {
            //Carrega a entidade que foi relacionada com o caso em questão, do tipo alvo.
            List<Entidade> relacionados = new List<Entidade>();
            foreach (int refer in WorkFlowBO.GetEntidadesEnvolvimentoDoCaso(_entidadeCaso.IdBanco, TipoEnvolvimento.Alvo, App.ConfiguracaoCaseboard.Conexao))
            {
                // One lookup per id, so n related cases mean n separate loads.
                relacionados.Add(EntidadeBO.RecuperarEntidadePeloID(refer, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao));
            }

            foreach (Entidade relacionado in relacionados)
            {
                TreeViewItem tviCasoRelacionado = new TreeViewItem
                {
                    Header = new UCTreeViewItemEntidadeLigacao(relacionado),
                    Tag = relacionado
                };
                // Releasing the right button selects the item and builds its delete menu. Items
                // added on confirm get the same wiring.
                tviCasoRelacionado.MouseRightButtonUp += TviCasoRelacionado_MouseRightButtonDown;
                tvCasosRelacionados.Items.Add(tviCasoRelacionado);
            }
        }

        /// <summary>
        /// Fills the name box and the details panel for one case, then draws its workflow. Both
        /// callers catch exceptions, so a missing standard item, entity or attribute in the lookup
        /// chain below shows up as an error message: there FirstOrDefault returns null and the next
        /// member access throws.
        /// </summary>
        void PreencherDadosDoCasoRelacionado(Entidade entidadeSelecionada)
        {
            RichTextBoxHelper.LimparTexto(rtbDadosCAsoRelacionado);

            // Resolves the model attribute that fills the 'Nome' role of the standard 'Caso'
            // entity, so the name can be shown on its own and left out of the list below.
            AtributoPadrao atributoPadrao = App.Modelo.ItensPadrao
                                                .FirstOrDefault(x => x.Provedor == "Gestor de Caso").Entidades
                                                .FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos
                                                .FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
            AtributoModelo atributoModeloNome = ModeloHelper.GetAtributoModelo(entidadeSelecionada.EntidadeModelo, atributoPadrao.NomeNoCaseboard);

            JObject j = entidadeSelecionada.GetJAtributos();
            // One parameter object is reused for every read below, and only AtributoModelo changes
            // between reads. Every value therefore comes back as an unmasked string.
            var parametros = new AtributoHelperGetParametros() { AplicarMascara = false, AtributoModelo = atributoModeloNome, RetornarComoString = true };

            string nomeCaso = AtributoHelper.GetValorAtributo(j, parametros)?.ToString();
            tbNomeCasoRelacionado.Text = nomeCaso;

            foreach (AtributoModelo atributoModelo in entidadeSelecionada.EntidadeModelo.Atributos)
            {
                // Skips the name attribute by comparing Nome, since tbNomeCasoRelacionado already
                // shows it.
                if (atributoModelo.Nome != atributoModeloNome.Nome)
                {
                    string valorAtributo = string.Empty;
                    parametros.AtributoModelo = atributoModelo;
                    valorAtributo = AtributoHelper.GetValorAtributo(j, parametros)?.ToString();
                    // Attributes with null or empty values get no paragraph, so an entity with no
                    // filled attributes leaves the panel empty.
                    if (!string.IsNullOrEmpty(valorAtributo))
                    {
                        RichTextBoxHelper.InserirParagrafo(rtbDadosCAsoRelacionado, atributoModelo.NomeExibicao, valorAtributo, 7);
                    }
                }
            }

            // Standard entity attributes come next. They are read from the same JSON with the same
            // parameters and follow the same empty-value rule.
            foreach (var campoPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, false))
            {
                string valorAtributo = string.Empty;
                parametros.AtributoModelo = campoPadrao;
                valorAtributo = AtributoHelper.GetValorAtributo(j, parametros)?.ToString();
                if (!string.IsNullOrEmpty(valorAtributo))
                {
                    RichTextBoxHelper.InserirParagrafo(rtbDadosCAsoRelacionado, campoPadrao.NomeExibicao, valorAtributo, 7);
                }
            }

            // This reads the workflow of the selected case by its own IdBanco. The task statuses
            // are read later using the same case's IdBanco.
            _casoFluxo = entidadeSelecionada;
            // The workflow arrives as bytes, which GestorHelper turns into diagram shapes in
            // CarregarFluxogramaDoCaso.
            byte[] fluxoTrabalho = WorkFlowBO.GetFluxoDoCaso(entidadeSelecionada.IdBanco, App.ConfiguracaoCaseboard.Conexao);

            CarregarFluxogramaDoCaso(fluxoTrabalho, dgFluxogramaRelacionado);
        }

        /// <summary>
        /// Rebuilds the diagram from the stored workflow bytes and then styles it. The diagram
        /// GestorHelper returns replaces the local reference before styling, so the styling works
        /// on what GestorHelper gave back.
        /// </summary>
        void CarregarFluxogramaDoCaso(byte[] fluxo, SfDiagram diagrama)
        {
            diagrama = GestorHelper.MontarEstruturaDoModeloWorkFlow(fluxo, diagrama);
            PrepararElementosDoFluxograma(diagrama);
        }

        /// <summary>
        /// Colours each node and connector by the status of its task in the displayed case
        /// (_casoFluxo), then resizes the diagram. Statuses are changed in memory for display
        /// only; nothing here writes them back.
        /// </summary>
        void PrepararElementosDoFluxograma(SfDiagram diagrama)
        {
            // These lists are filled only in the subflow branch: ResgatarTarefasDoSubfluxo may add
            // to both, and each subflow's own task record is appended after it.
            List<EquipeWorkFlow> equipesModelo = new List<EquipeWorkFlow>();
            List<TarefaCaso> tarefasModelo = new List<TarefaCaso>();
            foreach (BpmnNodeViewModel node in diagrama.Nodes as NodeCollection)
            {
                if (node.Key is TarefaWorkFlow)
                {
                    TarefaWorkFlow tarefa = (node.Key as TarefaWorkFlow);
                    // The task record is fetched with the task Id plus the displayed case's IdBanco. It
                    // is stored on the node's Key so the connector loop below can read the same
                    // status without querying again.
                    tarefa.TarefaCaso = WorkFlowBO.GetTarefaDoCaso(tarefa.Id, _casoFluxo.IdBanco, App.ConfiguracaoCaseboard.Conexao);

                    // Due-date rules, applied in memory only: an EmDia task past DataNotificar
                    // becomes Vencendo, and an EmDia or Vencendo task past DataFimPrevisto becomes
                    // Atrasada. Example: notify on the 10th, due on the 15th. On the 12th it shows
                    // Vencendo; on the 16th it first turns Vencendo and then Atrasada. Other
                    // statuses, such as Pausada or EmEspera, are not changed here.
                    if (tarefa.TarefaCaso.Status == StatusTarefa.EmDia && DateTime.Now > tarefa.TarefaCaso.DataNotificar)
                        tarefa.TarefaCaso.Status = StatusTarefa.Vencendo;

                    if (DateTime.Now > tarefa.TarefaCaso.DataFimPrevisto)
                    {
                        if (tarefa.TarefaCaso.Status == StatusTarefa.EmDia || tarefa.TarefaCaso.Status == StatusTarefa.Vencendo)
                            tarefa.TarefaCaso.Status = StatusTarefa.Atrasada;
                    }

                    // Cleared first so that a status with no case below, such as
                    // FinalizadaComAtraso, leaves the task node with no shape style rather than
                    // the one it had before.
                    node.ShapeStyle = null;
                    switch (tarefa.TarefaCaso.Status)
                    {
                        case StatusTarefa.EmEspera: node.ShapeStyle = Application.Current.Resources["styleNodes2"] as Style; break;
                        case StatusTarefa.EmDia: node.ShapeStyle = Application.Current.Resources["styleNodes"] as Style; break;
                        case StatusTarefa.Atrasada: node.ShapeStyle = Application.Current.Resources["styleNodes3"] as Style; break;
                        case StatusTarefa.Cancelada: node.ShapeStyle = Application.Current.Resources["styleNodesCancelado"] as Style; break;
                        case StatusTarefa.Finalizada: node.ShapeStyle = Application.Current.Resources["styleNodes1"] as Style; break;
                        case StatusTarefa.Pausada: node.ShapeStyle = Application.Current.Resources["styleNodesPausado"] as Style; break;
                        case StatusTarefa.Vencendo: node.ShapeStyle = Application.Current.Resources["styleNodesVencendo"] as Style; break;
                        case StatusTarefa.EmEsperaGateway: node.ShapeStyle = Application.Current.Resources["styleNodesHachura"] as Style; break;
                    }
                }
                else if (node.Key is SubFluxoWorkFlow)
                {
                    // Subflows follow the same due-date rules as tasks and look up their record by
                    // Id and the displayed case.
                    SubFluxoWorkFlow subFluxo = node.Key as SubFluxoWorkFlow;
                    subFluxo.TarefaCaso = WorkFlowBO.GetTarefaDoCaso(subFluxo.Id, _casoFluxo.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                    if (subFluxo.TarefaCaso.Status == StatusTarefa.EmDia && DateTime.Now > subFluxo.TarefaCaso.DataNotificar)
                        subFluxo.TarefaCaso.Status = StatusTarefa.Vencendo;

                    if (DateTime.Now > subFluxo.TarefaCaso.DataFimPrevisto)
                    {
                        if (subFluxo.TarefaCaso.Status == StatusTarefa.EmDia || subFluxo.TarefaCaso.Status == StatusTarefa.Vencendo)
                            subFluxo.TarefaCaso.Status = StatusTarefa.Atrasada;
                    }

                    // Only subflows that point to a model have their inner tasks and teams
                    // gathered into the local lists.
                    if (subFluxo.IdModelo != null)
                    {
                        GestorHelper.ResgatarTarefasDoSubfluxo(subFluxo, tarefasModelo, equipesModelo);
                    }

                    // Unlike the task branch, ShapeStyle is not reset first, so a status with no
                    // case here, such as Cancelada, keeps whatever style the node already had.
                    // FinalizadaComAtraso shares the finished style.
                    switch (subFluxo.TarefaCaso.Status)
                    {
                        case StatusTarefa.EmEspera: node.ShapeStyle = Application.Current.Resources["styleNodes2"] as Style; break;
                        case StatusTarefa.EmDia: node.ShapeStyle = Application.Current.Resources["styleNodes"] as Style; break;
                        case StatusTarefa.Atrasada: node.ShapeStyle = Application.Current.Resources["styleNodes3"] as Style; break;
                        case StatusTarefa.FinalizadaComAtraso:
                        case StatusTarefa.Finalizada: node.ShapeStyle = Application.Current.Resources["styleNodes1"] as Style; break;
                        case StatusTarefa.Pausada: node.ShapeStyle = Application.Current.Resources["styleNodesPausado"] as Style; break;
                        case StatusTarefa.Vencendo: node.ShapeStyle = Application.Current.Resources["styleNodesVencendo"] as Style; break;
                        case StatusTarefa.EmEsperaGateway: node.ShapeStyle = Application.Current.Resources["styleNodesHachura"] as Style; break;
                    }
                    tarefasModelo.Add(subFluxo.TarefaCaso);
                }
                else if (node.Key is GatewayWorkFlow)
                {
                    // Gateways fetch their record through the ID property and skip the due-date
                    // recalculation, so the stored status is used as it is.
                    GatewayWorkFlow gateway = node.Key as GatewayWorkFlow;
                    gateway.TarefaCaso = WorkFlowBO.GetTarefaDoCaso(gateway.ID, _casoFluxo.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                    switch (gateway.TarefaCaso.Status)
                    {
                        // continue moves on to the next node of the foreach, so a paused gateway
                        // keeps its current style.
                        case StatusTarefa.Pausada:
                            continue;
                        case StatusTarefa.EmEspera: node.ShapeStyle = Application.Current.Resources["styleNodes2"] as Style; break;
                        case StatusTarefa.EmDia: node.ShapeStyle = Application.Current.Resources["styleNodes"] as Style; break;
                        case StatusTarefa.Atrasada: node.ShapeStyle = Application.Current.Resources["styleNodes3"] as Style; break;
                        case StatusTarefa.Cancelada: node.ShapeStyle = Application.Current.Resources["styleNodesCancelado"] as Style; break;
                        case StatusTarefa.Finalizada:
                            node.ShapeStyle = Application.Current.Resources["styleNodes1"] as Style; break;
                    }
                }
            }
            // Second pass: each connector takes the colour of its source node's status. It relies
            // on the node loop having already set TarefaCaso on every task, subflow and gateway
            // key.
            foreach (var con in diagrama.Connectors as ConnectorCollection)
            {
                var sourceNode = con.SourceNode as BpmnNodeViewModel;
                if (sourceNode.Key is TarefaWorkFlow)
                {
                    TarefaWorkFlow tarefa = (sourceNode.Key as TarefaWorkFlow);

                    // Statuses without a case here, such as Finalizada, leave both of the
                    // connector's styles unchanged.
                    switch (tarefa.TarefaCaso.Status)
                    {
                        case StatusTarefa.EmEspera:
                            con.ConnectorGeometryStyle = Application.Current.Resources["connector2"] as Style;
                            con.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorEmEspera"] as Style;
                            break;
                        case StatusTarefa.EmDia:
                            con.ConnectorGeometryStyle = Application.Current.Resources["connector3"] as Style;
                            con.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorEmAndamento"] as Style;
                            break;
                        // Atrasada changes only the line style, and the target decorator keeps
                        // whatever style it had.
                        case StatusTarefa.Atrasada:
                            con.ConnectorGeometryStyle = Application.Current.Resources["connector4"] as Style; break;
                        case StatusTarefa.Cancelada:
                            con.ConnectorGeometryStyle = Application.Current.Resources["connectorCancelado"] as Style;
                            con.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorCancelado"] as Style;
                            break;
                        case StatusTarefa.Pausada:
                            con.ConnectorGeometryStyle = Application.Current.Resources["connectorPausado"] as Style;
                            con.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorPausado"] as Style;
                            break;
                        case StatusTarefa.Vencendo:
                            con.ConnectorGeometryStyle = Application.Current.Resources["connectorVencendo"] as Style;
                            con.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorVencendo"] as Style;
                            break;
                        case StatusTarefa.EmEsperaGateway:
                            con.ConnectorGeometryStyle = Application.Current.Resources["connector2"] as Style;
                            con.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorEmEspera"] as Style;
                            break;
                    }
                }
                else if (sourceNode.Key is SubFluxoWorkFlow)
                {
                    SubFluxoWorkFlow tarefa = (sourceNode.Key as SubFluxoWorkFlow);

                    switch (tarefa.TarefaCaso.Status)
                    {
                        case StatusTarefa.EmEspera:
                            con.ConnectorGeometryStyle = Application.Current.Resources["connector2"] as Style;
                            con.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorEmEspera"] as Style;
                            break;
                        case StatusTarefa.EmDia:
                            con.ConnectorGeometryStyle = Application.Current.Resources["connector3"] as Style;
                            con.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorEmAndamento"] as Style;
                            break;
                        case StatusTarefa.Atrasada:
                            con.ConnectorGeometryStyle = Application.Current.Resources["connector4"] as Style;
                            break;
                        case StatusTarefa.Pausada:
                            con.ConnectorGeometryStyle = Application.Current.Resources["connectorPausado"] as Style;
                            con.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorPausado"] as Style;
                            break;
                        case StatusTarefa.Vencendo:
                            con.ConnectorGeometryStyle = Application.Current.Resources["connectorVencendo"] as Style;
                            con.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorVencendo"] as Style;
                            break;
                        case StatusTarefa.EmEsperaGateway:
                            con.ConnectorGeometryStyle = Application.Current.Resources["connector2"] as Style;
                            con.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorEmEspera"] as Style;
                            break;
                    }
                }
                else if (sourceNode.Key is GatewayWorkFlow)
                {
                    GatewayWorkFlow gateway = (sourceNode.Key as GatewayWorkFlow);

                    switch (gateway.TarefaCaso.Status)
                    {
                        // Cancelled, finished and paused gateways leave their outgoing connectors
                        // unstyled in this pass.
                        case StatusTarefa.Cancelada:
                        case StatusTarefa.Finalizada:
                        case StatusTarefa.Pausada:
                            break;
                        case StatusTarefa.EmEspera:
                            con.ConnectorGeometryStyle = Application.Current.Resources["connector2"] as Style;
                            con.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorEmEspera"] as Style;
                            break;
                        case StatusTarefa.EmDia:
                            con.ConnectorGeometryStyle = Application.Current.Resources["connector3"] as Style;
                            con.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorEmAndamento"] as Style;
                            break;
                        case StatusTarefa.Atrasada:
                            con.ConnectorGeometryStyle = Application.Current.Resources["connector4"] as Style; break;
                    }
                }

                // Event shapes get the finished style. This runs once per outgoing connector, so
                // an event node with no outgoing connector is not restyled here.
                if (sourceNode.Type == BpmnShapeType.Event)
                {
                    sourceNode.ShapeStyle = Application.Current.Resources["styleNodes1"] as Style;
                }
            }
            // Resizing runs last, after every style has been set.
            GestorHelper.RedimensionarDiagrama(diagrama);
        }

        /// <summary>
        /// Replaces the splash and the case details with the link form and its confirm and cancel
        /// buttons. Cancel and confirm switch back inline.
        /// </summary>
        void AlterarVisualizacao()
        {
            grdSplashCaso.Visibility = Visibility.Collapsed;
            grdAtributosAlvo.Visibility = Visibility.Visible;
            stkAtributosCaso.Visibility = Visibility.Collapsed;
            stkBotoesInserirLigacao.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Warns and returns false when a tree item already carries an entity with the same
        /// HashDiscriminadores as _entidade; an empty tree passes at once. Entities are compared by
        /// that hash, not by reference.
        /// </summary>
        bool ValidarAdicaoDeVinculo()
        {
            if (tvCasosRelacionados.Items.Count.Equals(0))
            {
                return true;
            }

            var ent = tvCasosRelacionados.Items.OfType<TreeViewItem>()
                                               .Select(x => x.Tag as Entidade).Any(ent => ent.HashDiscriminadores == _entidade.HashDiscriminadores);

            if (ent)
            {
                CbMessageBox.Show(Lang.Message("A_entidade_ja_esta_vinculada_ao_caso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }
            return true;
        }

        #region Eventos e Métodos

        /// <summary>
        /// First step of adding a relation: pick a case and show a form for the link attributes.
        /// Nothing is saved until btnConfirmarAlvo_Click.
        /// </summary>
        void btnAdicionarCasoRelacionado_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EntidadeModelo entidadeModelo = _entidadeCaso.EntidadeModelo;

                // Loads every entity stored under the current case's model, for the filter below.
                List<Entidade> todasEntidades = EntidadeBO.GetEntidadePeloNomeDaTabela(new List<EntidadeModelo>() { entidadeModelo }, App.ConfiguracaoCaseboard.Conexao, App.UsuarioLogado);

                List<Entidade> entidadesCaso = new List<Entidade>();

                // Finds the model attribute that fills the 'Gestor de Casos' role of the standard
                // 'Caso' entity; its value decides which entities count as cases.
                AtributoPadrao atributoPadrao = App.Modelo.ItensPadrao
                                                         .FirstOrDefault(x => x.Provedor == "Gestor de Caso").Entidades
                                                         .FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos
                                                         .FirstOrDefault(atr => atr.NomeNaInterface == "Gestor de Casos");
                AtributoModelo atributoModelo = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadrao.NomeNoCaseboard);

                foreach (Entidade entidade in todasEntidades)
                {
                    JObject j = entidade.GetJAtributos();
                    var parametros = new AtributoHelperGetParametros() { AplicarMascara = false, AtributoModelo = atributoModelo, RetornarComoString = true };

                    // Compares against bool.TrueString ("True"), so only values formatted exactly
                    // that way are counted as cases. A null value is not counted.
                    if (AtributoHelper.GetValorAtributo(j, parametros)?.ToString() == bool.TrueString)
                    {
                        entidadesCaso.Add(entidade);
                    }
                }

                // The dialog lists only the filtered cases and receives an empty link list and the
                // current case. The code goes on only when Continuar is true after the dialog
                // closes.
                PesquisaRapidaResultado pes = new PesquisaRapidaResultado(entidadesCaso, new List<Ligacao>(), _entidadeCaso, null);

                pes.ShowDialog();
                if (!pes.Continuar) return;

                _entidade = pes.EntidadeResultado;

                // Rejects picking the current case itself, compared by HashDiscriminadores.
                if (_entidade.HashDiscriminadores == _entidadeCaso.HashDiscriminadores)
                {
                    CbMessageBox.Show(Lang.Message("Nao_pode_haver_relacao_de_um_caso_consigo_mesmo"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                //Verifica se a entidade já está no caso
                if (tvCasosRelacionados.Items.OfType<TreeViewItem>().Where(x => (x.Tag as Entidade).HashDiscriminadores == _entidade.HashDiscriminadores).Count() != 0)
                {
                    CbMessageBox.Show(Lang.Message("Esta_entidade_ja_esta_incluida_na_arvore_de_casos_relacionados"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                AlterarVisualizacao();

                // Cleared first so repeated clicks do not stack fields from an earlier pick.
                stkAtributosEntidadeAlvo.Children.Clear();
                // Adds one input per attribute of the link model, then the standard link
                // attributes. btnConfirmarAlvo_Click reads the values back from this same panel.
                foreach (AtributoModelo atributoLigacao in _ligacaoModelo.Atributos)
                {
                    stkAtributosEntidadeAlvo.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoLigacao, TipoObjeto.Ligacao) as UIElement);
                }

                foreach (var atributoLigPadrao in AtributoHelper.GetAtributosPadraoLigacao(true, true))
                {
                    stkAtributosEntidadeAlvo.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoLigPadrao, TipoObjeto.Ligacao) as UIElement);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Shows the details and workflow of the selected case, or resets the panel to the splash
        /// when the selection becomes null.
        /// </summary>
        void tvCasosRelacionados_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (tvCasosRelacionados.SelectedItem != null)
                {
                    grdSplashCaso.Visibility = Visibility.Collapsed;
                    stkAtributosCaso.Visibility = Visibility.Visible;

                    Entidade entidadeSelecionada = (tvCasosRelacionados.SelectedItem as TreeViewItem).Tag as Entidade;

                    // Empties the rich text box before refilling it: selecting everything and
                    // replacing it with an empty string removes every paragraph.
                    rtbDadosCAsoRelacionado.SelectAll();
                    rtbDadosCAsoRelacionado.Selection.Text = "";

                    // A tree item whose Tag is not an Entidade leaves the text box cleared and the
                    // diagram as it was.
                    if (entidadeSelecionada != null)
                    {
                        PreencherDadosDoCasoRelacionado(entidadeSelecionada);

                        // PreencherDadosDoCasoRelacionado has already set _casoFluxo to this
                        // entity, so the diagram built here looks up statuses for the same case.
                        byte[] fluxoTrabalho = WorkFlowBO.GetFluxoDoCaso(entidadeSelecionada.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                        CarregarFluxogramaDoCaso(fluxoTrabalho, dgFluxogramaRelacionado);
                    }
                }
                else
                {
                    rtbDadosCAsoRelacionado.SelectAll();
                    rtbDadosCAsoRelacionado.Selection.Text = "";

                    tbNomeCasoRelacionado.Text = string.Empty;

                    grdSplashCaso.Visibility = Visibility.Visible;
                    stkAtributosCaso.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Leaves the form without saving. _entidade and the form fields stay as they are until the
        /// next add click.
        /// </summary>
        private void btnCancelarVisualizacaoAlvo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                grdAtributosAlvo.Visibility = Visibility.Collapsed;
                grdSplashCaso.Visibility = Visibility.Visible;
                stkBotoesInserirLigacao.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The order is: show details, check for duplicates, build the link, read the form,
        /// insert the link, record the involvement, add the tree item, then write the case log.
        /// </summary>
        private void btnConfirmarAlvo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs first because it writes the picked case's name into tbNomeCasoRelacionado,
                // which the log line below reads. It also shows that case's details and diagram.
                PreencherDadosDoCasoRelacionado(_entidade);

                if (!ValidarAdicaoDeVinculo()) return;

                TreeViewItem tviCasoRelacionado = new TreeViewItem
                {
                    Header = new UCTreeViewItemEntidadeLigacao(_entidade),
                    IsSelected = true,
                    Tag = _entidade
                };
                tviCasoRelacionado.MouseRightButtonUp += TviCasoRelacionado_MouseRightButtonDown;

                // The link runs from the current case to the picked one and carries the logged-in
                // user's id, or null when there is no user.
                _ligacao = new Ligacao(_ligacaoModelo, _entidadeCaso, _entidade, App.UsuarioLogado?.UsuarioID);

                // When the form values are rejected, nothing is saved and the form stays open; the
                // tree item built above is discarded.
                if (!AtributoUIHelper.InserirAtributosNoObjeto(_ligacao, stkAtributosEntidadeAlvo))
                {
                    return;
                }

                DBHelper tran = new DBHelper(App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise);

                // The link is written through the analysis server connection held in tran.
                LigacaoBO.Inserir(_ligacao, App.UsuarioLogado, Ferramenta.AnaliseDeVinculos, App.IPMaquina, tran);

                // Runs after the insert and passes _ligacao.IdBanco as it stands at that point,
                // recording the picked case as Alvo of the current case.
                EnvolvimentoCasoHelper.GravarEnvolvimento(_entidade.IdBanco, _ligacao.IdBanco, _entidadeCaso.IdBanco, TipoEnvolvimento.Alvo);

                // The item is added only after the link and the involvement are saved.
                tvCasosRelacionados.Items.Add(tviCasoRelacionado);

                // The log entry goes to the current case and names the picked case first and the
                // current case second.
                GestorHelper.GerarRegistroLogCaso(Lang.Message("O_caso_P0_foi_relacionado_ao_caso_P1", tbNomeCasoRelacionado.Text, _nomeCaso), _entidadeCaso.IdBanco);

                // Returns to the splash view, with the new item now in the tree.
                grdAtributosAlvo.Visibility = Visibility.Collapsed;
                grdSplashCaso.Visibility = Visibility.Visible;
                stkBotoesInserirLigacao.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region Eventos de Clique da TreeView

        /// <summary>
        /// Selects the clicked item so that ItemExcluir_Click, which reads SelectedItem, acts on
        /// it, then builds a context menu with a single delete entry.
        /// </summary>
        private void TviCasoRelacionado_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ((TreeViewItem)sender).IsSelected = true;
                var contextMenu = ContextMenuHelper.CriarMenuDeContexto();
                ContextMenuHelper.CriarItem(Lang.Label("Excluir_Relacao"), contextMenu, "Excluir", ItemExcluir_Click);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// After confirmation, deletes the link, then the Alvo involvement, then the tree item, and
        /// finally writes the log. If a step fails, the earlier steps stay done and the error is
        /// shown.
        /// </summary>
        private void ItemExcluir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Entidade entidade = ((TreeViewItem)tvCasosRelacionados.SelectedItem).Tag as Entidade;

                if (MessageBoxResult.Yes == CbMessageBox.Show(Lang.Message("Voce_esta_prestes_a_remover_a_relacao_desta_entidade_Deseja_continuar"),
                                                              Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta))
                {
                    // Looks up the 'Caso' entity and its 'Nome' attribute through
                    // GestorHelper.ItemPadrao to find the column and table that hold the case
                    // name.
                    EntidadePadrao entidadePadraoCaso = GestorHelper.ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");

                    EntidadeModelo entidadeModeloCaso = ModeloHelper.GetEntidade(App.Modelo, entidadePadraoCaso.NomeNoCaseboard);

                    AtributoPadrao atributoNome = GestorHelper.ItemPadrao.Entidades
                                                             .FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos
                                                             .FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
                    string NomeAtributoNome = ModeloHelper.GetAtributoModelo(entidadeModeloCaso, atributoNome.NomeNoCaseboard).Nome;
                    string tabela = entidadeModeloCaso.NomeTabelaBanco;
                    // The name is read before anything is deleted, so the log line can still name
                    // the related case.
                    string nomeCaso = WorkFlowBO.GetNomeDoCaso(entidade.IdBanco, NomeAtributoNome, tabela, App.ConfiguracaoCaseboard.Conexao);

                    // The link is found from the ids of the current case and the related case.
                    Ligacao ligacao = EnvolvimentoCasoHelper.GetLigacaoDoEnvolvimento(_entidadeCaso.IdBanco, entidade.IdBanco);
                    LigacaoBO.Excluir(new List<Ligacao>() { ligacao }, App.UsuarioLogado, Ferramenta.AnaliseDeVinculos, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);

                    WorkFlowBO.ExcluirRelacaoDoCaso(entidade.IdBanco, _entidadeCaso.IdBanco, TipoEnvolvimento.Alvo, App.ConfiguracaoCaseboard.Conexao);

                    tvCasosRelacionados.Items.Remove((TreeViewItem)tvCasosRelacionados.SelectedItem);

                    // Unlike the confirm path, this log entry is written against the related
                    // case's IdBanco rather than the current case's.
                    GestorHelper.GerarRegistroLogCaso(Lang.Message("Relacao_com_o_caso_P0_removida", nomeCaso), entidade.IdBanco);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
    }
}
