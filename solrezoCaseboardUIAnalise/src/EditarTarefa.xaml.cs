/*
 * A dialog window for creating or editing one workflow task (TarefaWorkFlow). The first
 * constructor starts with no task, and the second takes an existing task, sets Abertura and copies
 * that task into the fields. Picking a model entity in cbEntidadesModelo lists its attributes as
 * check items, and while Abertura is set the task's saved attribute choices are restored onto them
 * once. Produced documents live in lbDocumentosProduzidos as rows whose Tag holds a
 * DocumentoWorkFlow; they are added or edited through modal DocumentoEditar dialogs and removed
 * after confirmation, and their stored ids are noted in DocumentosAlterados and
 * DocumentosRemovidos. Confirmar checks the fields in a fixed order, creates or updates
 * TarefaWorkFlow, rebuilds its document list and sets Continuar before closing.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using MaterialDesignThemes.Wpf;
using Syncfusion.UI.Xaml.Diagram.Controls;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for EditarTarefa.xaml
    /// </summary>
    public partial class EditarTarefa : ChromelessWindow
    {
        #region Propriedades

        /// <summary>
        /// Holds the IdBanco of each produced document added or edited through DocumentoEditar. An
        /// id is added only when it is not already present, and a document with IdBanco 0 is never
        /// recorded.
        /// </summary>
        public List<int> DocumentosAlterados { get; set; } = new List<int>();
        /// <summary>
        /// Holds the IdBanco of each document whose row the user removed after confirming.
        /// Documents with IdBanco 0 are not recorded.
        /// </summary>
        public List<int> DocumentosRemovidos { get; set; } = new List<int>();
        /// <summary>
        /// This folder structure is handed to each DocumentoEditar. It is replaced by the one that
        /// dialog returns whenever the dialog ends with Continuar, so each later dialog sees the
        /// earlier changes.
        /// </summary>
        public List<PastaEstrutura> PastasEstrutura;

        /// <summary>
        /// TarefaWorkFlow esta propriedade eh nula quando o processo eh criado, caso ocorra a ediçao ela passa a ser carregada com a tarefa a ser editada
        /// </summary>
        public TarefaWorkFlow TarefaWorkFlow { get; set; }

        /// <summary>
        /// Looked up by IdBanco against a document's IdTipoDocumento to get the extension and icon
        /// shown in each document row.
        /// </summary>
        private List<TipoDeDocumento> TiposDeDocumento;

        /// <summary>
        /// Only the editing constructor sets this. PreencherAtributosNaTela uses it to restore the
        /// saved attributes on the first attribute fill and then clears it, so any later entity
        /// change starts from fresh items.
        /// </summary>
        private bool Abertura { get; set; }

        /// <summary>
        /// Becomes true only when btnConfirmar_Click passes every check; closing through Cancelar
        /// leaves it false.
        /// </summary>
        public bool Continuar = false;

        #endregion Propriedades

        #region Construtor
        /// <summary>
        /// Creation mode. TarefaWorkFlow stays null and Abertura stays false, so btnConfirmar_Click
        /// builds a new task from the fields.
        /// </summary>
        public EditarTarefa(List<TipoDeDocumento> listaTipos, List<PastaEstrutura> pastasEstrutura)
        {
            InitializeComponent();

            this.CarregarTiposDePeriodoDePrazo();
            this.CarregarListaDeTiposDeTarefa();
            CarregarListaDeEntidadesModelo();

            this.TiposDeDocumento = listaTipos;
            PastasEstrutura = pastasEstrutura;

            // Each of these six fields gets the asterisk hint, and btnConfirmar_Click requires
            // each of them before it saves.
            HintAssist.SetHint(this.txtNome, this.CriarIndicadorDeObrigatorio(Lang.Label("Nome")));
            HintAssist.SetHint(this.txtPrazo, this.CriarIndicadorDeObrigatorio(Lang.Label("Prazo")));
            HintAssist.SetHint(this.cbTipoPeriodo, this.CriarIndicadorDeObrigatorio(Lang.Label("Periodo")));
            HintAssist.SetHint(this.txtPrazoNotificacao, this.CriarIndicadorDeObrigatorio(Lang.Label("Prazo_de_Notificacao")));
            HintAssist.SetHint(this.cbPeriodoNotificacao, this.CriarIndicadorDeObrigatorio(Lang.Label("Periodo")));
            HintAssist.SetHint(this.cbTipoTarefa, this.CriarIndicadorDeObrigatorio(Lang.Label("Tipo_de_Tarefa")));
        }


        /// <summary>
        /// Editing mode. The combo boxes are loaded first because PreencherCampos selects items in
        /// them, and TiposDeDocumento must be set before PreencherCampos looks up document types.
        /// </summary>
        public EditarTarefa(TarefaWorkFlow tarefaWorkFlow, List<TipoDeDocumento> listaTipos, List<PastaEstrutura> pastasEstrutura)
        {
            InitializeComponent();

            CarregarTiposDePeriodoDePrazo();
            CarregarListaDeTiposDeTarefa();
            CarregarListaDeEntidadesModelo();

            TarefaWorkFlow = tarefaWorkFlow;
            this.TiposDeDocumento = listaTipos;
            PastasEstrutura = pastasEstrutura;
            // Abertura must be true before PreencherCampos selects the task's entity, so that the
            // attribute fill this selection triggers restores the saved configuration.
            Abertura = true;
            this.PreencherCampos();

            HintAssist.SetHint(this.txtNome, this.CriarIndicadorDeObrigatorio(Lang.Label("Nome")));
            HintAssist.SetHint(this.txtPrazo, this.CriarIndicadorDeObrigatorio(Lang.Label("Prazo")));
            HintAssist.SetHint(this.cbTipoPeriodo, this.CriarIndicadorDeObrigatorio(Lang.Label("Periodo")));
            HintAssist.SetHint(this.txtPrazoNotificacao, this.CriarIndicadorDeObrigatorio(Lang.Label("Prazo_de_Notificacao")));
            HintAssist.SetHint(this.cbPeriodoNotificacao, this.CriarIndicadorDeObrigatorio(Lang.Label("Periodo")));
            HintAssist.SetHint(this.cbTipoTarefa, this.CriarIndicadorDeObrigatorio(Lang.Label("Tipo_de_Tarefa")));
        }
        #endregion Construtor

        #region Métodos

        /// <summary>
        /// Lista as entidadesModelo para o usuario selecionar qual entidade associar à tarefa
        /// </summary>
        private void CarregarListaDeEntidadesModelo()
        {
            // A blank EntidadeModelo goes first as the no-entity choice. Later code treats an
            // entry with an empty NomeExibicao, or an empty Nome in GerarConfiguracaoDeAtributos,
            // as no entity. Items are added directly rather than through ItemsSource, which is
            // what lets Insert work here.
            this.cbEntidadesModelo.Items.Insert(0, new EntidadeModelo());

            this.cbEntidadesModelo.DisplayMemberPath = "NomeExibicao";
            // The real entities follow, sorted by display name, so index 0 is always the blank
            // entry.
            foreach (EntidadeModelo ent in App.Modelo.Entidades.OrderBy(ent => ent.NomeExibicao))
            {
                this.cbEntidadesModelo.Items.Add(ent);
            }
            // With the blank entry selected, a new task has no attribute configuration unless the
            // user picks an entity.
            this.cbEntidadesModelo.SelectedIndex = 0;
        }

        /// <summary>
        /// Puts the task being edited into the fields, the reverse of btnConfirmar_Click. Choosing its entity runs
        /// cbEntidadesModelo_SelectionChanged, which reapplies the saved attributes while Abertura is set.
        /// </summary>
        private void PreencherCampos()
        {
            this.txtNome.Text = TarefaWorkFlow.Nome;
            this.txtDescricao.Text = TarefaWorkFlow.Descricao;
            this.txtPrazo.Text = TarefaWorkFlow.PrazoTarefa.ToString();
            // Each period item is matched by the TipoPeriodo in its Tag. If no item matches,
            // SelectedItem becomes null and Confirmar asks for the period.
            this.cbTipoPeriodo.SelectedItem = this.cbTipoPeriodo.Items.OfType<ComboBoxItem>().FirstOrDefault(i => (TipoPeriodo)i.Tag == TarefaWorkFlow.TipoPeriodo);
            this.txtPrazoNotificacao.Text = TarefaWorkFlow.PrazoNotificacao.ToString();
            this.cbPeriodoNotificacao.SelectedItem = this.cbPeriodoNotificacao.Items.OfType<ComboBoxItem>().FirstOrDefault(i => (TipoPeriodo)i.Tag == TarefaWorkFlow.PeriodoNotificacao);
            this.cbTipoTarefa.SelectedItem = this.cbTipoTarefa.Items.OfType<ItemTipoTarefa>().FirstOrDefault(i => i.GetTipoTarefa() == TarefaWorkFlow.TipoTarefa);
            // The entity is matched by the Nome of the saved configuration. With no saved
            // Atributos, the blank entry set at load stays selected.
            if (TarefaWorkFlow.Atributos != null)
                this.cbEntidadesModelo.SelectedItem = this.cbEntidadesModelo.Items.OfType<EntidadeModelo>().FirstOrDefault(ent => ent.Nome == TarefaWorkFlow.Atributos.Nome);
            // A null DocumentosProduzidos is read as an empty list. Each row is built as in
            // btnAdicionarDocumentoProduzido_Click, with the DocumentoWorkFlow in Tag and the edit
            // and remove handlers attached.
            foreach (DocumentoWorkFlow documento in TarefaWorkFlow.DocumentosProduzidos ?? new List<DocumentoWorkFlow>())
            {
                var tipoDocumento = TiposDeDocumento.FirstOrDefault(x => x.IdBanco == documento.IdTipoDocumento);
                ListBoxItem item = new ListBoxItem { Content = new UCDocumentoItem(documento.Nome, tipoDocumento.Extensao, tipoDocumento.Icone, documento.Quantidade), Tag = documento };
                item.MouseDoubleClick += NovoItem_MouseDoubleClick;
                ((UCDocumentoItem)item.Content).btnRemover.Click += BtnRemover_Click;
                this.lbDocumentosProduzidos.Items.Add(item);
            }
        }

        /// <summary>
        /// Apenas recarrega a configuração de atributos da tarefa caso o caso esteja em edição
        /// </summary>
        private void CarregarAtributosConfigurados(ConfiguracaoAtributos atributos)
        {
            // If any saved attribute has an empty name, nothing is restored and the items stay as
            // PreencherAtributosNaTela built them.
            if (atributos.Atributos.Any(atr => String.IsNullOrEmpty(atr.Nome)))
                return;
            // Matching is by attribute name. Each entity attribute that also appears in the saved
            // list is checked, and its AtributoTarefa is swapped for the saved one, which keeps
            // saved settings such as AplicarPadrao and Padrao. Saved names that the entity lacks
            // are ignored.
            foreach (ItemCheckBoxAtributo item in this.stkAtributos.ItemsSource as List<ItemCheckBoxAtributo>)
            {
                if (atributos.Atributos.Select(atr => atr.Nome).Contains(item.AtributoTarefa.Nome))
                {
                    item.Selecionado = true;
                    item.AtributoTarefa = atributos.Atributos.FirstOrDefault(atr => atr.Nome == item.AtributoTarefa.Nome);
                }
            }
        }

        /// <summary>
        /// Esse metodo carrega os tipos de tarefa disponiveis para serem definidos no processo
        /// </summary>
        private void CarregarListaDeTiposDeTarefa()
        {
            // This order must match the index switch in cbTipoTarefa_SelectionChanged, which maps
            // SelectedIndex 0 to 5 onto these same TaskType values for the preview node.
            List<ItemTipoTarefa> lstTiposDeTarefa = new List<ItemTipoTarefa>();
            lstTiposDeTarefa.Add(new ItemTipoTarefa(TaskType.Default));
            lstTiposDeTarefa.Add(new ItemTipoTarefa(TaskType.ServiceTask));
            lstTiposDeTarefa.Add(new ItemTipoTarefa(TaskType.Send));
            lstTiposDeTarefa.Add(new ItemTipoTarefa(TaskType.User));
            lstTiposDeTarefa.Add(new ItemTipoTarefa(TaskType.Manual));
            lstTiposDeTarefa.Add(new ItemTipoTarefa(TaskType.Script));

            this.cbTipoTarefa.ItemsSource = lstTiposDeTarefa;
        }

        /// <summary>
        /// Esse metodo carrega os tipos de Periodo de tempo disponiveis para serem definidos no processo
        /// </summary>
        private void CarregarTiposDePeriodoDePrazo()
        {
            // Each item shows a translated label and keeps its TipoPeriodo in Tag. PreencherCampos
            // matches against that Tag, and btnConfirmar_Click saves it.
            List<ComboBoxItem> tiposDePeriodo = new List<ComboBoxItem>();
            tiposDePeriodo.Add(new ComboBoxItem() { Content = Lang.Label("Horas"), Tag = TipoPeriodo.Horas });
            tiposDePeriodo.Add(new ComboBoxItem() { Content = Lang.Label("Dias"), Tag = TipoPeriodo.Dias });
            tiposDePeriodo.Add(new ComboBoxItem() { Content = Lang.Label("Semanas"), Tag = TipoPeriodo.Semanas });
            tiposDePeriodo.Add(new ComboBoxItem() { Content = Lang.Label("Meses"), Tag = TipoPeriodo.Meses });

            this.cbTipoPeriodo.ItemsSource = tiposDePeriodo;
            // Each combo box gets its own copies of the items and keeps its own selection. The Tag
            // holds the TipoPeriodo that is saved.
            this.cbPeriodoNotificacao.ItemsSource = tiposDePeriodo.Select(i => new ComboBoxItem() { Content = i.Content, Tag = i.Tag }).ToList();
        }

        /// <summary>
        /// Metodo para gerar o campo com a label e o asterisco indicando que o campo é obrigatorio, recebe a label exibida para o usuario
        /// </summary>
        /// <param name="label">String de label do campo</param>
        /// <returns>Retorna um General control contendo a label e o asterico</returns>
        StackPanel CriarIndicadorDeObrigatorio(string label)
        {
            // A new panel is built on every call because a WPF element can have only one parent,
            // so one panel cannot be the hint of several fields.
            StackPanel stack = new StackPanel() { Orientation = Orientation.Horizontal };
            TextBlock lbl = new TextBlock() { Text = label };
            stack.Children.Add(lbl);
            Image asterisk = new Image();
            // The asterisk comes from the application resource Obrigatorio. If that resource is
            // not an ImageSource, the as cast gives null and the 13 by 13 image stays empty.
            asterisk.Source = App.Current.Resources["Obrigatorio"] as ImageSource;
            asterisk.Width = 13.0;
            asterisk.Height = 13.0;
            asterisk.Margin = new Thickness(8.0, 0.0, 0.0, 0.0);
            stack.Children.Add(asterisk);
            return stack;
        }

        /// <summary>
        /// Gera a configuração de atributos para a tarefa
        /// </summary>
        /// <returns></returns>
        private ConfiguracaoAtributos GerarConfiguracaoDeAtributos()
        {
            // Returns null, meaning the task is saved without attributes, when the selected entity
            // has an empty Nome.
            if (String.IsNullOrEmpty((this.cbEntidadesModelo.SelectedItem as EntidadeModelo).Nome))
                return null;
            ConfiguracaoAtributos configuracao = new ConfiguracaoAtributos();
            configuracao.SetJEntidadeModelo(this.cbEntidadesModelo.SelectedItem as EntidadeModelo);
            // Only the checked attributes are stored; see MontarAtributosDaTarefa.
            configuracao.Atributos = MontarAtributosDaTarefa();
            return configuracao;
        }

        /// <summary>
        /// Monta a lista de atributos da configuração para serem gravados em uma configuração
        /// </summary>
        /// <returns></returns>
        private List<AtributoTarefa> MontarAtributosDaTarefa()
        {
            List<AtributoTarefa> lstAtributos = new List<AtributoTarefa>();
            // Collects the AtributoTarefa of each checked item in display order. Items restored by
            // CarregarAtributosConfigurados already hold the saved objects.
            foreach (ItemCheckBoxAtributo item in (this.stkAtributos.ItemsSource as List<ItemCheckBoxAtributo>).Where(x => x.Selecionado))
            {
                lstAtributos.Add(item.AtributoTarefa);
            }
            return lstAtributos;
        }

        /// <summary>
        /// Usado para mostrar as msgs ao usuario indicando as informações necessarias
        /// </summary>
        /// <returns></returns>
        private bool ValidarConfiguracaoDeAtributos()
        {
            // Returns true, so Confirmar continues, when no entity is selected or the selected one
            // has no display name; in that case no attributes are required.
            if (this.cbEntidadesModelo.SelectedItem == null)
                return true;
            if (String.IsNullOrEmpty((this.cbEntidadesModelo.SelectedItem as EntidadeModelo).NomeExibicao))
                return true;
            // An entity is selected but no attribute list was built for it, which is the state
            // LimparSelecaoDeAtributos leaves behind.
            if (this.stkAtributos.ItemsSource == null)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_atributo_encontrado"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }
            // At least one attribute must be checked.
            if (!(this.stkAtributos.ItemsSource as List<ItemCheckBoxAtributo>).Any(x => x.Selecionado))
            {
                CbMessageBox.Show(Lang.Message("Selecione_os_atributos_a_serem_preenchidos_na_tarefa_para_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }
            // The name-pattern rules are checked last; see ValidarPadroes.
            if (!ValidarPadroes())
                return false;
            return true;
        }

        /// <summary>
        /// Remove a seleção de atributos da tela
        /// </summary>
        private void LimparSelecaoDeAtributos()
        {
            // Restores the default blue entity icon and shows the splash grid in place of the
            // attribute list. A null ItemsSource is what ValidarConfiguracaoDeAtributos reports as
            // no attributes found.
            this.imgIconeEntidade.Source = App.Current.Resources["EntidadeAzul"] as ImageSource;
            this.stkAtributos.ItemsSource = null;
            this.stkAtributos.Visibility = Visibility.Hidden;
            this.grdSplash.Visibility = Visibility.Visible;
        }
        
        /// <summary>
        /// Cria os controles visuais para exibir os atributos da entidade modelo selecionada
        /// </summary>
        /// <param name="entidadeModelo"></param>
        private void PreencherAtributosNaTela(EntidadeModelo entidadeModelo)
        {
            // A fresh check item is made for every model attribute and replaces any earlier list,
            // so switching entity drops the earlier choices.
            List<ItemCheckBoxAtributo> lstItemCheckBoxAtributo = new List<ItemCheckBoxAtributo>();
            foreach (AtributoModelo atributoModelo in entidadeModelo.Atributos)
            {
                ItemCheckBoxAtributo itemCheckBoxAtributo = new ItemCheckBoxAtributo(atributoModelo);
                lstItemCheckBoxAtributo.Add(itemCheckBoxAtributo);
            }
            this.stkAtributos.ItemsSource = lstItemCheckBoxAtributo;
            // Saved choices are restored only on the first fill of an editing session, because
            // Abertura is cleared after any fill.
            if (this.Abertura && TarefaWorkFlow.Atributos != null)
                this.CarregarAtributosConfigurados(this.TarefaWorkFlow.Atributos);
            Abertura = false;
            this.grdSplash.Visibility = Visibility.Hidden;
            this.stkAtributos.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Validações dos atributos com o padrão do nome do caso selecionado
        /// </summary>
        /// <returns></returns>
        private bool ValidarPadroes()
        {
            // This matches when the text contains at least one 0 character anywhere.
            Regex numeracao = new Regex("[0]");
            // Covers every item whose AtributoTarefa has AplicarPadrao, whether or not that item
            // is checked. The first rule that fails shows its message and returns false.
            foreach (AtributoTarefa atributoTarefa in (this.stkAtributos.ItemsSource as List<ItemCheckBoxAtributo>).Select(x => x.AtributoTarefa).Where(atr => atr.AplicarPadrao))
            {
                if (String.IsNullOrEmpty(atributoTarefa.Padrao))
                {
                    CbMessageBox.Show(Lang.Message("Digite_um_padrao_para_nomes_dos_casos"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
                // Both a { and a } must appear somewhere in the pattern.
                if (atributoTarefa.Padrao.LastIndexOf("{") < 0 || atributoTarefa.Padrao.LastIndexOf("}") < 0)
                {
                    CbMessageBox.Show(Lang.Message("Insira_a_formatacao_para_numeracao_dos_casos"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
                // Takes the text between the first { and the } after it. "Caso-{000}" gives "000",
                // which contains a 0 and passes. "Caso-{NN}" gives "NN" and fails, and "}x{" gives
                // an empty string and fails.
                if (!numeracao.Match(atributoTarefa.Padrao.Split('{')[1].Split('}')[0]).Success)
                {
                    CbMessageBox.Show(Lang.Message("Digite_a_numeracao_entre_as_chaves_somente_com_o_numero_0"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
            }
            return true;
        }

        #endregion Métodos

        #region Eventos
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes without setting Continuar. This window changes TarefaWorkFlow only in
                // btnConfirmar_Click, so an edited task keeps its earlier field values.
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>Enter in the name confirms, as the Confirmar button does.</summary>
        private void txtNome_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The key's sender and arguments are passed on as they are; btnConfirmar_Click uses
            // neither.
            if (e.Key == System.Windows.Input.Key.Enter)
                btnConfirmar_Click(sender, e);
        }

        /// <summary>
        /// Any exception is shown in a message box, and the window stays open with Continuar false.
        /// For example, Convert.ToInt32 throws on a prazo such as "99999999999" that does not fit
        /// in an Int32.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order and stop at the first failure, which shows a message and
            // focuses the field: name, prazo, notification prazo, period, notification period,
            // task type, then attributes.
            try
            {
                //如果名称编辑框输入为空，则提示请输入名称。
                if (String.IsNullOrEmpty(this.txtNome.Text.TrimEnd()))
                {
                    // Because of TrimEnd, a name made only of spaces counts as empty. The saved
                    // Nome still keeps the untrimmed text, leading spaces included.
                    CbMessageBox.Show(Lang.Message("Digite_o_nome_da_tarefa_para_continuar"));
                    this.txtNome.Focus();
                    return;
                }
                //如果期间编辑框输入为空，则提示请输入期间。
                if (String.IsNullOrEmpty(this.txtPrazo.Text))
                {
                    CbMessageBox.Show(Lang.Message("Digite_o_prazo_da_tarefa_para_continuar"));
                    this.txtPrazo.Focus();
                    return;
                }
                //如果期间通知编辑框输入为空，则提示请输入期间通知。
                if (String.IsNullOrEmpty(this.txtPrazoNotificacao.Text))
                {
                    CbMessageBox.Show(Lang.Message("Digite_o_prazo_de_notificacao_da_tarefa_para_continuar"));
                    this.txtPrazoNotificacao.Focus();
                    return;
                }
                //如果时间段列表选择为空，则提示请选择时间段列表。
                if (this.cbTipoPeriodo.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Defina_o_periodo_do_prazo_para_continuar"));
                    this.cbTipoPeriodo.Focus();
                    return;
                }
                //如果时间段通知列表选择为空，则提示请选择时间段通知列表。
                if (this.cbPeriodoNotificacao.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Defina_o_periodo_do_prazo_de_notificacao_para_continuar"));
                    this.cbPeriodoNotificacao.Focus();
                    return;
                }
                //如果流程节点类型列表选择为空，则提示请选择流程节点类型列表。
                if (this.cbTipoTarefa.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Defina_o_tipo_de_tarefa_para_continuar"));
                    this.cbTipoTarefa.Focus();
                    return;
                }
                //验证属性配置信息
                if (!this.ValidarConfiguracaoDeAtributos())
                    return;
                //如果'流程节点'对象为null,则新创建流程节点对象。
                if (this.TarefaWorkFlow == null)
                {
                    #region Cria Atributo

                    // Only a new task gets the creation user and time; the else branch keeps those
                    // of the existing task. When a period Tag is not a TipoPeriodo, the saved
                    // value is default(TipoPeriodo).
                    this.TarefaWorkFlow = new TarefaWorkFlow()
                    {
                        Nome = this.txtNome.Text,
                        Descricao = this.txtDescricao.Text,
                        PrazoTarefa = System.Convert.ToInt32(this.txtPrazo.Text),
                        TipoPeriodo = ((ComboBoxItem)this.cbTipoPeriodo.SelectedItem).Tag as TipoPeriodo? ?? default(TipoPeriodo),
                        PrazoNotificacao = System.Convert.ToInt32(this.txtPrazoNotificacao.Text),
                        PeriodoNotificacao = ((ComboBoxItem)this.cbPeriodoNotificacao.SelectedItem).Tag as TipoPeriodo? ?? default(TipoPeriodo),
                        TipoTarefa = (this.cbTipoTarefa.SelectedItem as ItemTipoTarefa).GetTipoTarefa(),
                        Atributos = this.GerarConfiguracaoDeAtributos(),
                        UsuarioIdCriacao = App.UsuarioLogado.UsuarioID,
                        DataCriacao = DateTime.Now,
                    };
                }
                else
                {
                    // The TarefaWorkFlow given to the constructor is changed in place. Atributos
                    // is replaced each time and becomes null when the selected entity has an empty
                    // Nome.
                    this.TarefaWorkFlow.Nome = this.txtNome.Text;
                    this.TarefaWorkFlow.Descricao = this.txtDescricao.Text;
                    this.TarefaWorkFlow.PrazoTarefa = System.Convert.ToInt32(this.txtPrazo.Text);
                    this.TarefaWorkFlow.TipoPeriodo = ((ComboBoxItem)this.cbTipoPeriodo.SelectedItem).Tag as TipoPeriodo? ?? default(TipoPeriodo);
                    this.TarefaWorkFlow.PrazoNotificacao = System.Convert.ToInt32(this.txtPrazoNotificacao.Text);
                    this.TarefaWorkFlow.PeriodoNotificacao = ((ComboBoxItem)this.cbPeriodoNotificacao.SelectedItem).Tag as TipoPeriodo? ?? default(TipoPeriodo);
                    this.TarefaWorkFlow.TipoTarefa = (this.cbTipoTarefa.SelectedItem as ItemTipoTarefa).GetTipoTarefa();
                    this.TarefaWorkFlow.Atributos = this.GerarConfiguracaoDeAtributos();
                }
                #endregion Cria Atributo



                #region Cria documentos relacionados ao Atributo atual
                // When the list is empty and the task has no DocumentosProduzidos, nothing is set.
                // Otherwise the collection is rebuilt from the list in display order.
                if (this.lbDocumentosProduzidos.Items.Count != 0 || this.TarefaWorkFlow.DocumentosProduzidos != null)
                {
                    this.TarefaWorkFlow.DocumentosProduzidos = new List<DocumentoWorkFlow>();

                    foreach (var item in this.lbDocumentosProduzidos.Items)
                    {
                        // Each Tag holds the DocumentoWorkFlow that DocumentoEditar last returned
                        // for that row.
                        var documento = ((ListBoxItem)item).Tag as DocumentoWorkFlow;
                        this.TarefaWorkFlow.DocumentosProduzidos.Add(documento);
                    }
                }
                #endregion Cria documentos relacionados ao Atributo atual

                this.Continuar = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void tbEditar_SelectedIndexChanged(object sender, SelectedItemChangedEventArgs e)
        {
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void cbTipoTarefa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Updates the task-type preview on nodeTarefa by index. SelectedIndex -1, meaning
                // no selection, matches no case and leaves the preview as it was.
                switch (this.cbTipoTarefa.SelectedIndex)
                {
                    case 0:
                        this.nodeTarefa.TaskType = TaskType.Default;
                        break;
                    case 1:
                        this.nodeTarefa.TaskType = TaskType.ServiceTask;
                        break;
                    case 2:
                        this.nodeTarefa.TaskType = TaskType.Send;
                        break;
                    case 3:
                        this.nodeTarefa.TaskType = TaskType.User;
                        break;
                    case 4:
                        this.nodeTarefa.TaskType = TaskType.Manual;
                        break;
                    case 5:
                        this.nodeTarefa.TaskType = TaskType.Script;
                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);//显示"出错错误提示框。
            }

        }

        private void txtPrazo_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Marking the event handled drops the typed text when it contains any non-digit.
                // For example, "7" gets through, while "-" or "a" is discarded.
                e.Handled = new Regex("[^0-9]+").IsMatch(e.Text);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);//显示"出错错误提示框。
            }
        }

        private void btnAdicionarDocumentoConsumido_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnAdicionarDocumentoProduzido_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens a modal DocumentoEditar for a new document; nothing changes unless that
                // dialog ends with Continuar.
                var novoDocumento = new DocumentoEditar(this.TiposDeDocumento, PastasEstrutura);
                novoDocumento.ShowDialog();

                if (novoDocumento.Continuar)
                {
                    PastasEstrutura = novoDocumento.PastasEstrutura;
                    // A returned document with a nonzero IdBanco is noted once in
                    // DocumentosAlterados.
                    if (novoDocumento.Documento.IdBanco != 0)
                    {
                        if (!DocumentosAlterados.Contains(novoDocumento.Documento.IdBanco))
                            DocumentosAlterados.Add(novoDocumento.Documento.IdBanco);
                    }

                    var documento = novoDocumento.Documento;
                    var tipoDocumento = TiposDeDocumento.FirstOrDefault(x => x.IdBanco == documento.IdTipoDocumento);
                    //Chama o construtor da classe UCDocumentoItem, passa como parametro o nome do documento, extensao e o icone.
                    ListBoxItem newItem = new ListBoxItem();
                    // The type found by IdTipoDocumento supplies the extension and icon shown in
                    // the row.
                    newItem.Content = new UCDocumentoItem(documento.Nome, tipoDocumento.Extensao, tipoDocumento.Icone, documento.Quantidade);
                    newItem.Tag = documento;

                    //鼠标双击事件
                    newItem.MouseDoubleClick += NovoItem_MouseDoubleClick;
                    ((UCDocumentoItem)newItem.Content).btnRemover.Click += BtnRemover_Click;
                    // New rows go at the end, which is also their order in DocumentosProduzidos
                    // after Confirmar.
                    this.lbDocumentosProduzidos.Items.Add(newItem);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void BtnRemover_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBoxResult.Yes == CbMessageBox.Show(Lang.Message("Deseja_remover_este_item_da_lista"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta))
            {
                // Walks up from the clicked button through Grid and UCDocumentoItem to the
                // ListBoxItem. This only works while the button sits directly in a Grid whose
                // parent is the UCDocumentoItem, and that control is the row's Content.
                var item = (ListBoxItem)((UCDocumentoItem)((Grid)((Button)sender).Parent).Parent).Parent;
                this.lbDocumentosProduzidos.Items.Remove(item);
                // Only documents with a nonzero IdBanco are recorded as removed, though the row is
                // gone either way. DocumentosAlterados is not touched.
                if ((item.Tag as DocumentoWorkFlow).IdBanco != 0)
                {
                    DocumentosRemovidos.Add((item.Tag as DocumentoWorkFlow).IdBanco);
                }
            }
        }

        private void NovoItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // sender is the row itself, because this handler is attached to each ListBoxItem.
                var item = sender as ListBoxItem;
                DocumentoWorkFlow documentoWorkFlow = (DocumentoWorkFlow)item.Tag;

                // The dialog gets the row's current DocumentoWorkFlow. On Continuar, the row's Tag
                // is replaced by the Documento it returns.
                var janelaEditar = new DocumentoEditar(documentoWorkFlow, this.TiposDeDocumento, PastasEstrutura);
                janelaEditar.ShowDialog();

                if (janelaEditar.Continuar)
                {
                    TipoDeDocumento tipoDocumentoEditado = TiposDeDocumento.FirstOrDefault(x => x.IdBanco == janelaEditar.Documento.IdTipoDocumento);
                    item.Tag = janelaEditar.Documento;
                    // A nonzero IdBanco is noted once in DocumentosAlterados. The row's
                    // UCDocumentoItem is then updated in place rather than rebuilt, so its
                    // handlers stay attached. Its quantity text is the Quantidade_DP label
                    // followed by the number.
                    if (janelaEditar.Documento.IdBanco != 0)
                    {
                        if (!DocumentosAlterados.Contains(janelaEditar.Documento.IdBanco))
                            DocumentosAlterados.Add(janelaEditar.Documento.IdBanco);
                    }
                    ((UCDocumentoItem)item.Content).tbNome.Text = janelaEditar.Documento.Nome;
                    ((UCDocumentoItem)item.Content).tbExtensao.Text = tipoDocumentoEditado.Extensao;
                    ((UCDocumentoItem)item.Content).tbQuantidade.Text = Lang.Label("Quantidade_DP") + janelaEditar.Documento.Quantidade.ToString();
                    ((UCDocumentoItem)item.Content).imgIcone.Source = tipoDocumentoEditado.Icone;
                    // Adopts the folder structure returned by the dialog, as the add handler also
                    // does.
                    PastasEstrutura = janelaEditar.PastasEstrutura;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void ToolTip_ToolTipOpening(object sender, RoutedEventArgs e)
        {
        }

        private void cbEntidadesModelo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.cbEntidadesModelo.SelectedItem == null)
                    return;
                EntidadeModelo entidadeModelo = this.cbEntidadesModelo.SelectedItem as EntidadeModelo;
                // An entity with an empty display name counts as no entity and clears the
                // attribute panel.
                if (String.IsNullOrEmpty(entidadeModelo.NomeExibicao))
                {
                    this.LimparSelecaoDeAtributos();
                    return;
                }

                //Exibir o icone correspondente
                this.imgIconeEntidade.Source = IconeHelper.GetIcone(entidadeModelo.Icones[0]);

                // Runs after the icon is set. If the icon lookup throws, the catch below shows the
                // message and this call is skipped, leaving the earlier attribute list on screen.
                this.PreencherAtributosNaTela(entidadeModelo);



            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion Eventos
    }
}
