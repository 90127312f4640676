/*
 * Shows a workflow request against one case task and lets the user accept or reject it. The
 * constructor loads the task through WorkFlowBO and adds the fields for the request type: an
 * action label, team-user checkboxes, or a suggested and new deadline. It then sizes a one-node
 * diagram to the task and fills in the task details and the case name. Confirm validates the
 * type-specific input, writes the chosen users into UsuariosSelecionados or the new deadline into
 * SolicitacaoWorkFlow, and sets Aceitar; Reject sets Rejeitar; Cancel sets neither. All results
 * stay in public members for the opener to read after the window closes.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.SfSkinManager;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para JanelaSolicitacao.xaml
    /// </summary>
    public partial class JanelaSolicitacao : ChromelessWindow
    {
        public SolicitacaoWorkFlow SolicitacaoWorkFlow { get; set; }

        public TarefaCaso TarefaCaso { get; set; }

        /// <summary>
        /// Stays empty unless an AlterarResponsavel request is confirmed; it then holds only the
        /// checked users' IDs, each mapped to true.
        /// </summary>
        public Dictionary<int, bool> UsuariosSelecionados { get; set; } = new Dictionary<int, bool>();

        /// <summary>
        /// Both flags are false when the window is closed any way other than confirm or reject;
        /// confirm sets only Aceitar and reject sets only Rejeitar.
        /// </summary>
        public bool Aceitar = false;
        public bool Rejeitar = false;

        private TipoSolicitacao TipoSolicitacao { get; set; }

        public JanelaSolicitacao(SolicitacaoWorkFlow solicitacaoWorkFlow, TipoSolicitacao tipo)
        {
            InitializeComponent();
            this.TipoSolicitacao = tipo;
            this.SolicitacaoWorkFlow = solicitacaoWorkFlow;
            // The task must be loaded before the switch below, because the AlterarResponsavel
            // branch reads its IDs and team to fetch the users.
            this.TarefaCaso = WorkFlowBO.GetTarefaDoCaso(SolicitacaoWorkFlow.IdTarefa, SolicitacaoWorkFlow.IdCaso, App.ConfiguracaoCaseboard.Conexao);

            // Configurar os campos a partir do tipo:
            switch (tipo)
            {
                case TipoSolicitacao.Pausar: CarregarCamposPausarTarefa(); break;
                case TipoSolicitacao.Cancelar: CarregarCamposCancelarTarefa(); break;
                case TipoSolicitacao.Abortar: CarregarCamposAbortarTarefa(); break;
                case TipoSolicitacao.AlterarResponsavel: CarregarCamposTrocarDeUsuarioTarefa(); break;
                case TipoSolicitacao.AlterarPrazo: CarregarCamposAlterarPrazoTarefa(); break;
                case TipoSolicitacao.Priorizar: CarregarCamposAlterarPrioridadeTarefa(); break;
            }

            // The page height and width are taken from the task node's size on a single page, so
            // the diagram's page is just large enough for that one node.
            SfSkinManager.SetTheme(diagram, new Theme("MaterialLight"));
            diagram.PageSettings.MultiplePage = false;
            diagram.PageSettings.PageHeight = nodeTarefa.UnitHeight;
            diagram.PageSettings.PageWidth = nodeTarefa.UnitWidth;

            // Buscar os dados necessários para os campos:
            PreencherCamposDaTarefa();
        }

        /// <summary>Draws the task's node in the style of its status (the same styles as the case's lanes).</summary>
        private void PreencherNodeTarefa(TarefaCaso tarefaCaso)
        {
            nodeTarefa.ShapeStyle = TarefaHelper.GetStyle(tarefaCaso.Status);
        }

        private void PreencherCamposDaTarefa()
        {
            this.txtTitulo.Text = TarefaCaso.Nome;
            this.tbDescricao.Text = TarefaCaso.Descricao;

            // Definir o status da tarefa:
            switch (TarefaCaso.Status)
            {
                case StatusTarefa.EmEspera: this.tbStatus.Text = Lang.Label("Em_Espera"); break;
                case StatusTarefa.EmDia: this.tbStatus.Text = Lang.Label("Em_Dia"); break;
                case StatusTarefa.Atrasada: this.tbStatus.Text = Lang.Label("Atrasada"); break;
                case StatusTarefa.Cancelada: this.tbStatus.Text = Lang.Label("Cancelada"); break;
                case StatusTarefa.Finalizada: this.tbStatus.Text = Lang.Label("Finalizada"); break;
                case StatusTarefa.Pausada: this.tbStatus.Text = Lang.Label("Pausada"); break;
                case StatusTarefa.Vencendo: this.tbStatus.Text = Lang.Label("Vencendo"); break;
                case StatusTarefa.EmEsperaGateway: this.tbStatus.Text = Lang.Label("Em_Espera_Por_Gateway"); break;
            }
            // Definir o tipo da tarefa
            switch (TarefaCaso.TipoTarefa)
            {
                case TipoTarefa.Generico: this.tbTipo.Text = Lang.Label("Generica"); break;
                case TipoTarefa.Servico: this.tbTipo.Text = Lang.Label("Servico"); break;
                case TipoTarefa.Manual: this.tbTipo.Text = Lang.Label("Manual"); break;
                case TipoTarefa.RegraDeNegocio: this.tbTipo.Text = Lang.Label("Regra_de_Negocio"); break;
                case TipoTarefa.Usuario: this.tbTipo.Text = Lang.Label("Usuario"); break;
                case TipoTarefa.Script: this.tbTipo.Text = Lang.Label("Script"); break;
            }

            // Pegar o nome do caso:
            CarregarNomeDoCaso(TarefaCaso);

            // Configurar a tarefa no diagrama:
            PreencherNodeTarefa(TarefaCaso);
        }

        private void CarregarNomeDoCaso(TarefaCaso tarefaCaso)
        {
            // Resolves where the case name is stored. It takes the default item whose provider is
            // "Gestor de Caso", that item's entity shown as "Caso" and the entity's "Nome"
            // attribute, and maps them to the model's entity and attribute. This gives the column
            // and table that GetNomeDoCaso queries for this case ID. Each FirstOrDefault yields
            // null when nothing matches, and the next member access then throws; this runs from
            // the constructor outside any try, so the exception leaves the constructor.
            var itemGestor = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Gestor de Caso");
            var entidadeCaso = itemGestor.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            var entidade = ModeloHelper.GetEntidade(App.Modelo, entidadeCaso.NomeNoCaseboard);
            var atributoNomePadrao = itemGestor.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
            var atributoCaso = ModeloHelper.GetAtributoModelo(entidade, atributoNomePadrao.NomeNoCaseboard);

            var campoNome = atributoCaso.Nome;
            var tabela = entidade.NomeTabelaBanco;

            this.tbCaso.Text = WorkFlowBO.GetNomeDoCaso(tarefaCaso.IdCaso, campoNome, tabela, App.ConfiguracaoCaseboard.Conexao);
        }

        private void CarregarCamposAlterarPrioridadeTarefa()
        {
            this.tbAcao.Text = Lang.Label("Alterar_Prioridade_da_Tarefa");
        }

        private void CarregarCamposAlterarPrazoTarefa()
        {
            this.tbAcao.Text = Lang.Label("Alterar_Prazo_da_Tarefa");

            // Definir o tipo de período:
            string tipoPeriodo = String.Empty;
            // An unlisted TipoPeriodo leaves the label empty, so the text ends in a space.
            // Example: Prazo 3 with TipoPeriodo.Dias shows 3, a space and the localized label for
            // days.
            switch (SolicitacaoWorkFlow.TipoPeriodo)
            {
                case TipoPeriodo.Horas: tipoPeriodo = Lang.Label("Horas"); break;
                case TipoPeriodo.Dias: tipoPeriodo = Lang.Label("Dias"); break;
                case TipoPeriodo.Semanas: tipoPeriodo = Lang.Label("Semanas"); break;
                case TipoPeriodo.Meses: tipoPeriodo = Lang.Label("Meses"); break;
            }

            // Preencher o prazo sugerido:
            this.tbPrazoSugerido.Text = SolicitacaoWorkFlow.Prazo.ToString() + " " + tipoPeriodo;

            // Preencher os combobox dos tipos de período:
            CarregarTiposDePeriodo();

            // Configurar os campos na interface:
            AlterarVisibilidadeDosCamposAlterarPrazo();
        }

        private void CarregarTiposDePeriodo()
        {
            // Each item's Tag holds the TipoPeriodo value itself, which confirm casts back to set
            // the request's period; Content is only the localized label.
            var itens = new List<ComboBoxItem>();
            itens.Add(new ComboBoxItem() { Content = Lang.Label("Horas"), Tag = TipoPeriodo.Horas });
            itens.Add(new ComboBoxItem() { Content = Lang.Label("Dias"), Tag = TipoPeriodo.Dias });
            itens.Add(new ComboBoxItem() { Content = Lang.Label("Semanas"), Tag = TipoPeriodo.Semanas });
            itens.Add(new ComboBoxItem() { Content = Lang.Label("Meses"), Tag = TipoPeriodo.Meses });
            this.cbPeriodo.ItemsSource = itens;            
        }

        private void AlterarVisibilidadeDosCamposAlterarPrazo()
        {
            // Exibir os campos para alterar o prazo da tarefa:
            grdCamposPrazo.Visibility = Visibility.Visible;
            this.ckAlterar.Visibility = Visibility.Visible;
            grdPrazoSUgerido.Visibility = Visibility.Visible;
        }

        private void CarregarCamposTrocarDeUsuarioTarefa()
        {
            this.tbAcao.Text = Lang.Label("Trocar_Usuario_da_Tarefa");
            var usuariosTarefa = WorkFlowBO.GetUsuariosDaTarefa(TarefaCaso.IdTarefa, TarefaCaso.IdCaso, TarefaCaso.EquipeID, App.ConfiguracaoCaseboard.Conexao);
            CarregarUsuariosDaTarefa(usuariosTarefa);
        }

        private void CarregarCamposAbortarTarefa()
        {
            this.tbAcao.Text = Lang.Label("Abortar_Tarefa");
        }

        private void CarregarCamposCancelarTarefa()
        {
            this.tbAcao.Text = Lang.Label("Cancelar_Tarefa");
        }

        private void CarregarCamposPausarTarefa()
        {
            this.tbAcao.Text = Lang.Label("Pausar_Tarefa");
        }

        /// <summary>
        /// Each entry maps a user ID to whether that user starts checked.
        /// </summary>
        private void CarregarUsuariosDaTarefa(IDictionary<int, bool> usuariosTarefa)
        {
            RegistroServidorLicencaHelper registroServer = new RegistroServidorLicencaHelper();

            // The names grbUsuarios and stkUsuarios are how confirm finds these controls again
            // with FindChild, so they must match the strings used there.
            var grb = new GroupBox()
            {
                Header = Lang.Label("Usuarios_da_Equipe"),
                Name = "grbUsuarios",
                Style = this.grdMaster.FindResource("MDGroupBox") as Style,
                Margin = new Thickness(10, 7, 10, 7),
            };

            var stk = new StackPanel()
            {
                Name = "stkUsuarios",
            };

            foreach (var usuario in usuariosTarefa)
            {
                // The display name is looked up per user through RegistroServidorLicencaHelper,
                // while Tag keeps the user ID that confirm turns into the selection dictionary.
                var ck = new CheckBox()
                {
                    Content = registroServer.GetUsuario(usuario.Key).NomeCompleto,
                    IsChecked = usuario.Value,
                    Style = this.grdMaster.FindResource("MDCheckBox") as Style,
                    Margin = new Thickness(10, 7, 10, 7),
                    Tag = usuario.Key
                };

                stk.Children.Add(ck);
            }
            grb.Content = stk;

            this.stkAtributos.Children.Add(grb);
        }

        /// <summary>
        /// Checking ckAlterar unlocks the new-deadline inputs, and unchecking locks them again;
        /// when it is unchecked, confirm keeps the suggested deadline unchanged.
        /// </summary>
        private void ckAlterar_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.txtPrazo.IsEnabled = true;
                this.cbPeriodo.IsEnabled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ckAlterar_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.txtPrazo.IsEnabled = false;
                this.cbPeriodo.IsEnabled = false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Closes without setting Aceitar or Rejeitar.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.TipoSolicitacao == TipoSolicitacao.AlterarResponsavel)
                {
                    // Finds the group and panel built in CarregarUsuariosDaTarefa by name; this
                    // branch runs only for AlterarResponsavel, the only type that builds them.
                    var grb = this.stkAtributos.FindChild("grbUsuarios", typeof(GroupBox)) as GroupBox;
                    var stk = grb.FindChild("stkUsuarios", typeof(StackPanel)) as StackPanel;
                    var qtd = stk.Children.OfType<CheckBox>().Where(x => x.IsChecked == true).Count();
                    // With no box checked the window stays open and nothing is written.
                    if (qtd == 0)
                    {
                        CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_um_usuario_para_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        return;
                    }

                    // Only checked boxes are kept, so every value is true. Example: boxes for
                    // users 5 (checked), 8 (unchecked) and 12 (checked) give {5: true, 12: true}.
                    // The Tags come from the distinct keys of the loaded dictionary, so the keys
                    // do not collide.
                    var usuariosSelecionados = stk.Children.OfType<CheckBox>().Where(x => x.IsChecked == true)
                        .ToDictionary(i => (int)i.Tag, b => b.IsChecked.Value);
                    this.UsuariosSelecionados = usuariosSelecionados;
                }
                else if (this.TipoSolicitacao == TipoSolicitacao.AlterarPrazo)
                {
                    if (this.ckAlterar.IsChecked == true)
                    {
                        // The text is parsed before anything is assigned, so non-numeric or empty
                        // input throws a FormatException into the catch, leaving
                        // SolicitacaoWorkFlow untouched and the window open. With no period
                        // selected, reading Tag on the null item throws before TipoPeriodo is
                        // assigned, with the same outcome.
                        int prazo = Convert.ToInt32(this.txtPrazo.Text);
                        this.SolicitacaoWorkFlow.TipoPeriodo = (TipoPeriodo)(this.cbPeriodo.SelectedItem as ComboBoxItem).Tag;
                        this.SolicitacaoWorkFlow.Prazo = prazo;
                    }
                }

                // Aceitar is set only after all checks above pass, so an exception or failed
                // validation never reports acceptance.
                this.Aceitar = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnRejeitar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Rejection records only the flag; no user or deadline input is read.
                this.Rejeitar = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
