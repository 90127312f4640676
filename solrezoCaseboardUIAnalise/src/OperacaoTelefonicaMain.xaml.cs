/*
 * Runs a window that keeps phone operations in a folder tree (tvPastas) and lets the user rename,
 * delete, copy, cut and paste folders and move operations between folders. Ribbon commands are
 * bound to Executed handlers. The cut and copy state lives in two TreeViewItem fields, which the
 * paste, delete and Esc handlers read and clear. Each folder change updates the tree nodes and is
 * saved through BLL.OperacaoTelefonicaBO over App.ConfiguracaoCaseboard.Conexao. Deleting a folder
 * recurses through its child folders.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Syncfusion.Windows.Shared;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class OperacaoTelefonicaMain : ChromelessWindow
    {
        /// <summary>
        /// Passes through to the window's Title, so setting it changes the caption shown.
        /// </summary>
        public string TituloJanela
        {
            get { return Title; }
            set { Title = value; }
        }

        public string IconeJanela { get; set; }

        public string Topo { get; set; }

        public Brush CorJanela { get; set; }

        /// <summary>
        /// Worked out again on each read by passing CorJanela to ImagemHelper.EscurecerCor; nothing
        /// is cached, so a later change to CorJanela shows up on the next read.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get { return ImagemHelper.EscurecerCor(CorJanela); }
        }
        private ObservableCollection<Entities.CasoGestor> CasosGestor { get; set; }

        /// <summary>
        /// Each read builds a new helper and a new collection from GetGruposDeUsuarios, so every
        /// caller gets its own list rather than a shared one.
        /// </summary>
        private ObservableCollection<Entities.Grupo> GruposDoUsuario
        {
            get
            {
                RegistroServidorLicencaHelper registroServidorLicencaHelper = new RegistroServidorLicencaHelper();

                ObservableCollection<Entities.Grupo> listaGrupos = new ObservableCollection<Entities.Grupo>(registroServidorLicencaHelper.GetGruposDeUsuarios());

                foreach (Entities.Grupo grupo in listaGrupos)
                {
                    // A group with no parent gets 0 so readers of the hierarchy need not handle
                    // null: IDGrupoPai null becomes 0, while 5 stays 5.
                    if (!grupo.IDGrupoPai.HasValue)
                        grupo.IDGrupoPai = 0;
                }
                return listaGrupos;
            }
        }
        #region Propriedades

        /// <summary>
        /// Folder node held for a copy; paste duplicates it and leaves it set, and deleting any
        /// folder clears it.
        /// </summary>
        private TreeViewItem tviPastaCopiada;
        /// <summary>
        /// Node held for a cut, either a folder or an operation entry; paste moves it, Esc restores
        /// its opacity and forgets it, and deleting any folder clears it.
        /// </summary>
        private TreeViewItem tviPastaRecortada;
        private TreeViewItem tviEntidadeCopiada;
        private TreeViewItem tviEntidadeRecortada;
        private TreeViewItem tviAlvosEnvolvidos;

        private Entities.OperacaoTelefonica OperacaoSelecionada { get; set; }

        private List<Entities.Entidade> Pasta { get; set; } = new List<Entities.Entidade>();
        public ConfiguracaoImportador ConfiguracaoDaImportacao = new ConfiguracaoImportador();
        public List<Entities.Entidade> Alvos { get; set; } = new List<Entities.Entidade>();
        public List<Entities.Entidade> Envolvidos { get; set; } = new List<Entities.Entidade>();
        private List<Entities.OperacaoTelefonica> ListaOperacoes { get; set; } = new List<Entities.OperacaoTelefonica>();
        public List<Entities.Entidade> AlvosSelecionados { get; set; } = new List<Entities.Entidade>();
        public List<Entities.Entidade> EnvolvidosSelecionados { get; set; } = new List<Entities.Entidade>();
        public List<Entities.Entidade> EntidadesImportadas { get; set; } = new List<Entities.Entidade>();
        public List<Entities.Ligacao> LigacoesImportadas { get; set; } = new List<Entities.Ligacao>();
        public string NomeDoArquivoImportadorSalvo = "";
        private List<Aba> abas = new List<Aba>();
        #endregion Propriedades
        #region Construtores

        /// <summary>
        /// InitializeComponent must run first, because the command objects and sbStatusBar declared
        /// in XAML are only available after it. The brush is read with "as", so CorJanela is null
        /// if the resource is not a SolidColorBrush.
        /// </summary>
        public OperacaoTelefonicaMain()
        {
            InitializeComponent();

            CarregarEventosRoteados();

            CarregarListaDeOperacoes();

            TituloJanela = Lang.Label("Operacoes_Telefonicas");
            IconeJanela = "Operacoes_Telefonicas";
            Topo = "Operacoes_Telefonicas_FundoMenu";
            CorJanela = Application.Current.Resources["CorOperacoesTelefonicas"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
        }
        /// <summary>
        /// Same setup as the default constructor but with a different Topo. The caller's lists are
        /// stored by reference, so later changes the caller makes to them are visible here, and
        /// null arguments replace the empty default lists.
        /// </summary>
        public OperacaoTelefonicaMain(List<Entities.Entidade> entidades,List<Entities.Ligacao> ligacoes)
        {
            InitializeComponent();

            CarregarEventosRoteados();

            CarregarListaDeOperacoes();

            TituloJanela = Lang.Label("Operacoes_Telefonicas");
            IconeJanela = "Operacoes_Telefonicas";
            Topo = "Topo_Cadastro_Rapido";
            CorJanela = Application.Current.Resources["CorOperacoesTelefonicas"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            EntidadesImportadas = entidades;
            LigacoesImportadas = ligacoes;
        }
        #endregion Construtores
        #region Métodos
        /// <summary>
        /// Binds each command to its Executed handler on this window. The commands then reach these
        /// handlers when they are invoked from this window's element tree.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            CommandBindings.Add(new CommandBinding(btnNova, btnNova_Executed));
            CommandBindings.Add(new CommandBinding(btnAnalise, btnAnalise_Executed));
            CommandBindings.Add(new CommandBinding(btnImportarDados, btnImportarDados_Executed));
            CommandBindings.Add(new CommandBinding(btnNovaPasta, btnNovaPasta_Executed));
            CommandBindings.Add(new CommandBinding(btnCopiarPasta, btnCopiarPasta_Executed));
            CommandBindings.Add(new CommandBinding(btnRecortarPasta, btnRecortarPasta_Executed));
            CommandBindings.Add(new CommandBinding(btnColarPasta, btnColarPasta_Executed));
            CommandBindings.Add(new CommandBinding(btnExcluirPasta, btnExcluirPasta_Executed));
            CommandBindings.Add(new CommandBinding(btnRenomearPasta, btnRenomearPasta_Executed));
            CommandBindings.Add(new CommandBinding(btnEsc, btnEsc_Executed));
            // The gesture goes into the shared ApplicationCommands.SelectAll collection, so it
            // applies across the application and not only to this window.
            ApplicationCommands.SelectAll.InputGestures.Add(new KeyGesture(Key.A, ModifierKeys.Control));
        }
        /// <summary>
        /// Builds the "Pagina_Inicial" tab, adds it to abas, and places the buttons in the
        /// Operacao, Pasta and Dados groups, in that order, divided by separators.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            Aba page = new Aba(Lang.Label("Pagina_Inicial"), true, true);
            

            abas.Add(page);
            BotaoRibbonHelper.CriarBotao(page,"Novo", Lang.Label("Operacao"),Lang.Label("nova_operacao_telefonica_ML"), btnNova, false);
            BotaoRibbonHelper.CriarBotao(page, "Analisar_OP", Lang.Label("Operacao"), Lang.Label("Analisar"), btnAnalise, false);
            
            BotaoRibbonHelper.CriarSeparador(page);

            BotaoRibbonHelper.CriarBotao(page, "Pasta_Nova", Lang.Label("Pasta"), Lang.Label("Nova_Pasta_ML"), btnNovaPasta, false);
            BotaoRibbonHelper.CriarBotao(page, "Pasta_Copiar", Lang.Label("Pasta"), Lang.Label("Copiar_Pasta_ML"), btnCopiarPasta, false);
            BotaoRibbonHelper.CriarBotao(page, "Pasta_Colar", Lang.Label("Pasta"), Lang.Label("Colar"), btnColarPasta);
            BotaoRibbonHelper.CriarBotao(page, "Pasta_Recortar", Lang.Label("Pasta"), Lang.Label("Recortar"), btnRecortarPasta);
            BotaoRibbonHelper.CriarBotao(page, "Pasta_Excluir", Lang.Label("Pasta"), Lang.Label("Excluir"), btnExcluirPasta);
            BotaoRibbonHelper.CriarBotao(page, "Pasta_Renomear", Lang.Label("Pasta"), Lang.Label("Renomear_Pasta_ML"), btnRenomearPasta, false);

            BotaoRibbonHelper.CriarSeparador(page);
            
            BotaoRibbonHelper.CriarBotao(page, "Importar_Dados", Lang.Label("Dados"), Lang.Label("Importar_Dados"), btnImportarDados, false);

        }
        /// <summary>
        /// Cancels a pending cut: the node goes back to full opacity and is dropped, so the next
        /// paste no longer moves it. A copied node is left as it is.
        /// </summary>
        private void btnEsc_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (tviPastaRecortada != null)
                {
                    tviPastaRecortada.Opacity = 1;
                    tviPastaRecortada = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// The type check and the null check both come before the cast, so the cast only runs when
        /// a non-operation item is selected. The root node and public folders are refused.
        /// </summary>
        private void btnRenomearPasta_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (tvPastas.SelectedItem is Entities.OperacaoTelefonica)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_pasta_para_continuar"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                if (tvPastas.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_pasta_para_renomear"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                if (tvMinhasOperacoes.IsSelected || ((tvPastas.SelectedItem as TreeViewItem).Tag as Entities.PastaOperacoes).Publico)
                {
                    CbMessageBox.Show(Lang.Message("Esta_pasta_nao_pode_ser_renomeada"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                TreeViewItem tviPasta = tvPastas.SelectedItem as TreeViewItem;
                TreeViewItem tviPaiDaPasta = tviPasta.Parent as TreeViewItem;
                // Names of the folder's siblings, taken from its parent, are passed to the edit
                // dialog together with the current name.
                List<string> listaDeNomes = ListarNomesPastasFilhas(tviPaiDaPasta);

                (MessageBoxResult resultado, string novoNome) = CbInserirEditarValor.Show(this, "Inserir Pasta", "Nome da Pasta", GetNomePastaSelecionada(), listaDeNomes,true);

                if (resultado == MessageBoxResult.OK)
                {
                    // The header control is rebuilt with the new name, and the entity is renamed
                    // and saved before the node is moved.
                    tviPasta.Header = new UCTreeviewItemHeader(novoNome, "Pasta"); 
                    Entities.PastaOperacoes pasta = tviPasta.Tag as Entities.PastaOperacoes;
                    pasta.Nome = novoNome;
                    BLL.OperacaoTelefonicaBO.AlterarNome(pasta,App.ConfiguracaoCaseboard.Conexao);

                    // The node is removed before IndiceParaInserir runs, so it is not counted
                    // among the siblings when its new position is worked out.
                    tviPaiDaPasta.Items.Remove(tviPasta);
                    tviPaiDaPasta.Items.Insert(IndiceParaInserir(tviPaiDaPasta, novoNome), tviPasta);

                    // Switching IsSelected off and back on raises the selection change again, so
                    // anything tied to the selected folder runs once more for the renamed node.
                    tviPasta.IsSelected = false;
                    tviPasta.IsSelected = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }
        /// <summary>
        /// Returns the text shown in the selected node's UCTreeviewItemHeader, or "" when nothing
        /// is selected.
        /// </summary>
        private string GetNomePastaSelecionada()
        {
            if (tvPastas.SelectedItem == null)
                return "";
            return (((TreeViewItem)tvPastas.SelectedItem).Header as UCTreeviewItemHeader).txtHeader.Text;
        }
        /// <summary>
        /// Checks run in order: an operation is selected, nothing is selected, the protected node
        /// or a public folder. Only then does the user get the confirmation prompt.
        /// </summary>
        private void btnExcluirPasta_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (tvPastas.SelectedItem is Entities.OperacaoTelefonica)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_pasta_para_continuar"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                if (tvPastas.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_pasta_para_excluir"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                // The root "my operations" node and public folders cannot be deleted. This check
                // also assumes the selected item is a TreeViewItem whose Tag is a PastaOperacoes.
                if (tvMinhasOperacoes.IsSelected || ((tvPastas.SelectedItem as TreeViewItem).Tag as Entities.PastaOperacoes).Publico)
                {
                    CbMessageBox.Show(Lang.Message("Esta_pasta_nao_pode_ser_excluida"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                if (CbMessageBox.Show(Lang.Message("Tem_certeza_que_deseja_excluir_a_pasta_Esta_acao_excluira_tambem_o_seu_conteudo_e_nao_podera_ser_desfeita"),
                    Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    TreeViewItem tviSelecionado = tvPastas.SelectedItem as TreeViewItem;
                    TreeViewItem tviPai = tviSelecionado.Parent as TreeViewItem;
                    // Database rows go first, recursively through the subtree, and the node is
                    // removed afterwards. The parent is then selected so the selection does not
                    // point at the removed node. Both clipboard fields are cleared, since either
                    // may refer to the deleted subtree.
                    ExcluirPastaBanco(tviSelecionado);
                    tviPai.Items.Remove(tviSelecionado);
                    tviPai.IsSelected = true;
                    tviPastaCopiada = null;
                    tviPastaRecortada = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Deletes a phone operation in a fixed order. Operations that are not editable, or that
        /// fail the segmentation permission check, are refused with a message. Otherwise the
        /// operation's entity is deleted, followed by its targets, related entities, case and
        /// imported entities, each looked up by operation ID. An exception stops the sequence at
        /// that step and is shown; the tree entry is removed only once all calls have returned.
        /// </summary>
        private void ExcluirOperacaoBanco(Entities.OperacaoTelefonica operacaoExcluir, TreeViewItem tviPai)
        {
            try
            {
                if (!operacaoExcluir.Editavel)
                {
                    CbMessageBox.Show(Lang.Message("Nao_e_possivel_excluir_uma_operacao_do_gestor_de_caso"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                //Primeiro verifica se o usuário tem permissão para excluir a operação pela segmentação dela
                if (!BLL.EntidadeBO.ValidarSegmentacaoExclusao(new List<Entities.Entidade>() {operacaoExcluir.EntidadeOperacao }, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao))
                {
                    CbMessageBox.Show(Lang.Message("Sem_permissao_para_excluir_uma_operacao_telefonica"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                //Segundo, excluímos a entidade da operação
                BLL.EntidadeBO.Excluir(new List<Entities.Entidade>() { operacaoExcluir.EntidadeOperacao }, App.UsuarioLogado, Entities.Ferramenta.OperacoesTelefonicas, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);

                // Excluindo os alvos envolvidos da operação
                BLL.OperacaoTelefonicaBO.ExcluirTodosOsAlvosEnvolvidosDaOperacao(operacaoExcluir.ID, App.ConfiguracaoCaseboard.Conexao);

                // Excluindo as entidades que pertencem a essa operação
                BLL.OperacaoTelefonicaBO.ExcluirTodaEntidadeRelacionada(operacaoExcluir.ID, App.ConfiguracaoCaseboard.Conexao);

                // Excluindo os casos que pertencem a essa operação
                BLL.OperacaoTelefonicaBO.ExcluirCasoRelacionado(operacaoExcluir.ID, App.ConfiguracaoCaseboard.Conexao);

                // Excluindo as entidades importadas que pertencem a essa operação
                BLL.OperacaoTelefonicaBO.ExcluirEntidadesImportadas(operacaoExcluir.ID, App.ConfiguracaoCaseboard.Conexao);

                // The parent's Items holds the OperacaoTelefonica object itself rather than a
                // TreeViewItem, so the entity is what gets removed.
                tviPai.Items.Remove(operacaoExcluir);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Post-order recursion: child folders are deleted before their parent. For A &gt; B &gt; C
        /// the order is C, B, A. Only TreeViewItem children recurse, so operation entries held as
        /// plain objects are not visited here.
        /// </summary>
        private void ExcluirPastaBanco(TreeViewItem tviSelecionado)
        {
            foreach (TreeViewItem tvi in tviSelecionado.Items.OfType<TreeViewItem>())
            {
                ExcluirPastaBanco(tvi);
            }
            BLL.OperacaoTelefonicaBO.ExcluirPasta((tviSelecionado.Tag as Entities.PastaOperacoes),App.ConfiguracaoCaseboard.Conexao);
        }
        /// <summary>
        /// Wraps ColarPasta so that any exception becomes an error message box instead of escaping
        /// the command.
        /// </summary>
        private void btnColarPasta_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ColarPasta();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Pastes the held item into the selected folder. An operation is moved to the new folder.
        /// A copied folder is duplicated under a free name. A cut folder is moved, renamed if
        /// needed, and then becomes the copied item.
        /// </summary>
        private void ColarPasta()
        {
            //verificando se há pastas na área de transferência

            if (tviPastaCopiada == null && tviPastaRecortada == null)
            {
                CbMessageBox.Show(Lang.Message("Nao_ha_itens_copiados_na_area_de_transferencia"),Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }

            //Não pode colar as pastas nas pastas públicas.
            if (((tvPastas.SelectedItem as TreeViewItem).Tag as Entities.PastaOperacoes).Publico)
            {
                CbMessageBox.Show(Lang.Message("Nao_e_possivel_colar_dados_nas_pastas_publicas"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }

            #region verificando se o objeto é uma pasta ou um usuario ou um item
            TreeViewItem tviSelecionado = tvPastas.SelectedItem as TreeViewItem;

            // When both fields are set, the copied node wins.
            string nomePasta = tviPastaCopiada != null ? GetNomePasta(tviPastaCopiada) : GetNomePasta(tviPastaRecortada);

            //Se o valor de nomePasta for "", então o item da área de transferência não é uma pasta e sim uma operação telefônica
            if (string.IsNullOrEmpty(nomePasta))
            {
                // The operation entry is taken from the cut node's Header and its target folder
                // from the selected node's Tag.
                Entities.OperacaoTelefonica opTelefonica = (tviPastaRecortada.Header as Entities.OperacaoTelefonica);
                Entities.PastaOperacoes pasta = tviSelecionado.Tag as Entities.PastaOperacoes;

                // The current folder is found by PastaID; if no node matches, nothing changes.
                TreeViewItem tPasta = GetPastaPeloID(opTelefonica.PastaID);
                if(tPasta == null)
                    return;

                // The entity moves between the two folders' Items, then PastaID is updated and the
                // move is saved.
                tPasta.Items.Remove(opTelefonica);
                tviSelecionado.Items.Add(opTelefonica);
                opTelefonica.PastaID = pasta.ID;
                BLL.OperacaoTelefonicaBO.AlterarPastaDaOperacao(opTelefonica.ID,pasta.ID,App.ConfiguracaoCaseboard.Conexao);
                return;
            }

            //Listando o nome de todas pastas que existem dentro da Pasta de destino
            List<string> listaDeNomes = ListarNomesPastasFilhas(tviSelecionado);

            // The loop finds the first free name by adding a suffix, and stops once temNoDestino
            // becomes true. For example, with "Docs" and "Docs_1" already in the destination, i=0
            // tries "Docs" (taken), i=1 tries "Docs_1" (taken) and i=2 settles on "Docs_2".
            int i = 0;
            bool temNoDestino = false;

            //verificando se já existe uma pasta no destino com esse nome
            while (!temNoDestino)
            {
                string nomeVerificado = i == 0 ? nomePasta : nomePasta + "_" + i;
                if (listaDeNomes.Contains(nomeVerificado))
                {
                    i++;
                }
                else
                {
                    nomePasta = nomeVerificado;
                    temNoDestino = true;
                }
            }
            #endregion verificando se o objeto é uma pasta ou um usuario ou um item

            //Agora que o nome da pasta foi verificado e corrigido, vamos criar a pasta
            if (tviPastaCopiada != null)
            {
                // The node is duplicated under the resolved name and the copy is saved under the
                // destination. It is then inserted at its sorted index, and the destination is
                // expanded to show it.
                TreeViewItem tviCopia = CopiarTreeViewItem(tviPastaCopiada, nomePasta);
                InserirPastaCopiada(tviCopia, tviSelecionado);

                tviSelecionado.Items.Insert(IndiceParaInserir(tviSelecionado, nomePasta), tviCopia);
                tviSelecionado.IsExpanded = true;
            }
            else if (tviPastaRecortada != null)
            {
                Entities.PastaOperacoes pasta = tviPastaRecortada.Tag as Entities.PastaOperacoes;
                Entities.PastaOperacoes pastaDestino = tviSelecionado.Tag as Entities.PastaOperacoes;

                // Pasting a folder into itself or into one of its descendants would make it its
                // own ancestor, so both cases are refused.
                if (pasta.ID == pastaDestino.ID || VerificarSePastaParaColarEhFilhaDaPastaRecortada(tviPastaRecortada, tviSelecionado))
                {
                    CbMessageBox.Show(Lang.Message("Nao_e_possivel_colar_uma_pasta_recortada_dentro_dela_mesma"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    return;
                }

                TreeViewItem tviPastaPai = tviPastaRecortada.Parent as TreeViewItem;

                // Pasting into the current parent does nothing and leaves the cut pending.
                if (tviSelecionado == tviPastaPai)
                    return;

                // The node is detached from its old parent before being inserted elsewhere,
                // because a WPF element can have only one logical parent and adding it while still
                // attached throws.
                tviPastaPai.Items.Remove(tviPastaRecortada);

                //Alterando o nome da pasta caso ela seja colada com o nome que já existe
                (tviPastaRecortada.Header as UCTreeviewItemHeader).txtHeader.Text = nomePasta;
                tviPastaRecortada.Opacity = 1; //restaurando opacidade
                // The new parent ID is set on the entity and saved before the node is reinserted
                // in the tree.
                pasta.PastaPaiID = pastaDestino.ID;
                BLL.OperacaoTelefonicaBO.AlterarPastaPai(pasta, App.ConfiguracaoCaseboard.Conexao);

                tviSelecionado.Items.Insert(IndiceParaInserir(tviSelecionado, nomePasta), tviPastaRecortada);
                tviSelecionado.IsExpanded = true;

                // After the move, a fresh copy of the moved folder becomes the copied item, so the
                // next paste duplicates it. The cut is cleared.
                tviPastaCopiada = CopiarTreeViewItem(tviPastaRecortada, GetNomePasta(tviPastaRecortada));
                tviPastaRecortada = null;
            }
        }

        /// <summary>
        /// Depth-first search over the top-level nodes and their subtrees, comparing each node's
        /// PastaOperacoes ID. It returns the first match or null, and reads every TreeViewItem's
        /// Tag as a PastaOperacoes.
        /// </summary>
        private TreeViewItem GetPastaPeloID(int pastaID)
        {
            foreach (TreeViewItem tvPasta in tvPastas.Items.OfType<TreeViewItem>())
            {
                if ((tvPasta.Tag as Entities.PastaOperacoes).ID == pastaID)
                    return tvPasta;
                
                TreeViewItem tmp = GetPastaPeloID(tvPasta, pastaID);

                if (tmp != null)
                    return tmp;
            }
            return null;
        }
        /// <summary>
        /// Same search starting below a given node; the top-level overload calls it for each root,
        /// and it calls itself for each child.
        /// </summary>
        private TreeViewItem GetPastaPeloID(TreeViewItem tviPastaPai, int pastaID)
        {
            foreach (TreeViewItem tviPasta in tviPastaPai.Items.OfType<TreeViewItem>())
            {
                if ((tviPasta.Tag as Entities.PastaOperacoes).ID == pastaID)
                    return tviPasta;

                TreeViewItem tmp = GetPastaPeloID(tviPasta, pastaID);

                if (tmp != null)
                    return tmp;
            }
            return null;
        }
        #endregion Metodos
    }
}
