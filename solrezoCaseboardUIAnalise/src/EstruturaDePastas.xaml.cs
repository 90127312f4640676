/*
 * Lets the user edit a flat list of PastaEstrutura records as a folder tree and then pick one
 * folder from it. Each record points to its parent through PastaPaiID, with 0 meaning the root
 * node, which is built in memory and is not part of the list. The TreeView is built from the list
 * when the window loads and again after an import. After that, every add, rename, delete, cut,
 * copy and paste changes the tree items and the list together, and new records take IDs from a
 * counter that starts at the highest existing ID. Confirming a selection fills PastaSelecionada,
 * sets Continuar and closes the window.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _solrezo.Caseboard.UI.Analise;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class EstruturaDePastas : Syncfusion.Windows.Shared.ChromelessWindow
    {
        public string TituloJanela
        {
            get { return Title; }
            set { Title = value; }
        }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Computed from CorJanela by ImagemHelper.EscurecerCor on every read and never cached, so
        /// it always follows the current CorJanela.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get
            {
                return ImagemHelper.EscurecerCor(CorJanela);
            }
        }
        /// <summary>
        /// Root node whose Tag is a PastaEstrutura with ID 0 that is not stored in PastasEstrutura;
        /// CarregarPastaRaiz creates a new one each time the tree is rebuilt.
        /// </summary>
        TreeViewItem TviPastaRaiz;
        /// <summary>
        /// Holds the reference passed to the constructor, so adds, removals, renames and the
        /// in-place Clear on import all change the caller's list; if that reference is null, Loaded
        /// replaces it with a new empty list.
        /// </summary>
        public List<PastaEstrutura> PastasEstrutura;
        public PastaEstrutura PastaSelecionada;
        /// <summary>
        /// Last ID handed out. It is set to the list's maximum on load and import and incremented
        /// before each new record, so with an empty list the first new folder gets ID 1.
        /// </summary>
        int ID;
        /// <summary>
        /// Becomes true only in btnSelecionarPasta_Click, just before the window closes; closing
        /// any other way leaves it false.
        /// </summary>
        public bool Continuar;

        /// <summary>
        /// Binds the commands and sets colours only; the tree is built later in
        /// ChromelessWindow_Loaded, so the list may still be replaced there if it is null.
        /// </summary>
        public EstruturaDePastas(List<PastaEstrutura> pastasEstrutura)
        {
            InitializeComponent();

            CarregarEventosRoteados();

            TituloJanela = Lang.Label("Definir_Diretorio");
            IconeJanela = "WorkFlow";
            CorJanela = (SolidColorBrush)new BrushConverter().ConvertFrom("#30aba1");

            Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            PastasEstrutura = pastasEstrutura;
        }

        #region "Eventos Roteados"
        /// <summary>
        /// Instance commands exposed as public fields; the ribbon buttons receive them through
        /// BotaoRibbonHelper.CriarBotao and route them back to this window's bindings.
        /// </summary>
        public RoutedCommand btnAdicionarPasta = new RoutedCommand();
        public RoutedCommand btnRenomearPasta = new RoutedCommand();
        public RoutedCommand btnExcluirPasta = new RoutedCommand();
        public RoutedCommand btnCopiarPasta = new RoutedCommand();
        public RoutedCommand btnColarPasta = new RoutedCommand();
        public RoutedCommand btnRecortarPasta = new RoutedCommand();
        public RoutedCommand btnExportarEstruturaDePasta = new RoutedCommand();
        public RoutedCommand btnImportarEstruturaDePasta = new RoutedCommand();

        /// <summary>
        /// Each command is bound to its own Executed handler on the window's CommandBindings; the
        /// ribbon buttons built in PreencherAbasERibbons use these same command instances.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            CommandBindings.Add(new CommandBinding(btnAdicionarPasta, btnAdicionarPasta_Executed));
            CommandBindings.Add(new CommandBinding(btnRenomearPasta, btnRenomearPasta_Executed));
            CommandBindings.Add(new CommandBinding(btnExcluirPasta, btnExcluirPasta_Executed));
            CommandBindings.Add(new CommandBinding(btnCopiarPasta, btnCopiarPasta_Executed));
            CommandBindings.Add(new CommandBinding(btnColarPasta, btnColarPasta_Executed));
            CommandBindings.Add(new CommandBinding(btnRecortarPasta, btnRecortarPasta_Executed));
            CommandBindings.Add(new CommandBinding(btnExportarEstruturaDePasta, btnExportarEstruturaDePasta_Executed));
            CommandBindings.Add(new CommandBinding(btnImportarEstruturaDePasta, btnImportarEstruturaDePasta_Executed));
        }
        #endregion

        #region "Ribbon e abas"
        /// <summary>
        /// Filled once by PreencherAbasERibbons from Loaded and handed to UCRibbonAreaAbas; running
        /// the fill again would append a second tab.
        /// </summary>
        List<Aba> abas = new List<Aba>();
        /// <summary>
        /// Builds the single ribbon tab; the order of CriarBotao and CriarSeparador calls is the
        /// order the buttons appear, and each button is tied to one of the RoutedCommand fields
        /// above.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            Aba abaEstruturaDePasta = new Aba("", false, true);
            BotaoRibbonHelper.CriarBotao(abaEstruturaDePasta, "Pasta_Nova", Lang.Label("Nova_Pasta"), Lang.Label("Nova_Pasta_ML"), btnAdicionarPasta, false);
            BotaoRibbonHelper.CriarSeparador(abaEstruturaDePasta);
            BotaoRibbonHelper.CriarBotao(abaEstruturaDePasta, "Pasta_Copiar", Lang.Label("Pasta"), Lang.Label("Copiar_Pasta_ML"), btnCopiarPasta, false);
            BotaoRibbonHelper.CriarBotao(abaEstruturaDePasta, "Pasta_Colar", Lang.Label("Pasta"), Lang.Label("Colar"), btnColarPasta);
            BotaoRibbonHelper.CriarBotao(abaEstruturaDePasta, "Pasta_Recortar", Lang.Label("Pasta"), Lang.Label("Recortar"), btnRecortarPasta);
            BotaoRibbonHelper.CriarBotao(abaEstruturaDePasta, "Pasta_Excluir", Lang.Label("Pasta"), Lang.Label("Excluir"), btnExcluirPasta);
            BotaoRibbonHelper.CriarBotao(abaEstruturaDePasta, "Pasta_Renomear", Lang.Label("Pasta"), Lang.Label("Renomear_Pasta_ML"), btnRenomearPasta, false);
            BotaoRibbonHelper.CriarSeparador(abaEstruturaDePasta);
            BotaoRibbonHelper.CriarBotao(abaEstruturaDePasta, "Exportar_Conexao", Lang.Label("Estrutura"), Lang.Label("Exportar"), btnExportarEstruturaDePasta);
            BotaoRibbonHelper.CriarBotao(abaEstruturaDePasta, "Importar_Conexao", Lang.Label("Estrutura"), Lang.Label("Importar"), btnImportarEstruturaDePasta);

            abas.Add(abaEstruturaDePasta);
        }
        #endregion

        #region "Métodos auxiliares"
        /// <summary>
        /// Depth-first build: for the parent's Tag ID it takes the records with that PastaPaiID,
        /// sorted by Nome, adds a node for each and recurses into it. Example: {1, parent 0, "B"},
        /// {2, parent 0, "A"}, {3, parent 2, "C"} gives root → A → C, then root → B. A record whose
        /// PastaPaiID matches no node that gets built is never shown.
        /// </summary>
        private void CriarPastasFilhas(TreeViewItem tviPastaPai, List<PastaEstrutura> pastasWorkflow)
        {
            var pastaPai = (PastaEstrutura)tviPastaPai.Tag;
            
            foreach (PastaEstrutura itemPasta in pastasWorkflow.Where(item => item.PastaPaiID == pastaPai.ID).OrderBy(item => item.Nome))
            {
                // Each child node keeps its list record as Tag, so later edits through the Tag
                // change the list entry itself.
                TreeViewItem tviPasta = new TreeViewItem() { Header = new UCTreeviewItemHeader(itemPasta.Nome, "Pasta"), Padding = new Thickness(2), IsExpanded = true, Tag = itemPasta };
                tviPasta.MouseRightButtonUp += TviPasta_MouseRightButtonUp;
                tviPastaPai.Items.Add(tviPasta);

                CriarPastasFilhas(tviPasta, pastasWorkflow);
            }
        }

        /// <summary>
        /// The root record is created fresh with the localized name and ID 0, and no right-click
        /// handler is attached, so the root has no context menu.
        /// </summary>
        private void CarregarPastaRaiz()
        {
            PastaEstrutura pastaRaiz = new PastaEstrutura() { Nome = Lang.Label("Raiz"), ID = 0 };
            TreeViewItem tviPasta = new TreeViewItem() { Header = new UCTreeviewItemHeader(pastaRaiz.Nome, "Pasta"), Padding = new Thickness(2), IsExpanded = true, Tag = pastaRaiz };
            tvEstruturaDePastas.Items.Add(tviPasta);
            TviPastaRaiz = tviPasta;
        }

        /// <summary>
        /// Returns where a new name would fall among the existing children in sorted order, and
        /// must be called before the node is inserted. Example: children "Alfa", "Gama" and new
        /// "Beta" sort to ["Alfa", "Beta", "Gama"], so the result is 1.
        /// </summary>
        private int IndiceParaInserir(TreeViewItem tviPai, string nomeNovaPasta)
        {
            List<string> nomes = new List<string>();
            nomes.Add(nomeNovaPasta);

            foreach (TreeViewItem itens in tviPai.Items)
            {
                nomes.Add(GetNomePasta(itens));
            }
            nomes = nomes.OrderBy(item => item).ToList();
            return nomes.IndexOf(nomeNovaPasta);
        }

        /// <summary>
        /// Reads the displayed header text, not Tag.Nome; it throws InvalidCastException if the
        /// header is not a UCTreeviewItemHeader.
        /// </summary>
        private string GetNomePasta(TreeViewItem treeViewItem)
        {
            return ((UCTreeviewItemHeader)(treeViewItem).Header).txtHeader.Text;
        }

        /// <summary>
        /// Deep-copies a subtree into detached nodes. The new Tag records keep the source ID,
        /// PastaPaiID and Nome, and the new name appears only in the header until
        /// AdicionarCopiaNaLista overwrites all three. Copies are not expanded, and children keep
        /// their own header names.
        /// </summary>
        private TreeViewItem CopiarTreeViewItem(TreeViewItem tviCopiar, string novoNome)
        {
            PastaEstrutura pastaCopiar = tviCopiar.Tag as PastaEstrutura;
            TreeViewItem tviPasta = new TreeViewItem()
            {
                Header = new UCTreeviewItemHeader(novoNome, "Pasta"),
                Padding = new Thickness(2),
                Tag = new PastaEstrutura() { ID = pastaCopiar.ID, PastaPaiID = pastaCopiar.PastaPaiID, Nome = pastaCopiar.Nome }
            };
            tviPasta.MouseRightButtonUp += TviPasta_MouseRightButtonUp;

            foreach (TreeViewItem tviItem in tviCopiar.Items)
            {
                tviPasta.Items.Add(CopiarTreeViewItem(tviItem, GetNomePasta(tviItem)));
            }

            return tviPasta;
        }

        /// <summary>
        /// Direct children only; the names are passed to CbInserirEditarValor.Show together with
        /// the new name dialog.
        /// </summary>
        private List<string> ListarNomesPastasFilhas(TreeViewItem tviItem)
        {
            return (tviItem.Items.OfType<TreeViewItem>().Select(item => ((UCTreeviewItemHeader)(item).Header).txtHeader.Text).ToList());
        }
        #endregion

        #region "Eventos RoutedCommand"
        #region "Eventos de janela"
        /// <summary>
        /// The order matters: the ribbon is built first, a null list is replaced, then the root is
        /// created, the ID counter is seeded and the children are attached under the root.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PreencherAbasERibbons();

                UCRibbonAreaAbas areaRibbonAbas = new UCRibbonAreaAbas(abas);
                areaRibbonAbas.CorJanela = CorJanela;
                areaRibbonAbas.ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource;
                borderTopo.Child = areaRibbonAbas;

                if (PastasEstrutura == null)
                {
                    PastasEstrutura = new List<PastaEstrutura>();
                }

                CarregarPastaRaiz();
                if (PastasEstrutura.Count >= 1)
                {
                    // Seeds the counter so new folders never reuse an ID already in the list.
                    ID = PastasEstrutura.Max(x => x.ID);
                }

                CriarPastasFilhas(TviPastaRaiz, PastasEstrutura);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region "Métodos de ribbons"
        /// <summary>
        /// Adds under the selected node, or under the root when nothing is selected. The tree node
        /// is inserted inside each branch, but the ID is assigned and the record added to the list
        /// only after OK. Example: with ID at 7, the new folder becomes 8.
        /// </summary>
        private void btnAdicionarPasta_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                string nomePasta = string.Empty;
                MessageBoxResult resultado;
                PastaEstrutura novaPasta = new PastaEstrutura();
                List<string> nomesPastasFilhas = null;
                if (tvEstruturaDePastas.SelectedItem == null)
                {
                    // When the root has no children, nomesPastasFilhas stays null when it is
                    // passed to the dialog.
                    if (TviPastaRaiz.Items.Count > 0)
                    {
                        nomesPastasFilhas = ListarNomesPastasFilhas(TviPastaRaiz);
                    }
                    (resultado, nomePasta) = CbInserirEditarValor.Show(this, Lang.Label("Inserir_Pasta"), Lang.Label("Nome_Pasta"), "", nomesPastasFilhas, false);
                    if (resultado == MessageBoxResult.OK)
                    {
                        novaPasta.Nome = nomePasta;
                        novaPasta.PastaPaiID = 0;

                        TreeViewItem tviNovo = new TreeViewItem() { Header = new UCTreeviewItemHeader(nomePasta, "Pasta"), Padding = new Thickness(2), Tag = novaPasta };
                        tviNovo.MouseRightButtonUp += TviPasta_MouseRightButtonUp;
                        // The index is computed before Insert, so the new name is counted only
                        // once among its siblings.
                        TviPastaRaiz.Items.Insert(IndiceParaInserir(TviPastaRaiz, nomePasta), tviNovo);
                        TviPastaRaiz.IsExpanded = true;
                    }
                }
                else
                {
                    TreeViewItem tviSelecionado = tvEstruturaDePastas.SelectedItem as TreeViewItem;
                    nomesPastasFilhas = ListarNomesPastasFilhas(tviSelecionado);
                    (resultado, nomePasta) = CbInserirEditarValor.Show(this, Lang.Label("Inserir_Pasta"), Lang.Label("Nome_Pasta"), "", nomesPastasFilhas, false);
                    if (resultado == MessageBoxResult.OK)
                    {
                        novaPasta.Nome = nomePasta;
                        novaPasta.PastaPaiID = ((PastaEstrutura)tviSelecionado.Tag).ID;

                        TreeViewItem tviNovo = new TreeViewItem() { Header = new UCTreeviewItemHeader(nomePasta, "Pasta"), Padding = new Thickness(2), Tag = novaPasta };
                        tviNovo.MouseRightButtonUp += TviPasta_MouseRightButtonUp;
                        tviSelecionado.Items.Insert(IndiceParaInserir(tviSelecionado, nomePasta), tviNovo);
                        tviSelecionado.IsExpanded = true;
                    }
                }

                // Cancel leaves both the list and the ID counter untouched.
                if (resultado != MessageBoxResult.OK)
                {
                    return;
                }

                ID = ID + 1;
                novaPasta.ID = ID;
                PastasEstrutura.Add(novaPasta);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Refused for the root and when nothing is selected. After OK, the header, the Tag record
        /// and the list record all get the new name, and the node is moved to its sorted place
        /// under the same parent.
        /// </summary>
        private void btnRenomearPasta_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (tvEstruturaDePastas.SelectedItem == null || TviPastaRaiz.IsSelected)
                {
                    CbMessageBox.Show(Lang.Message("Esta_pasta_nao_pode_ser_renomeada"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                MessageBoxResult resultado;
                string nomePasta = string.Empty;
                TreeViewItem tviSelecionado = tvEstruturaDePastas.SelectedItem as TreeViewItem;
                TreeViewItem tviPai = tviSelecionado.Parent as TreeViewItem;
                List<string> nomesPastasFilhas = ListarNomesPastasFilhas(tviSelecionado);
                (resultado, nomePasta) = CbInserirEditarValor.Show(this, Lang.Label("Inserir_Pasta"), Lang.Label("Nome_Pasta"), "", nomesPastasFilhas, false);
                if (resultado == MessageBoxResult.OK)
                {
                    tviSelecionado.Header = new UCTreeviewItemHeader(nomePasta, "Pasta");
                    PastaEstrutura pasta = (PastaEstrutura)tviSelecionado.Tag;
                    pasta.Nome = nomePasta;
                    // First throws when no list record has this ID; the catch below shows the
                    // message.
                    PastasEstrutura.First(x => x.ID == pasta.ID).Nome = pasta.Nome;
                    // The node is removed before the index is computed so its old name does not
                    // affect its new position.
                    tviPai.Items.Remove(tviSelecionado);
                    tviPai.Items.Insert(IndiceParaInserir(tviPai, nomePasta), tviSelecionado);
                    // Turned off and on so the moved node is the selected one again after being
                    // taken out of and put back into Items.
                    tviSelecionado.IsSelected = false;
                    tviSelecionado.IsSelected = true;
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Refused for the root and when nothing is selected. The parent is always a TreeViewItem
        /// here, because every other node sits under the root or another folder.
        /// </summary>
        private void btnExcluirPasta_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (tvEstruturaDePastas.SelectedItem == null || TviPastaRaiz.IsSelected)
                {
                    CbMessageBox.Show(Lang.Message("Esta_pasta_nao_pode_ser_excluida"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                var resultado = CbMessageBox.Show(Lang.Message("Tem_certeza_que_deseja_excluir_a_pasta_Esta_acao_excluira_tambem_o_seu_conteudo_e_nao_podera_ser_desfeita"),
                    Lang.Label("Explorador_Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                if (resultado == MessageBoxResult.Yes)
                {
                    TreeViewItem tviSelecionado = tvEstruturaDePastas.SelectedItem as TreeViewItem;
                    TreeViewItem tviSelecionadoPai = tviSelecionado.Parent as TreeViewItem;

                    PastaEstrutura pasta = tviSelecionado.Tag as PastaEstrutura;
                    // RemoverFilhos runs only when the node has child nodes; the list records of
                    // the descendants are found through PastaPaiID.
                    PastasEstrutura.Remove(pasta);
                    if (tviSelecionado.Items.Count != 0)
                    {
                        RemoverFilhos(pasta);
                    }
                    tviSelecionadoPai.Items.Remove(tviSelecionado);
                    // Selection moves to the parent so a node stays selected after the deleted one
                    // leaves the tree.
                    tviSelecionadoPai.IsSelected = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Removes every descendant record recursively. ToList takes a snapshot first, because
        /// removing from PastasEstrutura while enumerating the Where query would throw
        /// InvalidOperationException. Example: deleting 2 with 3 (parent 2) and 4 (parent 3)
        /// removes 3, then 4.
        /// </summary>
        private void RemoverFilhos(PastaEstrutura pastaRemover)
        {
            List<PastaEstrutura> pastasParaRemover = PastasEstrutura.Where(x => x.PastaPaiID == pastaRemover.ID).ToList();
            if (pastasParaRemover.Count > 0)
            {
                foreach (PastaEstrutura pasta in pastasParaRemover)
                {
                    PastasEstrutura.Remove(pasta);
                    RemoverFilhos(pasta);
                }
            }
        }

        /// <summary>
        /// At most one of tviPastaCopiada and tviPastaRecortada is non-null: the copy holds a
        /// detached snapshot, and the cut holds the live node, shown dimmed.
        /// </summary>
        TreeViewItem tviPastaCopiada;
        TreeViewItem tviPastaColada;
        TreeViewItem tviPastaRecortada;

        /// <summary>
        /// Takes the snapshot now, so later edits to the source are not reflected when pasting; it
        /// also clears any pending cut. The root can be copied, because its copy's ID 0 is replaced
        /// on paste.
        /// </summary>
        private void btnCopiarPasta_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (tvEstruturaDePastas.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Nenhuma_pasta_foi_selecionada"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                tviPastaCopiada = CopiarTreeViewItem(tvEstruturaDePastas.SelectedItem as TreeViewItem, GetNomePasta(tvEstruturaDePastas.SelectedItem as TreeViewItem));
                tviPastaRecortada = null;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnColarPasta_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ColarPasta();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Pastes into the selected node, which must exist: with no selection,
        /// ListarNomesPastasFilhas throws and btnColarPasta_Executed shows the message. The name
        /// gets the first free numeric suffix. Example: "Docs" with siblings "Docs" and "Docs_1"
        /// becomes "Docs_2".
        /// </summary>
        private void ColarPasta()
        {
            if (tviPastaCopiada == null && tviPastaRecortada == null)
            {
                CbMessageBox.Show(Lang.Message("Nao_ha_itens_copiados_na_area_de_transferencia"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }
            TreeViewItem tviSelecionado = tvEstruturaDePastas.SelectedItem as TreeViewItem;

            var nomePastaColada = tviPastaCopiada == null ? GetNomePasta(tviPastaRecortada) : GetNomePasta(tviPastaCopiada);

            var nomes = ListarNomesPastasFilhas(tviSelecionado);
            var existe = 0;
            var nomeValido = false;
            while (!nomeValido)
            {
                // Attempt 0 uses the plain name; later attempts append _1, _2 and so on until one
                // is not among the target's children.
                var nomeTeste = existe == 0 ? nomePastaColada : $"{nomePastaColada}_{existe}";

                if (nomes.Contains(nomeTeste))
                {
                    existe++;
                }
                else
                {
                    nomePastaColada = nomeTeste;
                    nomeValido = true;
                }
            }

            if (tviPastaCopiada != null)
            {
                // Every folder of the pasted subtree gets a new ID and is added to the list.
                var novoTvi = CopiarTreeViewItem(tviPastaCopiada, nomePastaColada);
                // The top folder of the pasted copy gets the target as parent; descendants get
                // the new ID of their copied parent.
                AdicionarCopiaNaLista(novoTvi, ((PastaEstrutura)tviSelecionado.Tag).ID);

                // A fresh copy of the buffer is inserted rather than the buffer itself, so the
                // same copy can be pasted again and again.
                tviSelecionado.Items.Insert(IndiceParaInserir(tviSelecionado, nomePastaColada), novoTvi);
                tviSelecionado.IsExpanded = true;
            }
            else if (tviPastaRecortada != null)
            {
                // Moves the live node; its descendants keep their IDs and parent links, so only
                // the moved record changes.
                PastaEstrutura pasta = (PastaEstrutura)tviPastaRecortada.Tag;
                PastaEstrutura pastaDestino = (PastaEstrutura)tviSelecionado.Tag;

                // Compares by ID, so pasting onto the cut folder itself or onto any of its
                // descendants is refused.
                if (pasta.ID == pastaDestino.ID || VerificarSePastaParaColarEhFilhaDaPastaRecortada(tviPastaRecortada, tviSelecionado))
                {
                    CbMessageBox.Show(Lang.Message("Nao_e_possivel_colar_uma_pasta_recortada_dentro_dela_mesma"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                TreeViewItem tvItemPai = tviPastaRecortada.Parent as TreeViewItem;

                // Pasting back into the same parent does nothing, and the cut stays active and
                // dimmed.
                if (tviSelecionado == tvItemPai)
                {
                    return;
                }

                // The node is detached first, because a WPF item cannot be inserted while it still
                // has a logical parent.
                tvItemPai.Items.Remove(tviPastaRecortada);

                //Renomeia e deixa com a opacidade padrão
                ((UCTreeviewItemHeader)tviPastaRecortada.Header).txtHeader.Text = nomePastaColada;
                pasta.Nome = nomePastaColada;
                PastasEstrutura.First(x => x.ID == pasta.ID).Nome = nomePastaColada;
                tviPastaRecortada.Opacity = 1;

                pasta.PastaPaiID = pastaDestino.ID;

                //altera o ID Pasta Pai, na lista tb
                PastasEstrutura.First(x => x.ID == pasta.ID).PastaPaiID = pasta.PastaPaiID;

                tviSelecionado.Items.Insert(IndiceParaInserir(tviSelecionado, nomePastaColada), tviPastaRecortada);
                tviSelecionado.IsExpanded = true;

                // After the move, the moved subtree becomes the copy buffer, so a further paste
                // creates copies instead of moving it again.
                tviPastaCopiada = CopiarTreeViewItem(tviPastaRecortada, GetNomePasta(tviPastaRecortada));
                tviPastaRecortada = null;
            }
        }

        /// <summary>
        /// Preorder walk: each node takes the next ID before its children, and the children get
        /// that ID as their parent. Example: with ID at 10, a copy of A with children B and C
        /// becomes A=11 (parent is the target), B=12 and C=13 (parent 11). Nome comes from the
        /// header, so the top node carries its suffixed name.
        /// </summary>
        private void AdicionarCopiaNaLista(TreeViewItem tvi, int pastaPaiID)
        {
            PastaEstrutura pasta = (PastaEstrutura)tvi.Tag;
            ID = ID + 1;
            pasta.ID = ID;
            pasta.PastaPaiID = pastaPaiID;
            pasta.Nome = GetNomePasta(tvi);
            PastasEstrutura.Add(pasta);

            foreach (TreeViewItem tviFilho in tvi.Items)
            {
                AdicionarCopiaNaLista(tviFilho, pasta.ID);
            }
        }

        //Método usado para verificar se um item selecionado para ser "colado" é filho da pasta recortada e sua subpastas
        private bool VerificarSePastaParaColarEhFilhaDaPastaRecortada(TreeViewItem tviPastaRecortada, TreeViewItem tviSelecionado)
        {
            // Depth-first search over all descendants of the cut node, comparing record IDs rather
            // than node references; it returns true as soon as a match is found.
            foreach (TreeViewItem tvi in tviPastaRecortada.Items)
            {
                if (((PastaEstrutura)tvi.Tag).ID == ((PastaEstrutura)tviSelecionado.Tag).ID)
                {
                    return true;
                }
                else if (VerificarSePastaParaColarEhFilhaDaPastaRecortada(tvi, tviSelecionado))
                {
                    return VerificarSePastaParaColarEhFilhaDaPastaRecortada(tvi, tviSelecionado);
                }
            }
            return false;
        }

        /// <summary>
        /// Nothing moves yet. The previous cut node gets full opacity back, any copy buffer is
        /// cleared, and the new node is dimmed to 0.5 until paste or another cut.
        /// </summary>
        private void btnRecortarPasta_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                //Caso seja pasta raiz e nenhuma outra pasta esteja selecionada 
                if (tvEstruturaDePastas.SelectedItem == null || TviPastaRaiz.IsSelected)
                {
                    CbMessageBox.Show(Lang.Message("Esta_pasta_nao_pode_ser_recortada"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                else
                {
                    if (tviPastaRecortada != null)
                    {
                        tviPastaRecortada.Opacity = 1;
                    }
                    tviPastaCopiada = null;
                    tviPastaRecortada = (TreeViewItem)tvEstruturaDePastas.SelectedItem;
                    tviPastaRecortada.Opacity = 0.5;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Export is refused when the list has zero or one record. Otherwise the list is serialized
        /// into a JObject, the JSON text is passed through Crypto4sec.Cifrar, and the result is
        /// written as text to a .cbpw file. Cancelling the dialog writes nothing.
        /// </summary>
        private void btnExportarEstruturaDePasta_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (PastasEstrutura.Count <= 1)
                {
                    CbMessageBox.Show(Lang.Message("Sua_estrutura_de_pastas_possui_apenas_a_pasta_raiz_a_ser_usada_nos_casos_Adicione_pastas_a_raiz_para_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                else
                {
                    JObject json = new JObject();
                    Serializador.SerializarEstruturaDePasta(PastasEstrutura, json);

                    string jsonEstrura = json.ToString();
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.Filter = Lang.Label("Arquivo_de_Estrutura_de_Pastas_Workflow") + "|*.cbpw";

                    sfd.AddExtension = true;
                    sfd.DefaultExt = ".cbpw";

                    if (sfd.ShowDialog() == true)
                    {
                        var caminho = sfd.FileName;
                        var conteudoCifrado = Crypto4sec.Cifrar(jsonEstrura, "<ENCRYPTION_KEY>");
                        File.WriteAllText(caminho, conteudoCifrado);

                        CbMessageBox.Show(Lang.Message("Estrutura_exportada_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reads, deciphers and parses the file before anything changes, so a failure in any of
        /// these steps goes to the catch and leaves the current list and tree as they were.
        /// </summary>
        private void btnImportarEstruturaDePasta_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                string jsonEstrura;
                JObject json;

                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = Lang.Label("Arquivo_de_Estrutura_de_Pastas_Workflow") + "|*.cbpw";

                ofd.AddExtension = true;
                ofd.DefaultExt = ".cbpw";

                if (ofd.ShowDialog() == true)
                {
                    jsonEstrura = File.ReadAllText(ofd.FileName);
                    jsonEstrura = Crypto4sec.Decifrar(jsonEstrura, "<ENCRYPTION_KEY>");
                    json = JObject.Parse(jsonEstrura);
                }
                else
                {
                    return;
                }

                // Cleared in place rather than replaced, so the caller's list reference receives
                // the imported records.
                PastasEstrutura.Clear();

                Serializador.DesserializarEstruturaDePastasWorkflow(PastasEstrutura, json);

                // The tree is rebuilt the same way as in Loaded, with a new root node and the ID
                // counter seeded again.
                tvEstruturaDePastas.Items.Clear();
                CarregarPastaRaiz();
                if (PastasEstrutura.Count >= 1)
                {
                    ID = PastasEstrutura.Max(x => x.ID);
                }

                CriarPastasFilhas(TviPastaRaiz, PastasEstrutura);

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Selects the clicked node first, because every handler called from the menu acts on
        /// SelectedItem. The handlers are called directly with null arguments, since they do not
        /// read them.
        /// </summary>
        private void TviPasta_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeViewItem tvi = (TreeViewItem)sender;
                if (tvi == null)
                {
                    return;
                }
                tvi.IsSelected = true;

                ContextMenu contexMenu = ContextMenuHelper.CriarMenuDeContexto();

                ContextMenuHelper.CriarItem(Lang.Label("Nova_Pasta"), contexMenu, "Pasta_Nova", (s, e) => { btnAdicionarPasta_Executed(s, null); });
                ContextMenuHelper.CriarSeparador(contexMenu);
                ContextMenuHelper.CriarItem(Lang.Label("Copiar"), contexMenu, "Pasta_Copiar", (s, e) => { btnCopiarPasta_Executed(s, null); });
                ContextMenuHelper.CriarItem(Lang.Label("Recortar"), contexMenu, "Pasta_Recortar", (s, e) => { btnRecortarPasta_Executed(s, null); });
                ContextMenuHelper.CriarItem(Lang.Label("Colar"), contexMenu, "Pasta_Colar", (s, e) => { btnColarPasta_Executed(s, null); });
                ContextMenuHelper.CriarSeparador(contexMenu);
                ContextMenuHelper.CriarItem(Lang.Label("Renomear"), contexMenu, "", (s, e) => { btnRenomearPasta_Executed(s, null); });

                MenuItem mnuRenomear = new MenuItem();
                mnuRenomear.Header = Lang.Label("Renomear");
                mnuRenomear.Style = grdMaster.FindResource("MDContexMenuItem") as Style;
                mnuRenomear.Click += (s, e) => btnRenomearPasta_Executed(s, null);
                contexMenu.Items.Add(mnuRenomear);

                contexMenu.Items.Add(new Separator());

                MenuItem mnuExcluir = new MenuItem();
                mnuExcluir.Header = Lang.Label("Excluir");
                mnuExcluir.Style = grdMaster.FindResource("MDContexMenuItem") as Style;
                mnuExcluir.Click += (s, e) => btnExcluirPasta_Executed(s, null);
                contexMenu.Items.Add(mnuExcluir);

                contexMenu.IsOpen = true;

                // Marked handled because MouseRightButtonUp bubbles, and each ancestor node also
                // has this handler; without this, the parents would take the selection and open
                // their own menus.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region "Métodos de JanelaEstrutra"
        /// <summary>
        /// Does nothing without a selection. The root can be chosen, and its record has ID 0 and is
        /// not in PastasEstrutura.
        /// </summary>
        private void btnSelecionarPasta_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tvEstruturaDePastas.SelectedItem != null)
                {
                    PastaSelecionada = (tvEstruturaDePastas.SelectedItem as TreeViewItem).Tag as PastaEstrutura;
                    Continuar = true;
                    this.Close();
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }   
        }

        /// <summary>
        /// The select button is enabled exactly when some node is selected.
        /// </summary>
        private void tvEstruturaDePastas_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (tvEstruturaDePastas.SelectedItem == null)
                {
                    btnSelecionarPasta.IsEnabled = false;
                }
                else
                {
                    btnSelecionarPasta.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion
        #endregion
    }
}
