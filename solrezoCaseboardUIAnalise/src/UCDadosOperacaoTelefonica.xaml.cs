/*
 * Runs the steps of a wizard that creates a phone-operation case. The first step builds the case's
 * form fields from the loaded model into stkCamposTelefone. A second step gathers targets under
 * tviAlvos and involved entities under tviEnvolvidos, and further steps pick related active cases
 * and a segmentation. The Visualizar methods switch which panel is visible, and the Validar
 * methods check fields and mark or unmark the wizard's menu item. IniciarNovoCaso turns the fields
 * into EntidadeOperacao, saves it (inserting it or merging it with a stored duplicate), then
 * writes an involvement row for each tree node, the linked cases and the segmentation. The tree
 * handlers keep one rule: a top-level node's Tag is an ItemAlvoEnvolvido and a node below it holds
 * a plain Entidade.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCDadosOperacaoTelefonica.xaml
    /// </summary>
    public partial class UCDadosOperacaoTelefonica : UserControl
    {
        /// <summary>
        /// Interface names of the default "Caso Telefônico" attributes that get a form field.
        /// CarregarCamposOperacaoTelefonica follows the entity's attribute order, not the order of
        /// this list. A name here with no matching attribute produces no field.
        /// </summary>
        List<string> CamposIniciais { get; set; } = new List<string>() { "Nome", "Descrição", "Data de Inicio", "Data Previsao de Fim" };
        /// <summary>
        /// Read only by ValidarPreenchimentoDeCamposObrigatorios. A field left empty (after
        /// trimming) whose default attribute's interface name is in this list stops the case from
        /// starting.
        /// </summary>
        List<string> CamposObrigatorios { get; set; } = new List<string>() { "Nome", "Data Previsao de Fim" };
        /// <summary>
        /// Computed on every read: each use calls the helper again and nothing is cached, so a
        /// method that reads it three times does three lookups.
        /// </summary>
        EntidadePadrao _entidadePadrao { get { return OperacoesTelefonicasHelper.GetEntidadePadrao("Caso Telefônico"); } }
        /// <summary>
        /// Also recomputed on every read. Field lookups match attribute names from this model
        /// against the AtributoModelo stored in each field's Tag.
        /// </summary>
        EntidadeModelo _entidadeModelo { get { return OperacoesTelefonicasHelper.GetEntidadeModelo(); } }
        public List<ModeloItensPadrao> ListaModelos { get; set; }
        public List<ItemPadrao> ListaItensPadrao { get; set; }
        /// <summary>
        /// Starts empty and is replaced in UserControl_Loaded by the active cases from
        /// GestorHelper. Every ImportarAlvos dialog receives it, so an import opened before loading
        /// sees no cases.
        /// </summary>
        ObservableCollection<CasoGestor> CasosGestor { get; set; } = new ObservableCollection<CasoGestor>();
        /// <summary>
        /// IniciarNovoCaso clears it and InserirAlvosEnvolvidosNoCaso refills it with the top-level
        /// target wrappers, in tree order. Envolvidos below is handled the same way for the
        /// involved tree.
        /// </summary>
        public List<ItemAlvoEnvolvido> Alvos { get; set; } = new List<ItemAlvoEnvolvido>();
        public List<ItemAlvoEnvolvido> Envolvidos { get; set; } = new List<ItemAlvoEnvolvido>();
        /// <summary>
        /// Null until IniciarNovoCaso builds it or btnPesquisar_Click assigns one. When it is
        /// already set, IniciarNovoCaso does not create a new entity and reuses this one.
        /// </summary>
        public Entidade EntidadeOperacao { get; set; }
        /// <summary>
        /// Builds up across calls and is never cleared here. InserirAlvosEnvolvidosNoCaso checks it
        /// by IdBanco, so an id recorded by an earlier start is not inserted as imported again.
        /// </summary>
        public List<Entidade> EntidadesImportadas { get; set; } = new List<Entidade>();
        public List<Ligacao> LigacoesImportadas { get; set; } = new List<Ligacao>();
        /// <summary>
        /// The drop handlers set this to null before each paste, and ColarEntidade moves a node
        /// only while it is null.
        /// </summary>
        TreeViewItem tviEntidadeCopiada;
        /// <summary>
        /// The node being moved. A drop handler sets it, and ColarEntidade removes it from its old
        /// parent, adds it under the selected node and resets it to null.
        /// </summary>
        TreeViewItem tviEntidadeRecortada;

        /// <summary>
        /// Only builds the XAML tree. Fields, active cases and radio state come from
        /// UserControl_Loaded, so before loading, the Validar methods find no fields and return
        /// without marking the item.
        /// </summary>
        public UCDadosOperacaoTelefonica()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each of the four Visualizar methods sets the same seven controls and leaves exactly one
        /// of the four panels visible. A new panel must be added to all four. This view shows the
        /// field panel together with the search button and both radio buttons.
        /// </summary>
        internal void VisualizarDefinicaoDeModeloEPastas()
        {
            this.stkCamposTelefone.Visibility = Visibility.Visible;
            this.grdAlvosEnvolvidos.Visibility = Visibility.Collapsed;
            this.ucSelecionarTelefone.Visibility = Visibility.Collapsed;
            this.ucSegmentacaoTelefones.Visibility = Visibility.Collapsed;
            this.btnPesquisar.Visibility = Visibility.Visible;
            this.rdbCasoExistente.Visibility = Visibility.Visible;
            this.rdbNovoCaso.Visibility = Visibility.Visible;
            this.tbDescricaoTelefone.Text = Languages.Lang.Message("Bem_vindo_ao_Assistente_para_Criacao_de_Novo_Caso_Telefonico");
        }

        /// <summary>
        /// Shows only the two trees (grdAlvosEnvolvidos). The search button and the radio buttons
        /// are hidden so the field choices can't change at this step.
        /// </summary>
        internal void VisualizarDefinicaoDeCampos()
        {
            this.stkCamposTelefone.Visibility = Visibility.Collapsed;
            this.grdAlvosEnvolvidos.Visibility = Visibility.Visible;
            this.ucSelecionarTelefone.Visibility = Visibility.Collapsed;
            this.ucSegmentacaoTelefones.Visibility = Visibility.Collapsed;
            this.btnPesquisar.Visibility = Visibility.Collapsed;
            this.rdbCasoExistente.Visibility = Visibility.Collapsed;
            this.rdbNovoCaso.Visibility = Visibility.Collapsed;
            this.tbDescricaoTelefone.Text = Languages.Lang.Message("Adicione_os_alvos_e_envolvidos");
        }

        /// <summary>
        /// Shows only the control for choosing related active cases. InserirCasosRelacionados later
        /// reads that control's selection.
        /// </summary>
        internal void VisualizarSelecaoDeUsuariosNoCaso()
        {
            this.stkCamposTelefone.Visibility = Visibility.Collapsed;
            this.grdAlvosEnvolvidos.Visibility = Visibility.Collapsed;
            this.ucSelecionarTelefone.Visibility = Visibility.Visible;
            this.ucSegmentacaoTelefones.Visibility = Visibility.Collapsed;
            this.btnPesquisar.Visibility = Visibility.Collapsed;
            this.rdbCasoExistente.Visibility = Visibility.Collapsed;
            this.rdbNovoCaso.Visibility = Visibility.Collapsed;
            this.tbDescricaoTelefone.Text = Languages.Lang.Message("Selecione_Um_Caso_Ativo_do_Gestor_De_Casos");
        }

        /// <summary>
        /// Shows only the segmentation control. Its Parametros later decide how AlterarEntidade
        /// resolves a duplicate record.
        /// </summary>
        internal void VisualizarSegmentacaoDoCaso()
        {
            this.stkCamposTelefone.Visibility = Visibility.Collapsed;
            this.grdAlvosEnvolvidos.Visibility = Visibility.Collapsed;
            this.ucSelecionarTelefone.Visibility = Visibility.Collapsed;
            this.ucSegmentacaoTelefones.Visibility = Visibility.Visible;
            this.btnPesquisar.Visibility = Visibility.Collapsed;
            this.rdbCasoExistente.Visibility = Visibility.Collapsed;
            this.rdbNovoCaso.Visibility = Visibility.Collapsed;
            this.tbDescricaoTelefone.Text = Languages.Lang.Message("Configure_uma_segmentacao_para_os_dados_do_caso_telefonico");
        }

        /// <summary>
        /// Builds one GrupoSegmentacao per user group and overlays the NaoAlterar, NaoRemover and
        /// NaoVisualizar flags from a new ParametrosCheckin, matching on GrupoID. Groups with no
        /// matching segmentation keep their defaults, and segmentations with no matching group are
        /// ignored. Both lists are then passed to the segmentation control.
        /// </summary>
        internal void CarregarListaDeSegmentacao(ObservableCollection<Grupo> gruposUsuarios)
        {
            RegistroServidorLicencaHelper registroLicenca = new RegistroServidorLicencaHelper();
            ParametrosCheckin parametrosCheckin = new ParametrosCheckin();

            // GetGruposSegmentacao returns null, not an empty collection, when no groups are
            // given.
            ObservableCollection<GrupoSegmentacao> gruposSegmentacao = GetGruposSegmentacao(gruposUsuarios);

            // With Segmentacoes null, the lifted comparison null > 0 is false, so the overlay is
            // skipped.
            if (parametrosCheckin.Segmentacoes?.Count() > 0)
            {
                foreach (Segmentacao itemSegmentacao in parametrosCheckin.Segmentacoes)
                {
                    // If two groups share a GrupoID, only the first in parent order receives the
                    // flags.
                    GrupoSegmentacao gruposegmentacao = gruposSegmentacao.FirstOrDefault(gr => gr.GrupoID == itemSegmentacao.GrupoID);

                    if (gruposegmentacao != null)
                    {
                        gruposegmentacao.NaoAlterar = itemSegmentacao.NaoAlterar;
                        gruposegmentacao.NaoRemover = itemSegmentacao.NaoRemover;
                        gruposegmentacao.NaoVisualizar = itemSegmentacao.NaoVisualizar;
                    }
                }
            }

            ucSegmentacaoTelefones.CarregarListaDeSegmentacao(parametrosCheckin, gruposSegmentacao);
        }

        /// <summary>
        /// Flattens the user groups into GrupoSegmentacao rows, copying id, name, parent id and the
        /// creation and change stamps. It returns null for a null or empty input.
        /// </summary>
        private ObservableCollection<GrupoSegmentacao> GetGruposSegmentacao(ObservableCollection<Grupo> gruposUsuarios)
        {
            ObservableCollection<GrupoSegmentacao> grupos = new ObservableCollection<GrupoSegmentacao>();

            if (gruposUsuarios == null || gruposUsuarios?.Count == 0)
            {
                return null;
            }

            // The order is by parent id, then by id. For example, groups (id 5, parent 0), (id 2,
            // parent 5) and (id 3, parent 0) come out as 3, 5, 2.
            List<Grupo> gruposOrdenadosPorPai = gruposUsuarios.OrderBy(gr => gr.IDGrupoPai).ThenBy(gr => gr.GrupoID).ToList();

            foreach (Grupo grupo in gruposOrdenadosPorPai)
            {
                string grupoPai = gruposUsuarios.Where(gr => gr.GrupoID == grupo.IDGrupoPai).Select(gr => gr.Nome).FirstOrDefault();

                grupos.Add(new GrupoSegmentacao()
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
        /// Marks the menu item as valid without checking anything. It is used for steps that have
        /// no required input.
        /// </summary>
        internal void ValidarConclusaoDeItem(NovosCasos.MenuItemNovoCaso menuAnterior)
        {
            menuAnterior.ValidarItem();
        }

        internal void ValidarItensDeDadosDoCaso(NovosCasos.MenuItemNovoCaso menuAnterior)
        {

        }

        /// <summary>
        /// Maps the default "Nome" attribute to its model attribute and finds the TextBox whose Tag
        /// has the same Nome. If the attribute or the box is missing, it returns without marking
        /// the item. An empty box shows a warning and also leaves the item unmarked, so the wizard
        /// can't move on. Only a filled box marks it valid.
        /// </summary>
        internal void ValidarEntidadePeloCampoNome(NovosCasos.MenuItemNovoCaso menuAnterior)
        {
            AtributoPadrao atributoPadraoNome = _entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
            AtributoModelo atributoModeloNome = ModeloHelper.GetAtributoModelo(_entidadeModelo, atributoPadraoNome.NomeNoCaseboard);

            if (atributoModeloNome == null)
            {
                return;
            }

            TextBox caixaNome = this.stkCamposTelefone.Children.OfType<TextBox>().FirstOrDefault(x => (x.Tag as AtributoModelo).Nome == atributoModeloNome.Nome);

            if (caixaNome == null)
            {
                return;
            }
            if (String.IsNullOrEmpty(caixaNome.Text))
            {
                CbMessageBox.Show(Languages.Lang.Message("O_campo_P0_precisa_ser_preenchido_obrigatoriamente_para_iniciar_o_caso", atributoModeloNome.NomeExibicao),
                Languages.Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }
            menuAnterior.ValidarItem();
        }

        /// <summary>
        /// Unlike the Nome check, this returns its verdict and never touches menuAnterior. It gives
        /// false silently when the end-date or start-date attribute or box can't be found. Only
        /// emptiness is checked: any non-empty text passes, and neither date order nor format is
        /// tested.
        /// </summary>
        internal bool ValidarEntidadePeloCampoDataPrevisaoFim(NovosCasos.MenuItemNovoCaso menuAnterior)
        {
            AtributoPadrao atributoPadraoDataPrevisaoFim = _entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Data Previsao de Fim");
            AtributoModelo atributoModeloDataPrevisaoFim = ModeloHelper.GetAtributoModelo(_entidadeModelo, atributoPadraoDataPrevisaoFim.NomeNoCaseboard);

            if (atributoModeloDataPrevisaoFim == null)
            {
                return false;
            }

            TextBox caixaDataPrevisaoFim = this.stkCamposTelefone.Children.OfType<TextBox>().FirstOrDefault(x => (x.Tag as AtributoModelo).Nome == atributoModeloDataPrevisaoFim.Nome);

            if (caixaDataPrevisaoFim == null)
            {
                return false;
            }

            AtributoPadrao atributoPadraoDataDeInicio = _entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Data de Inicio");
            AtributoModelo atributoModeloDataDeInicio = ModeloHelper.GetAtributoModelo(_entidadeModelo, atributoPadraoDataDeInicio.NomeNoCaseboard);

            if (atributoModeloDataDeInicio == null)
            {
                return false;
            }

            TextBox caixaDataDeInicio = this.stkCamposTelefone.Children.OfType<TextBox>().FirstOrDefault(x => (x.Tag as AtributoModelo).Nome == atributoModeloDataDeInicio.Nome);

            if (caixaDataDeInicio == null)
            {
                return false;
            }

            // Both boxes must hold text. The warning names both fields whichever one is empty.
            if (String.IsNullOrEmpty(caixaDataPrevisaoFim.Text) || String.IsNullOrEmpty(caixaDataDeInicio.Text))
            {
                CbMessageBox.Show(Languages.Lang.Message("Os_campos_P0_e_P1_precisam_ser_preenchidos_obrigatoriamente_para_iniciar_o_caso", atributoModeloDataPrevisaoFim.NomeExibicao, atributoModeloDataDeInicio.NomeExibicao),
                Languages.Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes the "Modelo" and "Pasta do Caso" attributes of the default "Caso" entity in
        /// GestorHelper.ItemPadrao and maps them through the phone-case model. It then looks for a
        /// ComboBox in the tree panel by attribute Nome and a TextBox by attribute Descricao. A
        /// missing control returns with the item neither validated nor invalidated, so the item
        /// keeps its earlier state.
        /// </summary>
        public void ValidarItensDeModeloDeFLuxoEPasta(NovosCasos.MenuItemNovoCaso menuAnterior)
        {
            AtributoPadrao atributoPadraoModelo = GestorHelper.ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");
            AtributoModelo atributoModelo = ModeloHelper.GetAtributoModelo(_entidadeModelo, atributoPadraoModelo.NomeNoCaseboard);
            // FindChild matches by element name, so the combo box must be named after the model
            // attribute's Nome.
            ComboBox cmbModeloFluxo = (ComboBox)ObjetoVisualHelper.FindChild(this.grdAlvosEnvolvidos, atributoModelo.Nome, typeof(ComboBox));

            if (cmbModeloFluxo == null)
            {
                return;
            }

            // Having no selected model is reported through InvalidarItem with a message, not
            // through a message box.
            if (cmbModeloFluxo.SelectedItem == null)
            {
                menuAnterior.InvalidarItem(Languages.Lang.Message("Selecione_um_modelo_para_continuar"));
                return;
            }

            AtributoPadrao atributoPadraoCaminhoArquivos = GestorHelper.ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Pasta do Caso");
            atributoModelo = ModeloHelper.GetAtributoModelo(_entidadeModelo, atributoPadraoCaminhoArquivos.NomeNoCaseboard);
            // Searches only the second child of the field panel. That child must be a Grid holding
            // a TextBox named after the attribute's Descricao; otherwise the cast gives null and
            // the check returns early. With fewer than two fields the indexer throws.
            TextBox txtCaminhoArquivos = (TextBox)ObjetoVisualHelper.FindChild(this.stkCamposTelefone.Children[1] as Grid, atributoModelo.Descricao, typeof(TextBox));

            if (txtCaminhoArquivos == null)
            {
                return;
            }

            if (String.IsNullOrEmpty(txtCaminhoArquivos.Text))
            {
                menuAnterior.InvalidarItem(Languages.Lang.Message("Selecione_uma_pasta_para_armazenar_os_arquivos_vinculados_ao_caso"));
                return;
            }

            menuAnterior.ValidarItem();

        }

        /// <summary>
        /// Saves the case in one of three ways. With IdBanco 0 and no stored record sharing its
        /// discriminators, it inserts the case. With IdBanco 0 and a match, it adopts the first
        /// match's id and merges with it. With a non-zero IdBanco, it reloads that record by id and
        /// merges, or returns without saving if the record is gone. Any exception is shown and then
        /// rethrown, which IniciarNovoCaso turns into false.
        /// </summary>
        private void GravarEntidadeNoBanco(Entidade entidade)
        {
            try
            {
                // The discriminator search runs in every case, but the else branch replaces its
                // result with a lookup by id.
                List<Entidade> entidadesBanco = EntidadeBO.RecuperaPelosDiscriminadores(entidade, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);

                if (entidade.IdBanco == 0)
                {
                    if (entidadesBanco.Count == 0)
                    {
                        Newtonsoft.Json.Linq.JObject jAtributos = entidade.GetJAtributos();

                        // The inserts that IniciarNovoCaso runs after this save pass
                        // EntidadeOperacao.IdBanco, so they rely on the value this call leaves on
                        // the object.
                        EntidadeBO.Inserir(entidade, jAtributos, App.UsuarioLogado, Ferramenta.ExploradorCaseboard, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    }
                    else
                    {
                        // The stored record found is this item's: its id goes with the item, which the merge saves under it.
                        entidade.IdBanco = entidadesBanco.First().IdBanco;
                        AlterarEntidade(entidade, entidadesBanco.First());
                    }
                }
                else
                {
                    // In the id branch, the stored record is found through App.Modelo by its id
                    // alone, not by discriminators.
                    entidadesBanco = EntidadeBO.RecuperarEntidadesPelosIDs(new List<int>() { entidade.IdBanco }, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);

                    if (entidadesBanco.Count == 0)
                    {
                        // When the id no longer exists, nothing is written and no error is raised.
                        // The caller goes on with the old id.
                        return;
                    }

                    AlterarEntidade(entidade, entidadesBanco.First());
                }

            }
            catch (Exception ex)
            {
                // Rethrown after being shown, so the caller knows the save failed without showing
                // the message a second time.
                CbMessageBox.Show(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Resolves a duplicate using the check-in option of the segmentation control. The check-in
        /// options pass the incoming case as the first record and the stored one as the second; the
        /// banco options swap them. In both cases entidadeOrigem ends up with the stored id. Any
        /// other option writes nothing and leaves IdBanco as it was.
        /// </summary>
        private void AlterarEntidade(Entidade entidadeOrigem, Entidade entidadeBanco)
        {
            if (ucSegmentacaoTelefones.Parametros == null)
            {
                // Created here when missing and kept on the child control, so later saves and the
                // segmentation step use the same parameters.
                ucSegmentacaoTelefones.Parametros = new ParametrosCheckin();
            }

            OpcoesCheckin checkin = ucSegmentacaoTelefones.Parametros.OpcaoCheckin;

            switch (checkin)
            {
                case OpcoesCheckin.checkinAtualizar:
                case OpcoesCheckin.checkinSubstituir:
                case OpcoesCheckin.checkinMesclar:
                    EntidadeBO.AlteraComAcoesParaRegistrosDuplicados(ucSegmentacaoTelefones.Parametros.OpcaoCheckin, entidadeOrigem, entidadeBanco, App.UsuarioLogado, Ferramenta.ExploradorCaseboard, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);

                    // After the merge the in-memory case carries the stored id, so the later
                    // involvement rows point at the stored record.
                    entidadeOrigem.IdBanco = entidadeBanco.IdBanco;

                    break;
                case OpcoesCheckin.bancoAtualizar:
                case OpcoesCheckin.bancoSubstituir:
                case OpcoesCheckin.bancoMesclar:
                    // The stored id is read first: with the sides swapped the call may overwrite it.
                    int idBanco = entidadeBanco.IdBanco;
                    EntidadeBO.AlteraComAcoesParaRegistrosDuplicados(ucSegmentacaoTelefones.Parametros.OpcaoCheckin, entidadeBanco, entidadeOrigem, App.UsuarioLogado, Ferramenta.ExploradorCaseboard, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    entidadeOrigem.IdBanco = idBanco;

                    break;

                // For any other option no merge happens. In GravarEntidadeNoBanco's first branch
                // the id was already copied before the call.
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds the fields, shows the welcome text, loads the active cases and hands them to the
        /// selection control. It then checks rdbNovoCaso and hides the search button so the wizard
        /// starts in new-case mode. An exception is shown and not rethrown, so the steps after the
        /// failing one are skipped.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                CarregarCamposOperacaoTelefonica();
                tbDescricaoTelefone.Text = Languages.Lang.Message("Bem_vindo_ao_Assistente_para_Criacao_de_Novo_Caso_Telefonico");
                CasosGestor = GestorHelper.GetListaDeCasosAtivos();
                ucSelecionarTelefone.CarregarListaDeCasosAtivos(CasosGestor);
                rdbNovoCaso.IsChecked = true;
                btnPesquisar.Visibility = Visibility.Collapsed;

                ValidarCasoSelecionado();

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Sets the search button once per field: visible when rdbCasoExistente is checked,
        /// collapsed otherwise. In new-case mode it also re-enables each field that
        /// btnPesquisar_Click disabled. With no fields in the panel, nothing changes.
        /// IsChecked.Value throws for an indeterminate radio button, and the catch shows that
        /// error.
        /// </summary>
        private void ValidarCasoSelecionado()
        {
            try
            {
                foreach (FrameworkElement item in this.stkCamposTelefone.Children.OfType<FrameworkElement>())
                {
                    if (rdbCasoExistente.IsChecked.Value)
                    {
                        this.btnPesquisar.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        item.IsEnabled = true;
                        this.btnPesquisar.Visibility = Visibility.Collapsed;
                    }
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Clears every field and rebuilds empty ones. This drops typed values and the disabled
        /// state left by a search. CarregarCamposOperacaoTelefonica only appends, so the Clear is
        /// what prevents duplicate fields.
        /// </summary>
        private void rdbNovoCaso_Checked(object sender, RoutedEventArgs e)
        {
            this.stkCamposTelefone.Children.Clear();
            this.btnPesquisar.Visibility = Visibility.Collapsed;
            CarregarCamposOperacaoTelefonica();
        }

        /// <summary>
        /// Only shows the search button. The fields stay filled and editable so they can serve as
        /// search criteria for btnPesquisar_Click.
        /// </summary>
        private void rdbCasoExistente_Checked(object sender, RoutedEventArgs e)
        {
            this.btnPesquisar.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Finds the "Caso Telefônico" entity of the "Operações Telefônicas" provider in App.Modelo
        /// and its model entity, and adds one field per attribute listed in CamposIniciais. The
        /// field type comes from AtributoUIHelper. Other methods read each TextBox, ComboBox or
        /// CheckBox Tag, and the Button inside a Grid, as the field's AtributoModelo.
        /// </summary>
        private void CarregarCamposOperacaoTelefonica()
        {
            // The provider and the entity must exist in the loaded model. If either is missing,
            // the chained call throws, and UserControl_Loaded shows the error.
            EntidadePadrao entidadeOperacaoTelefonica = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Operações Telefônicas")
                .Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Caso Telefônico");

            EntidadeModelo entidadeOperacaoTelefonicaModelo = ModeloHelper.GetEntidade(App.Modelo, entidadeOperacaoTelefonica.NomeNoCaseboard);

            foreach (AtributoPadrao atr in entidadeOperacaoTelefonica.Atributos)
            {
                if (CamposIniciais.Contains(atr.NomeNaInterface))
                {
                    AtributoModelo atrModelo = ModeloHelper.GetAtributoModelo(entidadeOperacaoTelefonicaModelo, atr.NomeNoCaseboard);
                    this.stkCamposTelefone.Children.Add(AtributoUIHelper.CriarCampoAtributo(atrModelo, TipoObjeto.Entidade) as UIElement);
                }
            }
        }

        /// <summary>
        /// Selects the node on right-button release so the menu actions, which read SelectedItem,
        /// act on the clicked node. The Preview event tunnels from the outer node to the inner one,
        /// so with nested nodes the innermost node is the last one selected.
        /// </summary>
        private void TviAlvos_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeViewItem treeViewItem = (TreeViewItem)sender;
                if (treeViewItem == null)
                {
                    return;
                }
                treeViewItem.IsSelected = true;

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Builds a context menu for the clicked node. A node whose Tag is an ItemAlvoEnvolvido or
        /// null gets the Novo and Pesquisar submenus, each listing five models, plus Importar. Any
        /// node with a Tag also gets Editar and Excluir, preceded by a separator only for wrappers.
        /// So a child node holding a plain Entidade offers only Editar and Excluir.
        /// </summary>
        private void tviAlvos_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeViewItem treeViewItem = (TreeViewItem)sender;

                ContextMenu _contextMenuTreeView = new ContextMenu()
                {
                    Style = tvAlvos.FindResource("MDContextMenu") as Style
                };
                _contextMenuTreeView.Style = tviAlvos.FindResource("MDContextMenu") as Style;

                if (treeViewItem.Tag is ItemAlvoEnvolvido || treeViewItem.Tag == null)
                {
                    // Each model used below must have at least one icon, because Icones[0] is read
                    // when the menu is built.
                    var itemNovo = ContextMenuHelper.CriarItem(Languages.Lang.Label("Novo"), _contextMenuTreeView, "Alvo_OP");
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("Pessoa_Fisica"), itemNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloPessoaFisica.Icones[0]),
                        (s, g) => { btnNovoAlvo_Click(s, g, OperacoesTelefonicasHelper.ModeloPessoaFisica); });
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("Pessoa_Juridica"), itemNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloPessoaJuridica.Icones[0]),
                        (s, i) => { btnNovoAlvo_Click(s, i, OperacoesTelefonicasHelper.ModeloPessoaJuridica); });
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("Telefone"), itemNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloTelefone.Icones[0]),
                        (s, j) => { btnNovoAlvo_Click(s, j, OperacoesTelefonicasHelper.ModeloTelefone); });
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("IMEI"), itemNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloIMEI.Icones[0]),
                        (s, k) => { btnNovoAlvo_Click(s, k, OperacoesTelefonicasHelper.ModeloIMEI); });
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("ERB"), itemNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloERB.Icones[0]),
                        (s, l) => { btnNovoAlvo_Click(s, l, OperacoesTelefonicasHelper.ModeloERB); });


                    var itemPesquisar = ContextMenuHelper.CriarItem(Languages.Lang.Label("Pesquisar"), _contextMenuTreeView, "Acao_Pesquisar");
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("Pessoa_Fisica"), itemPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloPessoaFisica.Icones[0]),
                        (s, m) => { btnPesquisarAlvo_Click(s, m, OperacoesTelefonicasHelper.ModeloPessoaFisica); });
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("Pessoa_Juridica"), itemPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloPessoaJuridica.Icones[0]),
                        (s, n) => { btnPesquisarAlvo_Click(s, n, OperacoesTelefonicasHelper.ModeloPessoaJuridica); });
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("Telefone"), itemPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloTelefone.Icones[0]),
                        (s, o) => { btnPesquisarAlvo_Click(s, o, OperacoesTelefonicasHelper.ModeloTelefone); });
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("IMEI"), itemPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloIMEI.Icones[0]),
                        (s, p) => { btnPesquisarAlvo_Click(s, p, OperacoesTelefonicasHelper.ModeloIMEI); });
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("ERB"), itemPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloERB.Icones[0]),
                        (s, q) => { btnPesquisarAlvo_Click(s, q, OperacoesTelefonicasHelper.ModeloERB); });


                    // The menu lambdas pass null as the event arguments. The target handlers read
                    // only the current selection, never those arguments.
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("Importar_de_um_caso"), _contextMenuTreeView, "Importar_Dados",
                        (s, t) => btnImportarAlvo_Click(s, null));
                }

                if (treeViewItem.Tag != null)
                {
                    if (treeViewItem.Tag is ItemAlvoEnvolvido)
                    {
                        ContextMenuHelper.CriarSeparador(_contextMenuTreeView);
                    }

                    ContextMenuHelper.CriarItem(Languages.Lang.Label("Editar"), _contextMenuTreeView, "Editar",
                        (s, u) => btnEditarAlvo_Click(s, null));

                    ContextMenuHelper.CriarItem(Languages.Lang.Label("Excluir"), _contextMenuTreeView, "Pasta_Excluir",
                        (s, v) => btnRemoverAlvo_Click(s, null));
                }

                // Handled stops the event from bubbling to ancestor nodes, which would otherwise
                // each build and open a menu of their own.
                _contextMenuTreeView.IsOpen = true;
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Edits the selected node: the one in tvAlvos, or the one in TvEnvolvidos when tvAlvos has
        /// none. The entity comes from a wrapper Tag or from a plain Entidade Tag. The dialog's
        /// result replaces it in the same place, and the header is rebuilt. A wrapper keeps its
        /// EntidadesRelacionadas.
        /// </summary>
        private void btnEditarAlvo_Click(object s, object value)
        {
            try
            {
                TreeViewItem tviSelecionado = null;
                if (tvAlvos.SelectedItem == null)
                {
                    tviSelecionado = TvEnvolvidos.SelectedItem as TreeViewItem;
                }
                else
                {
                    tviSelecionado = tvAlvos.SelectedItem as TreeViewItem;
                }

                // The list holds the hashes of top-level nodes only, including the entity being
                // edited.
                List<string> listaDiscriminadores = CarregarListaDeDescriminadoresDosAlvosEnvolvidos();
                Entidade entidade = tviSelecionado.Tag as ItemAlvoEnvolvido == null ?
                    (tviSelecionado.Tag as Entidade) : (tviSelecionado.Tag as ItemAlvoEnvolvido)?.Entidade;
                AdicionarAlvo adicionarAlvo = new AdicionarAlvo(listaDiscriminadores, entidade);
                if (adicionarAlvo.ShowDialog() != true)
                {
                    return;
                }

                Entidade novaEntidade = adicionarAlvo.Entidade;
                if (tviSelecionado.Tag as ItemAlvoEnvolvido != null)
                {
                    (tviSelecionado.Tag as ItemAlvoEnvolvido).Entidade = novaEntidade;
                }
                else
                {
                    tviSelecionado.Tag = novaEntidade;
                }

                tviSelecionado.Header = new UCTreeViewItemEntidadeLigacao(novaEntidade);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the import dialog over the active cases. Selected targets go to tviAlvos and
        /// selected involved entities go to tviEnvolvidos, each wrapped with no related entities.
        /// The new nodes get the selecting Preview handler but no MouseRightButtonUp handler of
        /// their own.
        /// </summary>
        private void btnImportarAlvo_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                List<string> listaDiscriminadores = CarregarListaDeDescriminadoresDosAlvosEnvolvidos();

                ImportarAlvos importarAlvos = new ImportarAlvos(CasosGestor, listaDiscriminadores);
                if (importarAlvos.ShowDialog() != true)
                {
                    return;
                }

                foreach (Entidade itemAlvo in importarAlvos.AlvosSelecionados)
                {
                    ItemAlvoEnvolvido ItemAlvoEnvolvido = new ItemAlvoEnvolvido()
                    {
                        Entidade = itemAlvo
                    };

                    UCTreeViewItemEntidadeLigacao ucTreeViewItemEntidadeLigacao = new UCTreeViewItemEntidadeLigacao(itemAlvo);

                    TreeViewItem treeViewItem = new TreeViewItem();
                    treeViewItem.PreviewMouseRightButtonUp += new MouseButtonEventHandler(this.TviAlvos_PreviewMouseRightButtonUp);
                    treeViewItem.Header = ucTreeViewItemEntidadeLigacao;
                    treeViewItem.Tag = ItemAlvoEnvolvido;
                    this.tviAlvos.Items.Add(treeViewItem);
                }

                foreach (Entidade itemEnvolvido in importarAlvos.EnvolvidosSelecionados)
                {
                    ItemAlvoEnvolvido ItemAlvoEnvolvido = new ItemAlvoEnvolvido()
                    {
                        Entidade = itemEnvolvido
                    };

                    UCTreeViewItemEntidadeLigacao ucTreeViewItemEntidadeLigacao = new UCTreeViewItemEntidadeLigacao(itemEnvolvido);

                    TreeViewItem treeViewItem = new TreeViewItem();
                    treeViewItem.PreviewMouseRightButtonUp += new MouseButtonEventHandler(this.TviAlvos_PreviewMouseRightButtonUp);
                    treeViewItem.Header = ucTreeViewItemEntidadeLigacao;
                    treeViewItem.Tag = ItemAlvoEnvolvido;
                    this.tviEnvolvidos.Items.Add(treeViewItem);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens AdicionarAlvo in search mode (last argument true) with the selected node's entity,
        /// or the root's caption when the node has no wrapper. It then places the result. Unlike
        /// btnNovoAlvo_Click, it adds no children for related entities and gives the node no menu
        /// handler.
        /// </summary>
        private void btnPesquisarAlvo_Click(object s, object value, EntidadeModelo entidadeModelo)
        {
            try
            {
                TreeViewItem tviSelecionado = null;

                if (tvAlvos.SelectedItem == null)
                {
                    tviSelecionado = TvEnvolvidos.SelectedItem as TreeViewItem;
                }
                else
                {
                    tviSelecionado = tvAlvos.SelectedItem as TreeViewItem;
                }

                // Null both for a root node (Tag null) and for a child node holding a plain
                // Entidade. In that case the header is read as a StackPanel.
                Entidade entidadePai = (tviSelecionado.Tag as ItemAlvoEnvolvido)?.Entidade;
                List<string> listaDiscriminadores = CarregarListaDeDescriminadoresDosAlvosEnvolvidos();
                AdicionarAlvo adicionarAlvo = null;
                if (entidadePai != null)
                {
                    adicionarAlvo = new AdicionarAlvo(listaDiscriminadores, entidadePai, entidadeModelo, true);
                }
                else
                {
                    // The first TextBlock of the root's header supplies the caption passed to the
                    // dialog.
                    string nomeEntidade = ((tviSelecionado.Header as StackPanel).Children.OfType<TextBlock>().FirstOrDefault()).Text;
                    adicionarAlvo = new AdicionarAlvo(listaDiscriminadores, nomeEntidade, entidadeModelo, true);
                }

                if (adicionarAlvo.ShowDialog() != true)
                {
                    return;
                }

                Entidade entidade = adicionarAlvo.Entidade;

                ItemAlvoEnvolvido itemAlvo = new ItemAlvoEnvolvido()
                {

                    Entidade = entidade,
                    EntidadesRelacionadas = adicionarAlvo.EntidadesRelacionadas
                };

                UCTreeViewItemEntidadeLigacao ucTreeViewItemEntidadeLigacao = new UCTreeViewItemEntidadeLigacao(entidade);

                TreeViewItem treeViewItem = new TreeViewItem();
                treeViewItem.Header = ucTreeViewItemEntidadeLigacao;
                treeViewItem.Tag = itemAlvo;
                treeViewItem.PreviewMouseRightButtonUp += new MouseButtonEventHandler(this.TviAlvos_PreviewMouseRightButtonUp);
                treeViewItem.IsExpanded = true;
                // When an entity node is selected, the result becomes a child of the top-level
                // node in either tree whose entity has the same IdBanco; the first match wins. For
                // example, with target 42 selected, the new node goes under that target. Otherwise
                // the root's caption decides: the localised "Alvos" label means tviAlvos, anything
                // else means tviEnvolvidos.
                if (tviSelecionado.Header is UCTreeViewItemEntidadeLigacao)
                {
                    ItemAlvoEnvolvido itemAlvoEnvolvido = tviSelecionado.Tag as ItemAlvoEnvolvido;
                    Entidade entidadeSelecionada = itemAlvoEnvolvido.Entidade;
                    if (tviAlvos.Items.OfType<TreeViewItem>().Any(x => (x.Tag as ItemAlvoEnvolvido).Entidade.IdBanco == entidadeSelecionada.IdBanco))
                    {
                        TreeViewItem treeViewItemPai = tviAlvos.Items.OfType<TreeViewItem>().FirstOrDefault(x => (x.Tag as ItemAlvoEnvolvido).Entidade.IdBanco == entidadeSelecionada.IdBanco);
                        // A node nested under a top-level node holds a plain Entidade, because
                        // InserirAlvosEnvolvidosNoCaso reads child Tags that way. This drops the
                        // wrapper and its related list.
                        treeViewItem.Tag = entidade;
                        treeViewItemPai.Items.Add(treeViewItem);
                    }
                    else if (tviEnvolvidos.Items.OfType<TreeViewItem>().Any(x => (x.Tag as ItemAlvoEnvolvido).Entidade.IdBanco == entidadeSelecionada.IdBanco))
                    {
                        TreeViewItem treeViewItemPai = tviEnvolvidos.Items.OfType<TreeViewItem>().FirstOrDefault(x => (x.Tag as ItemAlvoEnvolvido).Entidade.IdBanco == entidadeSelecionada.IdBanco);
                        treeViewItem.Tag = entidade;
                        treeViewItemPai.Items.Add(treeViewItem);
                    }

                }
                else if ((tviSelecionado.Header as StackPanel).Children.OfType<TextBlock>().FirstOrDefault().Text == Languages.Lang.Label("Alvos"))
                {
                    this.tviAlvos.Items.Add(treeViewItem);
                }
                else
                {
                    this.tviEnvolvidos.Items.Add(treeViewItem);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as btnPesquisarAlvo_Click with the dialog in create mode. It also wires the
        /// context-menu handler and adds one child node per related entity the dialog returns. When
        /// the new node is nested under an existing one, those children end up two levels below the
        /// root.
        /// </summary>
        private void btnNovoAlvo_Click(object s, object value, EntidadeModelo entidadeModelo)
        {
            try
            {

                TreeViewItem tviSelecionado = null;

                if (tvAlvos.SelectedItem == null)
                {
                    tviSelecionado = TvEnvolvidos.SelectedItem as TreeViewItem;
                }
                else
                {
                    tviSelecionado = tvAlvos.SelectedItem as TreeViewItem;
                }

                Entidade entidadePai = (tviSelecionado.Tag as ItemAlvoEnvolvido)?.Entidade;
                List<string> listaDiscriminadores = CarregarListaDeDescriminadoresDosAlvosEnvolvidos();
                AdicionarAlvo adicionarAlvo = null;
                if (entidadePai != null)
                {
                    adicionarAlvo = new AdicionarAlvo(listaDiscriminadores, entidadePai, entidadeModelo, false);
                }
                else
                {
                    string nomeEntidade = ((tviSelecionado.Header as StackPanel).Children.OfType<TextBlock>().FirstOrDefault()).Text;
                    adicionarAlvo = new AdicionarAlvo(listaDiscriminadores, nomeEntidade, entidadeModelo, false);
                }

                if (adicionarAlvo.ShowDialog() != true)
                {
                    return;
                }

                Entidade entidade = adicionarAlvo.Entidade;

                ItemAlvoEnvolvido itemAlvo = new ItemAlvoEnvolvido()
                {

                    Entidade = entidade,
                    EntidadesRelacionadas = adicionarAlvo.EntidadesRelacionadas
                };

                UCTreeViewItemEntidadeLigacao ucTreeViewItemEntidadeLigacao = new UCTreeViewItemEntidadeLigacao(entidade);

                TreeViewItem treeViewItem = new TreeViewItem();
                treeViewItem.Header = ucTreeViewItemEntidadeLigacao;
                treeViewItem.Tag = itemAlvo;
                treeViewItem.PreviewMouseRightButtonUp += new MouseButtonEventHandler(this.TviAlvos_PreviewMouseRightButtonUp);
                treeViewItem.MouseRightButtonUp += new MouseButtonEventHandler(this.tviAlvos_MouseRightButtonUp);
                treeViewItem.IsExpanded = true;
                // Related children hold the plain Entidade and get only the selecting Preview
                // handler.
                foreach (Entidade item in itemAlvo.EntidadesRelacionadas)
                {
                    UCTreeViewItemEntidadeLigacao ucEntidadeRelacionada = new UCTreeViewItemEntidadeLigacao(item);
                    TreeViewItem tviEntidadeRelacionada = new TreeViewItem();
                    tviEntidadeRelacionada.Header = ucEntidadeRelacionada;
                    tviEntidadeRelacionada.Tag = item;
                    tviEntidadeRelacionada.PreviewMouseRightButtonUp += new MouseButtonEventHandler(this.TviAlvos_PreviewMouseRightButtonUp);
                    treeViewItem.Items.Add(tviEntidadeRelacionada);
                }
                if (tviSelecionado.Header is UCTreeViewItemEntidadeLigacao)
                {
                    ItemAlvoEnvolvido itemAlvoEnvolvido = tviSelecionado.Tag as ItemAlvoEnvolvido;
                    Entidade entidadeSelecionada = itemAlvoEnvolvido.Entidade;
                    if (tviAlvos.Items.OfType<TreeViewItem>().Any(x => (x.Tag as ItemAlvoEnvolvido).Entidade.IdBanco == entidadeSelecionada.IdBanco))
                    {
                        TreeViewItem treeViewItemPai = tviAlvos.Items.OfType<TreeViewItem>().FirstOrDefault(x => (x.Tag as ItemAlvoEnvolvido).Entidade.IdBanco == entidadeSelecionada.IdBanco);
                        treeViewItem.Tag = entidade;
                        treeViewItemPai.Items.Add(treeViewItem);
                    }
                    else if (tviEnvolvidos.Items.OfType<TreeViewItem>().Any(x => (x.Tag as ItemAlvoEnvolvido).Entidade.IdBanco == entidadeSelecionada.IdBanco))
                    {
                        TreeViewItem treeViewItemPai = tviEnvolvidos.Items.OfType<TreeViewItem>().FirstOrDefault(x => (x.Tag as ItemAlvoEnvolvido).Entidade.IdBanco == entidadeSelecionada.IdBanco);
                        treeViewItem.Tag = entidade;
                        treeViewItemPai.Items.Add(treeViewItem);
                    }

                }
                else if ((tviSelecionado.Header as StackPanel).Children.OfType<TextBlock>().FirstOrDefault().Text == Languages.Lang.Label("Alvos"))
                {
                    this.tviAlvos.Items.Add(treeViewItem);
                }
                else
                {
                    this.tviEnvolvidos.Items.Add(treeViewItem);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Mirrors TviAlvos_PreviewMouseRightButtonUp for the involved tree, selecting the clicked
        /// node before any menu action reads SelectedItem.
        /// </summary>
        private void TviEnvolvidos_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeViewItem treeViewItem = (TreeViewItem)sender;
                if (treeViewItem == null)
                {
                    return;
                }
                treeViewItem.IsSelected = true;

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Mirrors the targets' menu, but every action goes to the Envolvidos handlers. Importar
        /// from this menu still sends imported targets to tviAlvos.
        /// </summary>
        private void tviEnvolvidos_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeViewItem treeViewItem = (TreeViewItem)sender;

                ContextMenu _contextMenuTreeView = new ContextMenu()
                {
                    Style = tvAlvos.FindResource("MDContextMenu") as Style
                };
                _contextMenuTreeView.Style = tviAlvos.FindResource("MDContextMenu") as Style;

                if (treeViewItem.Tag is ItemAlvoEnvolvido || treeViewItem.Tag == null)
                {
                    var itemNovo = ContextMenuHelper.CriarItem(Languages.Lang.Label("Novo"), _contextMenuTreeView, "Alvo_OP");
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("Pessoa_Fisica"), itemNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloPessoaFisica.Icones[0]),
                        (s, g) => { btnNovoEnvolvido_Click(s, g, OperacoesTelefonicasHelper.ModeloPessoaFisica); });
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("Pessoa_Juridica"), itemNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloPessoaJuridica.Icones[0]),
                        (s, i) => { btnNovoEnvolvido_Click(s, i, OperacoesTelefonicasHelper.ModeloPessoaJuridica); });
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("Telefone"), itemNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloTelefone.Icones[0]),
                        (s, j) => { btnNovoEnvolvido_Click(s, j, OperacoesTelefonicasHelper.ModeloTelefone); });
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("IMEI"), itemNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloIMEI.Icones[0]),
                        (s, k) => { btnNovoEnvolvido_Click(s, k, OperacoesTelefonicasHelper.ModeloIMEI); });
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("ERB"), itemNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloERB.Icones[0]),
                        (s, l) => { btnNovoEnvolvido_Click(s, l, OperacoesTelefonicasHelper.ModeloERB); });


                    var itemPesquisar = ContextMenuHelper.CriarItem(Languages.Lang.Label("Pesquisar"), _contextMenuTreeView, "Acao_Pesquisar");
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("Pessoa_Fisica"), itemPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloPessoaFisica.Icones[0]),
                        (s, m) => { btnPesquisarEnvolvido_Click(s, m, OperacoesTelefonicasHelper.ModeloPessoaFisica); });
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("Pessoa_Juridica"), itemPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloPessoaJuridica.Icones[0]),
                        (s, n) => { btnPesquisarEnvolvido_Click(s, n, OperacoesTelefonicasHelper.ModeloPessoaJuridica); });
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("Telefone"), itemPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloTelefone.Icones[0]),
                        (s, o) => { btnPesquisarEnvolvido_Click(s, o, OperacoesTelefonicasHelper.ModeloTelefone); });
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("IMEI"), itemPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloIMEI.Icones[0]),
                        (s, p) => { btnPesquisarEnvolvido_Click(s, p, OperacoesTelefonicasHelper.ModeloIMEI); });
                    ContextMenuHelper.CriarItem(Languages.Lang.Label("ERB"), itemPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloERB.Icones[0]),
                        (s, q) => { btnPesquisarEnvolvido_Click(s, q, OperacoesTelefonicasHelper.ModeloERB); });


                    ContextMenuHelper.CriarItem(Languages.Lang.Label("Importar_de_um_caso"), _contextMenuTreeView, "Importar_Dados",
                        (s, t) => btnImportarEnvolvido_Click(s, null));
                }

                if (treeViewItem.Tag != null)
                {
                    if (treeViewItem.Tag is ItemAlvoEnvolvido)
                    {
                        ContextMenuHelper.CriarSeparador(_contextMenuTreeView);
                    }

                    ContextMenuHelper.CriarItem(Languages.Lang.Label("Editar"), _contextMenuTreeView, "Editar",
                        (s, u) => btnEditarEnvolvidos_Click(s, null));

                    ContextMenuHelper.CriarItem(Languages.Lang.Label("Excluir"), _contextMenuTreeView, "Pasta_Excluir",
                        (s, v) => btnRemoverEnvolvidos_Click(s, null));
                }

                _contextMenuTreeView.IsOpen = true;
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Reads only the TvEnvolvidos selection. Otherwise it follows btnEditarAlvo_Click: it
        /// replaces the entity in the wrapper or in the Tag and rebuilds the header.
        /// </summary>
        private void btnEditarEnvolvidos_Click(object s, object value)
        {
            try
            {
                TreeViewItem tviSelecionado = null;
                tviSelecionado = TvEnvolvidos.SelectedItem as TreeViewItem;

                List<string> listaDiscriminadores = CarregarListaDeDescriminadoresDosAlvosEnvolvidos();
                Entidade entidade = tviSelecionado.Tag as ItemAlvoEnvolvido == null ?
                    (tviSelecionado.Tag as Entidade) : (tviSelecionado.Tag as ItemAlvoEnvolvido)?.Entidade;
                AdicionarAlvo adicionarAlvo = new AdicionarAlvo(listaDiscriminadores, entidade);
                if (adicionarAlvo.ShowDialog() != true)
                {
                    return;
                }

                Entidade novaEntidade = adicionarAlvo.Entidade;
                if (tviSelecionado.Tag as ItemAlvoEnvolvido != null)
                {
                    (tviSelecionado.Tag as ItemAlvoEnvolvido).Entidade = novaEntidade;
                }
                else
                {
                    tviSelecionado.Tag = novaEntidade;
                }

                tviSelecionado.Header = new UCTreeViewItemEntidadeLigacao(novaEntidade);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Identical to btnImportarAlvo_Click except that the new nodes get the involved tree's
        /// Preview handler. Targets still go to tviAlvos and involved entities to tviEnvolvidos.
        /// </summary>
        private void btnImportarEnvolvido_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                List<string> listaDiscriminadores = CarregarListaDeDescriminadoresDosAlvosEnvolvidos();

                ImportarAlvos importarAlvos = new ImportarAlvos(CasosGestor, listaDiscriminadores);
                if (importarAlvos.ShowDialog() != true)
                {
                    return;
                }

                foreach (Entidade itemAlvo in importarAlvos.AlvosSelecionados)
                {
                    ItemAlvoEnvolvido ItemAlvoEnvolvido = new ItemAlvoEnvolvido()
                    {
                        Entidade = itemAlvo
                    };

                    UCTreeViewItemEntidadeLigacao ucTreeViewItemEntidadeLigacao = new UCTreeViewItemEntidadeLigacao(itemAlvo);

                    TreeViewItem treeViewItem = new TreeViewItem();
                    treeViewItem.PreviewMouseRightButtonUp += new MouseButtonEventHandler(this.TviEnvolvidos_PreviewMouseRightButtonUp);
                    treeViewItem.Header = ucTreeViewItemEntidadeLigacao;
                    treeViewItem.Tag = ItemAlvoEnvolvido;
                    this.tviAlvos.Items.Add(treeViewItem);
                }

                foreach (Entidade itemEnvolvido in importarAlvos.EnvolvidosSelecionados)
                {
                    ItemAlvoEnvolvido ItemAlvoEnvolvido = new ItemAlvoEnvolvido()
                    {
                        Entidade = itemEnvolvido
                    };

                    UCTreeViewItemEntidadeLigacao ucTreeViewItemEntidadeLigacao = new UCTreeViewItemEntidadeLigacao(itemEnvolvido);

                    TreeViewItem treeViewItem = new TreeViewItem();
                    treeViewItem.PreviewMouseRightButtonUp += new MouseButtonEventHandler(this.TviEnvolvidos_PreviewMouseRightButtonUp);
                    treeViewItem.Header = ucTreeViewItemEntidadeLigacao;
                    treeViewItem.Tag = ItemAlvoEnvolvido;
                    this.tviEnvolvidos.Items.Add(treeViewItem);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reads only the TvEnvolvidos selection for the parent entity and caption. The placement
        /// still searches both trees, and for a root node it compares the caption with the "Alvos"
        /// label.
        /// </summary>
        private void btnPesquisarEnvolvido_Click(object s, RoutedEventArgs e, EntidadeModelo entidadeModelo)
        {
            try
            {
                TreeViewItem tviSelecionado = null;
                tviSelecionado = TvEnvolvidos.SelectedItem as TreeViewItem;

                Entidade entidadePai = (tviSelecionado.Tag as ItemAlvoEnvolvido)?.Entidade;
                List<string> listaDiscriminadores = CarregarListaDeDescriminadoresDosAlvosEnvolvidos();
                AdicionarAlvo adicionarAlvo = null;
                if (entidadePai != null)
                {
                    adicionarAlvo = new AdicionarAlvo(listaDiscriminadores, entidadePai, entidadeModelo, true);
                }
                else
                {
                    string nomeEntidade = ((tviSelecionado.Header as StackPanel).Children.OfType<TextBlock>().FirstOrDefault()).Text;
                    adicionarAlvo = new AdicionarAlvo(listaDiscriminadores, nomeEntidade, entidadeModelo, true);
                }

                if (adicionarAlvo.ShowDialog() != true)
                {
                    return;
                }

                Entidade entidade = adicionarAlvo.Entidade;

                ItemAlvoEnvolvido itemAlvo = new ItemAlvoEnvolvido()
                {

                    Entidade = entidade,
                    EntidadesRelacionadas = adicionarAlvo.EntidadesRelacionadas
                };

                UCTreeViewItemEntidadeLigacao ucTreeViewItemEntidadeLigacao = new UCTreeViewItemEntidadeLigacao(entidade);

                TreeViewItem treeViewItem = new TreeViewItem();
                treeViewItem.Header = ucTreeViewItemEntidadeLigacao;
                treeViewItem.Tag = itemAlvo;
                treeViewItem.PreviewMouseRightButtonUp += new MouseButtonEventHandler(this.TviEnvolvidos_PreviewMouseRightButtonUp);
                treeViewItem.IsExpanded = true;
                if (tviSelecionado.Header is UCTreeViewItemEntidadeLigacao)
                {
                    ItemAlvoEnvolvido itemAlvoEnvolvido = tviSelecionado.Tag as ItemAlvoEnvolvido;
                    Entidade entidadeSelecionada = itemAlvoEnvolvido.Entidade;
                    if (tviAlvos.Items.OfType<TreeViewItem>().Any(x => (x.Tag as ItemAlvoEnvolvido).Entidade.IdBanco == entidadeSelecionada.IdBanco))
                    {
                        TreeViewItem treeViewItemPai = tviAlvos.Items.OfType<TreeViewItem>().FirstOrDefault(x => (x.Tag as ItemAlvoEnvolvido).Entidade.IdBanco == entidadeSelecionada.IdBanco);
                        treeViewItem.Tag = entidade;
                        treeViewItemPai.Items.Add(treeViewItem);
                    }
                    else if (tviEnvolvidos.Items.OfType<TreeViewItem>().Any(x => (x.Tag as ItemAlvoEnvolvido).Entidade.IdBanco == entidadeSelecionada.IdBanco))
                    {
                        TreeViewItem treeViewItemPai = tviEnvolvidos.Items.OfType<TreeViewItem>().FirstOrDefault(x => (x.Tag as ItemAlvoEnvolvido).Entidade.IdBanco == entidadeSelecionada.IdBanco);
                        treeViewItem.Tag = entidade;
                        treeViewItemPai.Items.Add(treeViewItem);
                    }

                }
                else if ((tviSelecionado.Header as StackPanel).Children.OfType<TextBlock>().FirstOrDefault().Text == Languages.Lang.Label("Alvos"))
                {
                    this.tviAlvos.Items.Add(treeViewItem);
                }
                else
                {
                    this.tviEnvolvidos.Items.Add(treeViewItem);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Create-mode twin of btnNovoAlvo_Click for the involved tree. The selection comes only
        /// from TvEnvolvidos, and the new node and its related children get the involved tree's
        /// handlers.
        /// </summary>
        private void btnNovoEnvolvido_Click(object s, object value, EntidadeModelo entidadeModelo)
        {
            try
            {

                TreeViewItem tviSelecionado = null;
                tviSelecionado = TvEnvolvidos.SelectedItem as TreeViewItem;

                Entidade entidadePai = (tviSelecionado.Tag as ItemAlvoEnvolvido)?.Entidade;
                List<string> listaDiscriminadores = CarregarListaDeDescriminadoresDosAlvosEnvolvidos();
                AdicionarAlvo adicionarAlvo = null;
                if (entidadePai != null)
                {
                    adicionarAlvo = new AdicionarAlvo(listaDiscriminadores, entidadePai, entidadeModelo, false);
                }
                else
                {
                    string nomeEntidade = ((tviSelecionado.Header as StackPanel).Children.OfType<TextBlock>().FirstOrDefault()).Text;
                    adicionarAlvo = new AdicionarAlvo(listaDiscriminadores, nomeEntidade, entidadeModelo, false);
                }

                if (adicionarAlvo.ShowDialog() != true)
                {
                    return;
                }

                Entidade entidade = adicionarAlvo.Entidade;

                ItemAlvoEnvolvido itemAlvo = new ItemAlvoEnvolvido()
                {
                    Entidade = entidade,
                    EntidadesRelacionadas = adicionarAlvo.EntidadesRelacionadas
                };

                UCTreeViewItemEntidadeLigacao ucTreeViewItemEntidadeLigacao = new UCTreeViewItemEntidadeLigacao(entidade);

                TreeViewItem treeViewItem = new TreeViewItem();
                treeViewItem.Header = ucTreeViewItemEntidadeLigacao;
                treeViewItem.Tag = itemAlvo;
                treeViewItem.PreviewMouseRightButtonUp += new MouseButtonEventHandler(this.TviEnvolvidos_PreviewMouseRightButtonUp);
                treeViewItem.MouseRightButtonUp += new MouseButtonEventHandler(this.tviEnvolvidos_MouseRightButtonUp);
                treeViewItem.IsExpanded = true;
                foreach (Entidade item in itemAlvo.EntidadesRelacionadas)
                {
                    UCTreeViewItemEntidadeLigacao ucEntidadeRelacionada = new UCTreeViewItemEntidadeLigacao(item);
                    TreeViewItem tviEntidadeRelacionada = new TreeViewItem();
                    tviEntidadeRelacionada.Header = ucEntidadeRelacionada;
                    tviEntidadeRelacionada.Tag = item;
                    tviEntidadeRelacionada.PreviewMouseRightButtonUp += new MouseButtonEventHandler(this.TviEnvolvidos_PreviewMouseRightButtonUp);
                    treeViewItem.Items.Add(tviEntidadeRelacionada);
                }
                if (tviSelecionado.Header is UCTreeViewItemEntidadeLigacao)
                {
                    ItemAlvoEnvolvido itemAlvoEnvolvido = tviSelecionado.Tag as ItemAlvoEnvolvido;
                    Entidade entidadeSelecionada = itemAlvoEnvolvido.Entidade;
                    if (tviAlvos.Items.OfType<TreeViewItem>().Any(x => (x.Tag as ItemAlvoEnvolvido).Entidade.IdBanco == entidadeSelecionada.IdBanco))
                    {
                        TreeViewItem treeViewItemPai = tviAlvos.Items.OfType<TreeViewItem>().FirstOrDefault(x => (x.Tag as ItemAlvoEnvolvido).Entidade.IdBanco == entidadeSelecionada.IdBanco);
                        treeViewItem.Tag = entidade;
                        treeViewItemPai.Items.Add(treeViewItem);
                    }
                    else if (tviEnvolvidos.Items.OfType<TreeViewItem>().Any(x => (x.Tag as ItemAlvoEnvolvido).Entidade.IdBanco == entidadeSelecionada.IdBanco))
                    {
                        TreeViewItem treeViewItemPai = tviEnvolvidos.Items.OfType<TreeViewItem>().FirstOrDefault(x => (x.Tag as ItemAlvoEnvolvido).Entidade.IdBanco == entidadeSelecionada.IdBanco);
                        treeViewItem.Tag = entidade;
                        treeViewItemPai.Items.Add(treeViewItem);
                    }

                }
                else if ((tviSelecionado.Header as StackPanel).Children.OfType<TextBlock>().FirstOrDefault().Text == Languages.Lang.Label("Alvos"))
                {
                    this.tviAlvos.Items.Add(treeViewItem);
                }
                else
                {
                    this.tviEnvolvidos.Items.Add(treeViewItem);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// After confirmation, removes the selected tvAlvos node from its parent and selects the
        /// parent, which in turn clears the selection in the other tree. Only the UI node is
        /// removed. Rows are written only by IniciarNovoCaso, so a node removed before the start
        /// never reaches the database.
        /// </summary>
        private void btnRemoverAlvo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CbMessageBox.Show(Languages.Lang.Message("Tem_certeza_que_deseja_excluir_os_alvos_e_envolvidos_esta_acao_nao_podera_ser_desfeita"),
                       Languages.Lang.Label("Explorador_Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {

                    TreeViewItem filho = tvAlvos.SelectedItem as TreeViewItem;
                    TreeViewItem pai = filho.Parent as TreeViewItem;

                    pai.Items.Remove(filho);

                    pai.IsSelected = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The same removal, applied to the TvEnvolvidos selection.
        /// </summary>
        private void btnRemoverEnvolvidos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CbMessageBox.Show(Languages.Lang.Message("Tem_certeza_que_deseja_excluir_os_alvos_e_envolvidos_esta_acao_nao_podera_ser_desfeita"),
                       Languages.Lang.Label("Explorador_Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {

                    TreeViewItem filho = TvEnvolvidos.SelectedItem as TreeViewItem;
                    TreeViewItem pai = filho.Parent as TreeViewItem;

                    pai.Items.Remove(filho);

                    pai.IsSelected = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Collects one discriminator hash per top-level node, targets first, then involved, in
        /// tree order. Child nodes are not included and duplicates are kept. Every top-level Tag
        /// must be an ItemAlvoEnvolvido, or the cast gives null here.
        /// </summary>
        private List<string> CarregarListaDeDescriminadoresDosAlvosEnvolvidos()
        {
            List<string> listaDescriminadores = new List<string>();
            foreach (TreeViewItem item in tviAlvos.Items.OfType<TreeViewItem>())
            {
                listaDescriminadores.Add((item.Tag as ItemAlvoEnvolvido).Entidade.HashDiscriminadores);
            }
            foreach (TreeViewItem item in tviEnvolvidos.Items.OfType<TreeViewItem>())
            {
                listaDescriminadores.Add((item.Tag as ItemAlvoEnvolvido).Entidade.HashDiscriminadores);
            }
            return listaDescriminadores;
        }

        /// <summary>
        /// Same import as btnImportarAlvo_Click, but the new nodes get no mouse handlers at all.
        /// </summary>
        private void btnImportar_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                List<string> listaDiscriminadores = CarregarListaDeDescriminadoresDosAlvosEnvolvidos();

                ImportarAlvos importarAlvos = new ImportarAlvos(CasosGestor, listaDiscriminadores);
                if (importarAlvos.ShowDialog() != true)
                {
                    return;
                }

                foreach (Entidade itemAlvo in importarAlvos.AlvosSelecionados)
                {
                    ItemAlvoEnvolvido ItemAlvoEnvolvido = new ItemAlvoEnvolvido()
                    {
                        Entidade = itemAlvo
                    };

                    UCTreeViewItemEntidadeLigacao ucTreeViewItemEntidadeLigacao = new UCTreeViewItemEntidadeLigacao(itemAlvo);

                    TreeViewItem treeViewItem = new TreeViewItem();
                    treeViewItem.Header = ucTreeViewItemEntidadeLigacao;
                    treeViewItem.Tag = ItemAlvoEnvolvido;
                    this.tviAlvos.Items.Add(treeViewItem);
                }

                foreach (Entidade itemEnvolvido in importarAlvos.EnvolvidosSelecionados)
                {
                    ItemAlvoEnvolvido ItemAlvoEnvolvido = new ItemAlvoEnvolvido()
                    {
                        Entidade = itemEnvolvido
                    };

                    UCTreeViewItemEntidadeLigacao ucTreeViewItemEntidadeLigacao = new UCTreeViewItemEntidadeLigacao(itemEnvolvido);

                    TreeViewItem treeViewItem = new TreeViewItem();
                    treeViewItem.Header = ucTreeViewItemEntidadeLigacao;
                    treeViewItem.Tag = ItemAlvoEnvolvido;
                    this.tviEnvolvidos.Items.Add(treeViewItem);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Copies each field's value into the entity's attribute JSON. TextBox and ComboBox give
        /// their Text. A CheckBox is copied only when not indeterminate. A Grid gives its Tag
        /// serialised as JSON, or "" when the Tag is empty. The first empty required field shows an
        /// error and returns false. Any other element type is skipped. The discriminator hash is
        /// computed once at the end.
        /// </summary>
        private bool InserirAtributosNaEntidade(Entidade entidadeCaso)
        {
            Newtonsoft.Json.Linq.JObject jAtributos = entidadeCaso.GetJAtributos();
            // GerarHash is false for every field because the hash is set once after all values, in
            // SetHashDiscriminadores.
            AtributoHelperSetParametros parametrosSetValor = new AtributoHelperSetParametros() { GerarHash = false, MascaraCustomizada = "" };

            foreach (var item in this.stkCamposTelefone.Children)
            {
                if (item is TextBox)
                {
                    parametrosSetValor.AtributoModelo = (item as TextBox).Tag as AtributoModelo;
                    parametrosSetValor.ValorAtributo = (item as TextBox).Text;

                    if (parametrosSetValor.AtributoModelo.Obrigatorio && String.IsNullOrEmpty(parametrosSetValor.ValorAtributo))
                    {
                        CbMessageBox.Show(Languages.Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                        (item as TextBox).Focus();
                        return false;
                    }

                    AtributoHelper.SetValorAtributo(jAtributos, parametrosSetValor);
                }
                else if (item is ComboBox)
                {
                    parametrosSetValor.AtributoModelo = (item as ComboBox).Tag as AtributoModelo;

                    parametrosSetValor.ValorAtributo = (item as ComboBox).Text;

                    if (parametrosSetValor.AtributoModelo.Obrigatorio && String.IsNullOrEmpty(parametrosSetValor.ValorAtributo))
                    {
                        CbMessageBox.Show(Languages.Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                        (item as ComboBox).Focus();
                        return false;
                    }

                    AtributoHelper.SetValorAtributo(jAtributos, parametrosSetValor);
                }
                else if (item is CheckBox)
                {
                    if ((item as CheckBox).IsChecked != null)
                    {
                        parametrosSetValor.AtributoModelo = (item as CheckBox).Tag as AtributoModelo;
                        // Interpolating a bool? gives "True" or "False" here, since null was
                        // excluded just above.
                        parametrosSetValor.ValorAtributo = $"{ (item as CheckBox).IsChecked}";

                        if (parametrosSetValor.AtributoModelo.Obrigatorio)
                            if ((item as CheckBox).IsChecked == null)
                            {
                                CbMessageBox.Show(Languages.Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                                (item as CheckBox).Focus();
                                return false;
                            }


                        AtributoHelper.SetValorAtributo(jAtributos, parametrosSetValor);
                    }
                }
                else if (item is Grid)
                {
                    Grid gridCampo = (item as Grid);

                    if (gridCampo != null)
                    {
                        // A Grid field counts only when it has a Button. Its attribute comes from
                        // the button's Tag, or else from the first child that has any Tag.
                        Button btn = gridCampo.Children.OfType<Button>().FirstOrDefault();

                        if (btn != null)
                        {
                            parametrosSetValor.AtributoModelo = btn.Tag as AtributoModelo;

                            if (parametrosSetValor.AtributoModelo == null)
                            {
                                FrameworkElement Fw = gridCampo.Children.OfType<FrameworkElement>().FirstOrDefault(x => x.Tag != null);
                                parametrosSetValor.AtributoModelo = Fw.Tag as AtributoModelo;
                            }

                            if (parametrosSetValor.AtributoModelo.Obrigatorio)
                                if (gridCampo.Tag == null)
                                {
                                    CbMessageBox.Show(Languages.Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                                    return false;
                                }

                            if (gridCampo.Tag != null)
                            {
                                // Each file type is marked as a document before serialising.
                                // Arquivo and FotoFace call ToJObject(true), while Digital calls
                                // ToJObject().
                                if (gridCampo.Tag is Arquivo)
                                {
                                    var doc = gridCampo.Tag as Arquivo;
                                    doc.TipoObjeto = TipoObjeto.Documento;
                                    parametrosSetValor.ValorAtributo = doc.ToJObject(true).ToString();
                                }
                                else if (gridCampo.Tag is FotoFace)
                                {
                                    var foto = gridCampo.Tag as FotoFace;
                                    foto.TipoObjeto = TipoObjeto.Documento;
                                    parametrosSetValor.ValorAtributo = foto.ToJObject(true).ToString();
                                }
                                else if (gridCampo.Tag is Digital)
                                {
                                    var dig = gridCampo.Tag as Digital;
                                    dig.TipoObjeto = TipoObjeto.Documento;
                                    parametrosSetValor.ValorAtributo = dig.ToJObject().ToString();
                                }

                            }
                            else
                            {
                                parametrosSetValor.ValorAtributo = "";
                            }

                            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetValor);
                        }
                    }
                }
            }
            // Runs after all values are set, so the hash reflects the final field values and the
            // entity's discriminator attributes.
            AtributoHelperGetParametros parametroGet = new AtributoHelperGetParametros { RetornarComoString = true, NomeObjeto = entidadeCaso.EntidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeCaso) };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametroGet);
            entidadeCaso.SetJAtributos(jAtributos, true);

            return true;
        }

        /// <summary>
        /// Starts the case. Returns false when a required form field is empty or the save fails.
        /// Database errors from the save are shown by GravarEntidadeNoBanco, and the steps after it
        /// are skipped.
        /// </summary>
        internal bool IniciarNovoCaso()
        {
            // Both lists are cleared so a repeated start doesn't double them. EntidadesImportadas
            // and LigacoesImportadas are not cleared, so ids from an earlier call are skipped.
            this.Alvos.Clear();
            this.Envolvidos.Clear();

            // A new case uses the phone-case model and its first icon, and takes the logged-in
            // user id, which is null when nobody is logged in.
            if (EntidadeOperacao == null)
            {
                EntidadeOperacao = new Entidade(_entidadeModelo, App.UsuarioLogado?.UsuarioID, _entidadeModelo.Icones[0]);
                if (!InserirAtributosNaEntidade(EntidadeOperacao))
                {
                    return false;
                }
            }
            // Re-reads the fields whenever the "Gestor de Casos" attribute is not exactly the
            // string "true"; the comparison is case-sensitive. A newly created entity therefore
            // reads its fields twice.
            if (OperacoesTelefonicasHelper.GetAtributoDaEntidade(EntidadeOperacao, "Gestor de Casos", "Caso Telefônico") != "true")
            {
                if (!InserirAtributosNaEntidade(EntidadeOperacao))
                {
                    return false;
                }
            }

            OperacoesCaseboardHelper.SetValorTipoDeOperacaoCaseboard(EntidadeOperacao, OperacoesTelefonicasHelper.GetEntidadePadrao("Caso Telefônico"), "Operações Telefônicas");

            try
            {
                // The save must come first: the involvement, related-case and segmentation steps
                // below all use EntidadeOperacao.IdBanco.
                this.GravarEntidadeNoBanco(EntidadeOperacao);
            }
            catch (Exception)
            {
                return false;
            }
            // Involvement rows, then related cases, then segmentation. None of these three is
            // inside the try, so an exception from them reaches the caller.
            this.InserirAlvosEnvolvidosNoCaso(EntidadeOperacao);
            this.InserirCasosRelacionados(EntidadeOperacao);
            this.ucSegmentacaoTelefones.AplicarSegmentacaoConfigurada(EntidadeOperacao);

            return true;
        }

        /// <summary>
        /// For each top-level node of both trees, writes the involvement row (Alvo or Envolvido).
        /// For each direct child, it adds the child to the wrapper's related list, writes a child
        /// row under the parent, creates a link between parent and child, and records both entities
        /// and the link as imported once by IdBanco. Nodes deeper than one level below a top-level
        /// node are not read.
        /// </summary>
        public void InserirAlvosEnvolvidosNoCaso(Entidade novoCaso)
        {
            foreach (TreeViewItem item in this.tviAlvos.Items.OfType<TreeViewItem>())
            {
                ItemAlvoEnvolvido alvo = (item.Tag as ItemAlvoEnvolvido);
                OperacaoTelefonicaBO.InserirEnvolvimentoDoCaso(novoCaso.IdBanco, alvo.Entidade.IdBanco, TipoEnvolvimento.Alvo, App.ConfiguracaoCaseboard.Conexao);

                // Child Tags are read as plain Entidade. A child holding anything else yields
                // null.
                foreach (Entidade entidadeRelacionada in item.Items.OfType<TreeViewItem>().Select(x => x.Tag as Entidade))
                {
                    EntidadeHelper.AdicionarEntidadeNaLista(alvo.EntidadesRelacionadas, entidadeRelacionada);
                    OperacaoTelefonicaBO.InserirAlvosEnvolvidosFilho(novoCaso.IdBanco, entidadeRelacionada.IdBanco, alvo.Entidade.IdBanco, App.ConfiguracaoCaseboard.Conexao);

                    Ligacao novaLigacao = OperacoesTelefonicasHelper.CriarLigacao(alvo.Entidade, entidadeRelacionada);

                    // Example: target 10 with children 11 and 12 records imported ids 10, 11 and
                    // 12 once each, writes two child rows and creates two links. The parent's id
                    // is checked inside the child loop, so a target with no children is never
                    // recorded as imported.
                    if (!EntidadesImportadas.Any(ent => ent.IdBanco == alvo.Entidade.IdBanco))
                    {
                        EntidadeHelper.AdicionarEntidadeNaLista(EntidadesImportadas, alvo.Entidade);
                        OperacaoTelefonicaBO.InserirEntidadesImportadas(novoCaso.IdBanco, alvo.Entidade.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                    }
                    if (!EntidadesImportadas.Any(ent => ent.IdBanco == entidadeRelacionada.IdBanco))
                    {
                        EntidadeHelper.AdicionarEntidadeNaLista(EntidadesImportadas, entidadeRelacionada);
                        OperacaoTelefonicaBO.InserirEntidadesImportadas(novoCaso.IdBanco, entidadeRelacionada.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                    }

                    if (!LigacoesImportadas.Any(lig => lig.IdBanco == novaLigacao.IdBanco))
                    {
                        LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(LigacoesImportadas, novaLigacao);
                        OperacaoTelefonicaBO.InserirLigacoesImportadas(novoCaso.IdBanco, novaLigacao.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                    }
                    LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(LigacoesImportadas, novaLigacao);
                }
                this.Alvos.Add(alvo);
            }

            foreach (TreeViewItem item in this.tviEnvolvidos.Items.OfType<TreeViewItem>())
            {
                ItemAlvoEnvolvido envolvido = (item.Tag as ItemAlvoEnvolvido);
                OperacaoTelefonicaBO.InserirEnvolvimentoDoCaso(novoCaso.IdBanco, envolvido.Entidade.IdBanco, TipoEnvolvimento.Envolvido, App.ConfiguracaoCaseboard.Conexao);

                foreach (Entidade entidadeRelacionada in item.Items.OfType<TreeViewItem>().Select(x => x.Tag as Entidade))
                {
                    EntidadeHelper.AdicionarEntidadeNaLista(envolvido.EntidadesRelacionadas, entidadeRelacionada);
                    OperacaoTelefonicaBO.InserirAlvosEnvolvidosFilho(novoCaso.IdBanco, entidadeRelacionada.IdBanco, envolvido.Entidade.IdBanco, App.ConfiguracaoCaseboard.Conexao);

                    Ligacao novaLigacao = OperacoesTelefonicasHelper.CriarLigacao(envolvido.Entidade, entidadeRelacionada);

                    if (!EntidadesImportadas.Any(ent => ent.IdBanco == envolvido.Entidade.IdBanco))
                    {
                        EntidadeHelper.AdicionarEntidadeNaLista(EntidadesImportadas, envolvido.Entidade);
                        OperacaoTelefonicaBO.InserirEntidadesImportadas(novoCaso.IdBanco, envolvido.Entidade.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                    }
                    if (!EntidadesImportadas.Any(ent => ent.IdBanco == entidadeRelacionada.IdBanco))
                    {
                        EntidadeHelper.AdicionarEntidadeNaLista(EntidadesImportadas, entidadeRelacionada);
                        OperacaoTelefonicaBO.InserirEntidadesImportadas(novoCaso.IdBanco, entidadeRelacionada.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                    }

                    if (!LigacoesImportadas.Any(lig => lig.IdBanco == novaLigacao.IdBanco))
                    {
                        LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(LigacoesImportadas, novaLigacao);
                        OperacaoTelefonicaBO.InserirLigacoesImportadas(novoCaso.IdBanco, novaLigacao.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                    }
                    LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(LigacoesImportadas, novaLigacao);
                }
                this.Envolvidos.Add(envolvido);
            }
        }

        /// <summary>
        /// Writes EmEspera, or Iniciado when the case's "Data de Inicio" is now or earlier. A start
        /// date three days back gives Iniciado. A null value converts to DateTime.MinValue, which
        /// also gives Iniciado, and unparseable text throws.
        /// </summary>
        private void InserirStatusOperacao(Entidade novoCaso)
        {
            var status = StatusOperacao.EmEspera;

            if (Convert.ToDateTime(OperacoesTelefonicasHelper.GetAtributoDaOperacao(novoCaso, "Data de Inicio")) <= DateTime.Now)
            {
                status = StatusOperacao.Iniciado;
            }

            OperacaoTelefonicaBO.InserirStatus(novoCaso.IdBanco, status, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
        }

        /// <summary>
        /// Writes one Caso link per case chosen in the selection control. With none chosen, nothing
        /// is written.
        /// </summary>
        private void InserirCasosRelacionados(Entidade novoCaso)
        {
            foreach (CasoGestor casoRelacionado in ucSelecionarTelefone.GetCasosSelecionados())
            {
                OperacaoTelefonicaBO.InserirCasoVinculado(novoCaso.IdBanco, casoRelacionado.IdBanco, TipoEnvolvimento.Caso, App.ConfiguracaoCaseboard.Conexao);
            }
        }

        /// <summary>
        /// Stops at the first empty field (after trimming) whose default attribute is listed in
        /// CamposObrigatorios and shows a message. Otherwise it returns true. For a CheckBox, an
        /// indeterminate state interpolates to "" and so counts as empty.
        /// </summary>
        private bool ValidarPreenchimentoDeCamposObrigatorios()
        {
            foreach (FrameworkElement item in this.stkCamposTelefone.Children.OfType<FrameworkElement>())
            {
                if (item is TextBox)
                {
                    AtributoModelo atributoModelo = (item as TextBox).Tag as AtributoModelo;

                    // Fields are mapped back to their default attribute through NomeNoCaseboard,
                    // matched against the model attribute's Nome.
                    AtributoPadrao atributoPadrao = _entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNoCaseboard == atributoModelo.Nome);

                    if (String.IsNullOrEmpty((item as TextBox).Text.Trim()))
                    {
                        if (CamposObrigatorios.Any(x => x == atributoPadrao.NomeNaInterface))
                        {
                            CbMessageBox.Show(Languages.Lang.Message("Os_campos_p0_e_p1_devem_ser_preenchidos_para_iniciar_um_caso", atributoModelo.NomeExibicao, "Data de Inicio"));
                            return false;
                        }
                    }
                }
                else if (item is ComboBox)
                {
                    AtributoModelo atributoModelo = (item as ComboBox).Tag as AtributoModelo;

                    AtributoPadrao atributoPadrao = _entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNoCaseboard == atributoModelo.Nome);

                    if (String.IsNullOrEmpty((item as ComboBox).Text.Trim()))
                    {
                        if (CamposObrigatorios.Any(x => x == atributoPadrao.NomeNaInterface))
                        {
                            CbMessageBox.Show(Languages.Lang.Message("Os_campos_p0_e_p1_devem_ser_preenchidos_para_iniciar_um_caso", atributoModelo.NomeExibicao, "Data de Inicio"));
                            return false;
                        }
                    }
                }
                else if (item is CheckBox)
                {
                    AtributoModelo atributoModelo = (item as CheckBox).Tag as AtributoModelo;

                    AtributoPadrao atributoPadrao = _entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNoCaseboard == atributoModelo.Nome);

                    if (String.IsNullOrEmpty($"{ (item as CheckBox).IsChecked}".Trim()))
                    {
                        if (CamposObrigatorios.Any(x => x == atributoPadrao.NomeNaInterface))
                        {
                            CbMessageBox.Show(Languages.Lang.Message("Os_campos_p0_e_p1_devem_ser_preenchidos_para_iniciar_um_caso", atributoModelo.NomeExibicao, "Data de Inicio"));
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Moves tviEntidadeRecortada under the selected node of tvAlvos, or under the TvEnvolvidos
        /// selection when tvAlvos has none. It does nothing when the tvAlvos target is already the
        /// node's parent. Tags are left as they are, so a node moved to another level keeps the Tag
        /// type of the level it came from.
        /// </summary>
        private void ColarEntidade()
        {

            TreeViewItem treeViewItemRaiz = tvAlvos.SelectedItem as TreeViewItem;
            TreeViewItem treeViewItemRaizEnvolvidos = TvEnvolvidos.SelectedItem as TreeViewItem;

            if (this.tviEntidadeCopiada == null && this.tviEntidadeRecortada != null)
            {

                TreeViewItem pai = this.tviEntidadeRecortada.Parent as TreeViewItem;

                if (treeViewItemRaiz == pai)
                {
                    return;
                }

                // Removing first is required: a WPF element can have only one logical parent, and
                // adding it while it is still in another Items collection throws.
                pai.Items.Remove(this.tviEntidadeRecortada);

                if (treeViewItemRaiz != null)
                {
                    treeViewItemRaiz.Items.Add(this.tviEntidadeRecortada);
                    treeViewItemRaiz.IsExpanded = true;
                }
                else
                {
                    treeViewItemRaizEnvolvidos.Items.Add(this.tviEntidadeRecortada);
                    treeViewItemRaizEnvolvidos.IsExpanded = true;
                }



                tviEntidadeRecortada = null;
            }

        }

        /// <summary>
        /// Starts a drag of the TreeViewItem under the pointer while the left button is held.
        /// DoDragDrop blocks until the drop ends. The effect is declared as Copy, but the drop
        /// handlers move the node.
        /// </summary>
        private void tvAlvos_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {

                    TreeViewItem item = ObjetoVisualHelper.LocalizarParent<TreeViewItem>((DependencyObject)e.OriginalSource);

                    if (item != null)
                    {
                        DragDrop.DoDragDrop(this, item, DragDropEffects.Copy);
                    }
                }
            }

            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Resolves the drop target from e.Source: the node itself, a TextBlock or Image inside a
        /// StackPanel header, or an entity header control. It then selects the target, because
        /// ColarEntidade reads the selection. Dropping a node on itself does nothing.
        /// </summary>
        private void tvAlvos_Drop(object sender, DragEventArgs e)
        {
            try
            {
                TreeViewItem treeViewItemSource = e.Data.GetData(typeof(TreeViewItem)) as TreeViewItem;

                TreeViewItem TreeViewItemDestino = null;

                if (e.Source is TreeViewItem)
                {
                    TreeViewItemDestino = e.Source as TreeViewItem;
                }
                else if (e.Source is TextBlock || e.Source is Image)
                {
                    TreeViewItemDestino = ((e.Source as FrameworkElement).Parent as StackPanel).Parent as TreeViewItem;
                }
                else if (e.Source is UCTreeViewItemEntidadeLigacao)
                {
                    TreeViewItemDestino = ((e.Source as UCTreeViewItemEntidadeLigacao)).Parent as TreeViewItem;
                }

                if (TreeViewItemDestino == null)
                { return; }

                // Selecting here also fires the selection-change handler, which clears the other
                // tree. That makes ColarEntidade use this target rather than a stale selection
                // elsewhere.
                TreeViewItemDestino.IsSelected = true;

                if (treeViewItemSource != null)
                {
                    if (treeViewItemSource == TreeViewItemDestino)
                    {
                        return;
                    }

                    if (TreeViewItemDestino != null)
                    {
                        this.tviEntidadeCopiada = null;
                        this.tviEntidadeRecortada = treeViewItemSource;
                        TreeViewItemDestino.IsSelected = true;

                        ColarEntidade();
                    }
                }

                // The drop is marked handled with no effect, because the move has already been
                // done in the tree.
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Same drag start as tvAlvos_MouseMove, for the involved tree.
        /// </summary>
        private void TvEnvolvidos_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {

                    TreeViewItem item = ObjetoVisualHelper.LocalizarParent<TreeViewItem>((DependencyObject)e.OriginalSource);

                    if (item != null)
                    {
                        DragDrop.DoDragDrop(this, item, DragDropEffects.Copy);
                    }
                }
            }

            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same target resolution and move as tvAlvos_Drop. Selecting the target clears the tvAlvos
        /// selection, so ColarEntidade falls through to the TvEnvolvidos selection.
        /// </summary>
        private void TvEnvolvidos_Drop(object sender, DragEventArgs e)
        {
            try
            {
                TreeViewItem treeViewItemSource = e.Data.GetData(typeof(TreeViewItem)) as TreeViewItem;

                TreeViewItem TreeViewItemDestino = null;

                if (e.Source is TreeViewItem)
                {
                    TreeViewItemDestino = e.Source as TreeViewItem;
                }
                else if (e.Source is TextBlock || e.Source is Image)
                {
                    TreeViewItemDestino = ((e.Source as FrameworkElement).Parent as StackPanel).Parent as TreeViewItem;
                }
                else if (e.Source is UCTreeViewItemEntidadeLigacao)
                {
                    TreeViewItemDestino = ((e.Source as UCTreeViewItemEntidadeLigacao)).Parent as TreeViewItem;
                }

                if (TreeViewItemDestino == null)
                { return; }

                TreeViewItemDestino.IsSelected = true;

                if (treeViewItemSource != null)
                {
                    if (treeViewItemSource == TreeViewItemDestino)
                    {
                        return;
                    }

                    if (TreeViewItemDestino != null)
                    {

                        this.tviEntidadeCopiada = null;
                        this.tviEntidadeRecortada = treeViewItemSource;
                        TreeViewItemDestino.IsSelected = true;

                        ColarEntidade();
                    }
                }

                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Keeps at most one tree selected by clearing every selection under tviEnvolvidos. The
        /// edit, new and search handlers look at tvAlvos first, so a stale selection there would
        /// win over the involved tree.
        /// </summary>
        private void tvAlvos_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (tvAlvos.SelectedItem == null)
                {
                    return;
                }

                if (tvAlvos.SelectedItem != null)
                {
                    LimparSelecaoTreeviewItem(this.tviEnvolvidos);
                }
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// The mirror rule: a selection in TvEnvolvidos clears everything under tviAlvos, so
        /// tvAlvos.SelectedItem becomes null.
        /// </summary>
        private void TvEnvolvidos_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (TvEnvolvidos.SelectedItem == null)
                {
                    return;
                }

                if (TvEnvolvidos.SelectedItem != null)
                {
                    LimparSelecaoTreeviewItem(this.tviAlvos);
                }
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Clears the given node, then recurses depth-first through every descendant.
        /// </summary>
        private void LimparSelecaoTreeviewItem(TreeViewItem treeviewItem)
        {
            treeviewItem.IsSelected = false;

            foreach (TreeViewItem itemFilho in treeviewItem.Items.OfType<TreeViewItem>())
            {
                LimparSelecaoTreeviewItem(itemFilho);
            }
        }

        /// <summary>
        /// Builds a search entity of the Gestor de Casos model, marks it as a phone case and fills
        /// it from the fields, then searches stored entities by those attributes. If the user picks
        /// a result and continues, that record becomes EntidadeOperacao, its values fill the
        /// fields, and the fields are disabled until new-case mode re-enables them.
        /// </summary>
        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EntidadeModelo entidadeModelo = GestorHelper.GetEntidadeModeloGestorDeCasos();

                this.EntidadeOperacao = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones[0]);

                this.PrepararCampoSimNaoOperacoesTelefonicasParaPesquisa(this.EntidadeOperacao);

                if (!AtributoUIHelper.InserirAtributosNoObjeto(this.EntidadeOperacao, this.stkCamposTelefone, false))
                {
                    return;
                }

                List<Entidade> casosEncontrados = EntidadeBO.BuscaEntidadesPelosAtributos(this.EntidadeOperacao, App.Modelo, App.UsuarioLogado, App.IPMaquina, Ferramenta.CadastroRapido, App.ConfiguracaoCaseboard.Conexao);

                if (casosEncontrados.Count == 0)
                {
                    CbMessageBox.Show(Languages.Lang.Message("Nenhum_resultado_para_os_parametros_informados"), Languages.Lang.Label("Cadastro_Rapido"),
                        MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }

                // An empty link list and no fourth argument: the result dialog shows only the
                // entities found.
                PesquisaRapidaResultado pesquisaRapidaResultado = new PesquisaRapidaResultado(casosEncontrados, new List<Ligacao>(), this.EntidadeOperacao, null);
                pesquisaRapidaResultado.ShowDialog();

                if (!pesquisaRapidaResultado.Continuar)
                {
                    return;
                }

                this.EntidadeOperacao = pesquisaRapidaResultado.EntidadeResultado;

                AtributoUIHelper.PreencherCamposDeEntidadeLigacaoNaUI(this.EntidadeOperacao, this.stkCamposTelefone);

                foreach (FrameworkElement item in this.stkCamposTelefone.Children.OfType<FrameworkElement>())
                {
                    item.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Sets the "Gestor de Casos" attribute to "True" without hashing, so the search matches
        /// only records carrying that value. The attribute is found through the phone-case default
        /// entity and model.
        /// </summary>
        private void PrepararCampoSimNaoOperacoesTelefonicasParaPesquisa(Entidade entidadeOperacao)
        {
            var jAtributos = entidadeOperacao.GetJAtributos();
            AtributoPadrao atributoPadrao = _entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Gestor de Casos");
            AtributoHelperSetParametros parametrosSetValorModeloFluxo = new AtributoHelperSetParametros()
            {
                GerarHash = false,
                AtributoModelo = ModeloHelper.GetAtributoModelo(_entidadeModelo, atributoPadrao.NomeNoCaseboard),
                ValorAtributo = "True"
            };
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetValorModeloFluxo);
            entidadeOperacao.SetJAtributos(jAtributos, true);
        }
    }
}
