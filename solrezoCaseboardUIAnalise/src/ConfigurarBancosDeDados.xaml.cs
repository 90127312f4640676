/*
 * Edits, tests, imports and exports the connection settings held in App.ConfiguracaoCaseboard: a
 * named list of Caseboard connections, each pairing an Análise and a Histórico database, plus one
 * connection each for licenses, Simba and Sittel. Stored values are loaded into per-tab field
 * objects, checked by the Valida methods, and written back by the Carrega...ComControles methods
 * before the configuration file is saved. AbaAtiva decides which target each ribbon command acts
 * on, while emEdicao and NomeConexaoEdicao track whether an edit is open and whether it is a new
 * or an existing list entry. The ribbon must be built in Loaded before any button-state method
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.BLL;
using Microsoft.Win32;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using Newtonsoft.Json.Linq;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ConfigurarBancosDeDados : ChromelessWindow
    {
        //Comandos Janela Tema Novo.

        #region Comandos Janela
        public static RoutedCommand btnNova = new RoutedCommand();
        /// <summary>
        /// The commands are static, so every instance of this window shares them.
        /// CarregarEventosRoteados binds each one to its handler, and PreencherAbasERibbons
        /// attaches the same instances to the ribbon buttons.
        /// </summary>
        public static RoutedCommand btnSalvar = new RoutedCommand();
        public static RoutedCommand btnEditar = new RoutedCommand();
        public static RoutedCommand btnExcluir = new RoutedCommand();
        public static RoutedCommand btnSetDefault = new RoutedCommand();
        public static RoutedCommand btnRenomear = new RoutedCommand();
        public static RoutedCommand btnCopiarPrincipal = new RoutedCommand();
        public static RoutedCommand btnCancelarEdicao = new RoutedCommand();
        public static RoutedCommand btnTestarConexao = new RoutedCommand();
        public static RoutedCommand btnImportar = new RoutedCommand();
        public static RoutedCommand btnExportar = new RoutedCommand();
        public static RoutedCommand btnExportarTodas = new RoutedCommand();
        #endregion

        #region Propriedades
        //Abaixo uma série de propriedades que ficarão diferentes para cada tela que a usar, isso é necessario para aplicar o tema,
        //então cada Window deve ser alterada para setar adequadamente essas propriedades.

        public string TituloJanela { get { return this.Title; } set { this.Title = value; } }
        /// <summary>
        /// Resource key for the window icon, looked up in Application.Current.Resources when the
        /// ribbon area is built in Loaded.
        /// </summary>
        public string IconeJanela { get; set; }
        /// <summary>
        /// Resource key for the ribbon background image. It is read the same way as IconeJanela, in
        /// Loaded.
        /// </summary>
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Computed again on every read from the current CorJanela, so it follows any later change
        /// of CorJanela without being stored.
        /// </summary>
        public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }

        /// <summary>
        /// Path received by the constructor. Loaded imports it once the UI exists, and
        /// ImportarConexaoCaseboard sets it back to empty after an external import.
        /// </summary>
        private string ArquivoAberto { get; set; }
        /// <summary>
        /// Name of the Caseboard list entry being edited. Empty means that Salvar creates a new
        /// entry and asks for a name. Otherwise Salvar replaces the entry with this name.
        /// lstMinhasConexoes_SelectionChanged keeps it equal to the selected item.
        /// </summary>
        private string NomeConexaoEdicao { get; set; }
        /// <summary>
        /// Decides the branch taken by Salvar, Excluir, Copiar, Cancelar, Testar, Exportar,
        /// Importar and the enable/disable methods. The tab selection handler sets it by matching
        /// header text.
        /// </summary>
        private AbasConexao AbaAtiva { get; set; }

        #endregion

        /// <summary>
        /// One field object per database section. Validation, test, copy and save all read values
        /// from these objects rather than from the controls themselves, and the
        /// Carregar...NosControles methods write into them.
        /// </summary>
        private CaseboardBD CaseboardDadosBD;
        private HistoricoBD HistoricoDadosBD;
        private LicencasBD LicencasDadosBD;
        private SimbaBD SimbaDadosBD;
        private SittelBD SittelDadosBD;
        /// <summary>
        /// True from Nova, Editar or an import until a successful save or a cancel. While it is
        /// true, changing tabs does not reset the ribbon buttons.
        /// </summary>
        private bool emEdicao;

        /// <summary>
        /// Ribbon tab definitions. Only the first element is used: the button-state methods search
        /// its ItemMenu for buttons by their localized caption.
        /// </summary>
        readonly List<Aba> abas = new List<Aba>();

        public ConfigurarBancosDeDados(string arquivoBancoDeDados = "")
        {
            // InitializeComponent must run first, because both the command bindings and
            // CarregaProvedores touch controls created by the XAML.
            InitializeComponent();
            this.CarregarEventosRoteados();

            CarregaProvedores();

            // Each field object receives a reference back to this window through janelaBd.
            CaseboardDadosBD = new CaseboardBD() { janelaBd = this };
            HistoricoDadosBD = new HistoricoBD() { janelaBd = this };
            LicencasDadosBD = new LicencasBD() { janelaBd = this };
            SimbaDadosBD = new SimbaBD() { janelaBd = this };
            SittelDadosBD = new SittelBD() { janelaBd = this };

            // An empty argument, which is the default, means that no file is opened. The import
            // itself is deferred to Loaded, because it needs the ribbon and the list to exist.
            if (!string.IsNullOrEmpty(arquivoBancoDeDados))
            {
                this.ArquivoAberto = arquivoBancoDeDados;
            }

            // Aplica as customizações da janela Tema Novo.
            this.TituloJanela = Lang.Label("Configuracao_de_Bancos_Caseboard");
            this.IconeJanela = "Config_ConexoesBancos_Caseboard";
            this.Topo = "Topo_Banco_Dados_Caseboard";
            // The `as` cast yields null if the resource is missing or is not a SolidColorBrush.
            // The window and status bar backgrounds below then receive that null.
            this.CorJanela = Application.Current.Resources["CorConfigurarBaseCaseboard"] as SolidColorBrush;

            this.Background = this.CorJanela;
            this.sbStatusBar.Background = this.CorJanela;
        }

        #region Eventos

        private void CarregarEventosRoteados()
        {
            // Each binding links a static command to its handler. In WPF, a RoutedCommand with no
            // binding reports that it cannot execute, so its ribbon button would stay inert.
            this.CommandBindings.Add(new CommandBinding(btnNova, btnNova_Executed));
            this.CommandBindings.Add(new CommandBinding(btnEditar, btnEditar_Executed));
            this.CommandBindings.Add(new CommandBinding(btnSalvar, btnSalvar_Executed));
            this.CommandBindings.Add(new CommandBinding(btnExcluir, btnExcluir_Executed));
            this.CommandBindings.Add(new CommandBinding(btnSetDefault, btnSetDefault_Executed));
            this.CommandBindings.Add(new CommandBinding(btnRenomear, btnRenomear_Executed));
            this.CommandBindings.Add(new CommandBinding(btnCopiarPrincipal, btnCopiarPrincipal_Executed));
            this.CommandBindings.Add(new CommandBinding(btnCancelarEdicao, btnCancelarEdicao_Executed));
            this.CommandBindings.Add(new CommandBinding(btnTestarConexao, btnTestarConexao_Executed));
            this.CommandBindings.Add(new CommandBinding(btnImportar, btnImportar_Executed));
            this.CommandBindings.Add(new CommandBinding(btnExportar, btnExportar_Executed));
            this.CommandBindings.Add(new CommandBinding(btnExportarTodas, btnExportarTodas_Executed));
        }

        private void PreencherAbasERibbons()
        {
            // Builds the single ribbon tab. The third argument of CriarBotao groups buttons under
            // a caption, and the fourth is the localized caption. BotoesEmEdicao and
            // BotoesSemEdicao later find buttons by that same caption text, so captions must stay
            // in step with those lookups.
            Aba aba = new Aba("Página Inicial", true, true, "");

            BotaoRibbonHelper.CriarBotao(aba, "Novo", Lang.Label("Minhas_Conexoes"), Lang.Label("Nova"), btnNova, false, 0, null);
            BotaoRibbonHelper.CriarBotao(aba, "Editar", Lang.Label("Minhas_Conexoes"), Lang.Label("Editar"), btnEditar, false, 0, null);
            BotaoRibbonHelper.CriarBotao(aba, "Salvar", Lang.Label("Minhas_Conexoes"), Lang.Label("Salvar"), btnSalvar, false, 0, null);
            BotaoRibbonHelper.CriarBotao(aba, "Excluir", Lang.Label("Minhas_Conexoes"), Lang.Label("Excluir"), btnExcluir, false, 0, null);
            BotaoRibbonHelper.CriarSeparador(aba);
            BotaoRibbonHelper.CriarBotao(aba, "Definir_como_padrao", Lang.Label("Padrao"), Lang.Label("Definir_como_Padrao_ML"), btnSetDefault, false, 0, null);
            BotaoRibbonHelper.CriarSeparador(aba);
            // The three buttons created with true (Renomear, Copiar de Análise and Cancelar) are
            // the ones the button-state methods search for as UCRibbonButtonMini. The rest are
            // searched for as UCRibbonButton, so the flag and the lookup type must match.
            BotaoRibbonHelper.CriarBotao(aba, "Renomear", Lang.Label("Editar"), Lang.Label("Renomear"), btnRenomear, true, 0, null);
            BotaoRibbonHelper.CriarBotao(aba, "CopiarBancoAnalise", Lang.Label("Editar"), Lang.Label("Copiar_de_Analise"), btnCopiarPrincipal, true, 0, null);
            BotaoRibbonHelper.CriarBotao(aba, "Cancelar", Lang.Label("Editar"), Lang.Label("Cancelar"), btnCancelarEdicao, true, 0, null);
            BotaoRibbonHelper.CriarSeparador(aba);
            BotaoRibbonHelper.CriarBotao(aba, "TestarConexao", Lang.Label("Conexao"), Lang.Label("Testar_Conexao"), btnTestarConexao, false, 0, null);
            BotaoRibbonHelper.CriarSeparador(aba);
            BotaoRibbonHelper.CriarBotao(aba, "Importar_Conexao", Lang.Label("Importar_Exportar"), Lang.Label("Importar"), btnImportar, false, 0, null);
            BotaoRibbonHelper.CriarBotao(aba, "Exportar_Conexao", Lang.Label("Importar_Exportar"), Lang.Label("Exportar"), btnExportar, false, 0, null);
            BotaoRibbonHelper.CriarBotao(aba, "Exportar_Conexoes_Todas", Lang.Label("Importar_Exportar"), Lang.Label("Exportar_Todas"), btnExportarTodas, false, 0, null);

            abas.Add(aba);
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The ribbon has to be filled first. BotoesSemEdicao and the automatic call to
                // btnNova_Executed below both look up buttons inside abas.
                PreencherAbasERibbons();
                // The window opens on the Caseboard tab, so later branches act on the connection
                // list until the user switches tabs.
                this.AbaAtiva = AbasConexao.Caseboard;

                UCRibbonAreaAbas areaAbas = new UCRibbonAreaAbas(abas)
                {
                    CorJanela = this.CorJanela,
                    ImagemIcone = Application.Current.Resources[this.IconeJanela] as ImageSource,
                    ImagemBackground = Application.Current.Resources[this.Topo] as ImageSource
                };
                this.borderTopo.Child = areaAbas;

                // When the list exists, it is shown and its default entry, if any, fills the
                // Análise and Histórico fields. The Any check guards First from throwing when no
                // entry is marked Default.
                if (App.ConfiguracaoCaseboard.MinhasConexoesCaseboard != null)
                {
                    CarregaListaConexoesSalvas();
                    if (App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Any(x => x.Default))
                    {
                        CarregarConexoesCaseboardNosControles(App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.First(x => x.Default));
                    }
                }

                // Each single connection is loaded only when it is present. The loaders also
                // return early on null, so a missing connection leaves its fields at their initial
                // values.
                if (App.ConfiguracaoCaseboard.ConexaoServidorLicencas != null)
                {
                    CarregarConexaoLicencasNosControles(App.ConfiguracaoCaseboard.ConexaoServidorLicencas);
                }

                if (App.ConfiguracaoCaseboard.ConexaoSimba != null)
                {
                    CarregarConexaoSimbaNosControles(App.ConfiguracaoCaseboard.ConexaoSimba);
                }

                if (App.ConfiguracaoCaseboard.ConexaoSittel != null)
                {
                    CarregarConexaoSittelNosControles(App.ConfiguracaoCaseboard.ConexaoSittel);
                }

                // All edit panels start locked, whatever the stored data, and the ribbon is put
                // into the non-edit state for the Caseboard tab.
                this.InativaTodosControles();
                this.BotoesSemEdicao();

                // With no saved Caseboard connection, the window goes straight into creating a new
                // one. Its sender and event args are null, which the handler does not read.
                if (App.ConfiguracaoCaseboard.MinhasConexoesCaseboard == null || !App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Any())
                {
                    btnNova_Executed(null, null);
                }

                if (!string.IsNullOrEmpty(this.ArquivoAberto))
                {
                    // An external file is imported after the defaults above are loaded, so its
                    // values replace them in the fields and the window ends in edit mode.
                    ImportarConexaoCaseboard(true);
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading is shown in a message box, and the window stays open
                // in whatever state was reached.
                CbMessageBox.Show(ex.Message, Lang.Label("Configurar_Bancos_de_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void tabControlBancos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The selected header text is compared with the localized labels to map the tab
                // back to AbasConexao. A header that matches none of the first three falls through
                // to Sittel.
                if ((TabItemExt)this.tabControlBancos.SelectedItem != null)
                {
                    string cabecalho = ((TabItemExt)this.tabControlBancos.SelectedItem).Header.ToString();

                    if (cabecalho == Lang.Label("Caseboard"))
                    {
                        this.AbaAtiva = AbasConexao.Caseboard;
                    }
                    else if (cabecalho == Lang.Label("Servidor_de_Licencas"))
                    {
                        this.AbaAtiva = AbasConexao.Licenca;
                    }
                    else if (cabecalho == Lang.Label("Simba"))
                    {
                        this.AbaAtiva = AbasConexao.Simba;
                    }
                    else
                    {
                        this.AbaAtiva = AbasConexao.Sittel;
                    }

                    // During an edit, AtivaControles has already disabled the other tabs, and the
                    // buttons keep their edit-state configuration.
                    if (!emEdicao)
                    {
                        this.BotoesSemEdicao();
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Configurar_Bancos_de_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnNova_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only the fields of the active tab are cleared, because LimpaControles also
                // switches on AbaAtiva.
                this.LimpaControles();
                emEdicao = true;
                // An empty name marks the upcoming save as a new entry.
                this.NomeConexaoEdicao = string.Empty;
                // Clearing the selection raises lstMinhasConexoes_SelectionChanged, whose null
                // check keeps the just-cleared fields from being reloaded.
                this.lstMinhasConexoes.SelectedIndex = -1;
                this.AtivaControles();
                this.BotoesEmEdicao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Configurar_Bancos_de_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnEditar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only the Caseboard tab needs a name. The other tabs edit their single stored
                // connection, so they go straight into edit mode.
                if (this.AbaAtiva == AbasConexao.Caseboard)
                {
                    if (!this.lstMinhasConexoes.HasItems || this.lstMinhasConexoes.SelectedIndex < 0)
                    {
                        CbMessageBox.Show(Lang.Message("Nenhuma_conexao_selecionada_para_edicao."));
                    }
                    else
                    {
                        this.NomeConexaoEdicao = ((ListViewItem)(this.lstMinhasConexoes.SelectedItem)).Content.ToString();
                    }
                }

                emEdicao = true;
                this.AtivaControles();
                this.BotoesEmEdicao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Configurar_Bancos_de_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSalvar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                switch (this.AbaAtiva)
                {
                    case AbasConexao.Caseboard:
                        // An empty NomeConexaoEdicao means a new entry. The dialog reopens while
                        // the name comes back empty, and a cancelled dialog (DialogResult false)
                        // ends the save without changes.
                        if (string.IsNullOrEmpty(this.NomeConexaoEdicao))
                        {
                            string nomeConexao = string.Empty;
                            while (string.IsNullOrEmpty(nomeConexao))
                            {
                                NomeNovaConexao nomeNovaConexao = new NomeNovaConexao() { Owner = this };
                                nomeNovaConexao.ShowDialog();
                                nomeConexao = nomeNovaConexao.NomeConexao;

                                if (nomeNovaConexao.DialogResult == false)
                                    return;
                            }

                            // Name uniqueness uses exact, case-sensitive string equality, so
                            // "Prod" and "prod" can coexist.
                            if (App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Count(c => c.NomeConexao == nomeConexao) > 0)
                            {
                                CbMessageBox.Show(Lang.Message("Ja_existe_uma_conexao_com_o_mesmo_nome."), Lang.Label("Nome_para_Conexao"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                            }
                            else
                            {
                                // ValidaControlesCaseboard throws on missing fields instead of
                                // returning false. The outer catch then shows the message, and
                                // nothing is saved.
                                if (ValidaControlesCaseboard())
                                {
                                    // A primeira conexão cadastrada passa a ser a padrão.
                                    SalvarEAtualizarListaConexões(nomeConexao, !App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Any());

                                    // After a successful save, the state returns to non-edit and
                                    // the panels and list are unlocked.
                                    this.NomeConexaoEdicao = string.Empty;
                                    emEdicao = false;
                                    this.InativaControles();
                                    this.BotoesSemEdicao();
                                }

                                // The rebuilt list is sorted, so the new entry is found again by
                                // name. Setting SelectedIndex raises the selection handler, which
                                // sets NomeConexaoEdicao back to this name and reloads its values
                                // into the fields.
                                int indice = 0;
                                foreach (ListViewItem item in this.lstMinhasConexoes.Items)
                                {
                                    if (item.Content.ToString() == nomeConexao)
                                    {
                                        this.lstMinhasConexoes.SelectedIndex = indice;
                                        break;
                                    }
                                    indice++;
                                }
                            }
                        }
                        else
                        {
                            // Editing an existing entry keeps its Default flag. Validation runs
                            // before Remove, so a failed validation leaves the stored entry
                            // untouched.
                            var conexaoEditada = App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Where(c => c.NomeConexao == this.NomeConexaoEdicao).FirstOrDefault();
                            bool isDefault = conexaoEditada.Default;

                            if (ValidaControlesCaseboard())
                            {
                                // The edited entry is replaced by a new object with the same name,
                                // built from the fields. SalvarEAtualizarListaConexões appends it,
                                // saves the file and rebuilds the list.
                                App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Remove(conexaoEditada);
                                SalvarEAtualizarListaConexões(this.NomeConexaoEdicao, isDefault);

                                this.NomeConexaoEdicao = string.Empty;
                                emEdicao = false;
                                this.InativaControles();
                                this.BotoesSemEdicao();
                            }
                        }
                        break;

                    case AbasConexao.Licenca:
                        // TestarConexao(false) shows a message only when the connection fails, so
                        // a passing test saves without any extra dialog.
                        if (ValidaControlesLicencas() && TestarConexao(false))
                        {
                            // A temporary object is checked first, so the stored license
                            // connection is changed only when ConexaoBO.ValidarConexaoDeLicencas
                            // accepts the database structure.
                            Conexao conexaoLicencas = new Conexao();
                            this.CarregaConexaoLicencasComControles(conexaoLicencas);

                            if (!ConexaoBO.ValidarConexaoDeLicencas(conexaoLicencas))
                            {
                                CbMessageBox.Show(Lang.Message("Sua_conexao_com_o_servidor_de_licencas_e_invalida_Verifique_a_estrutura_do_banco_configurado_e_tente_novamente"), MessageBoxImagem.Aviso);
                                return;
                            }

                            // The stored object is updated in place. If ConexaoServidorLicencas
                            // were null, the loader would fill a local object, and the
                            // configuration would keep its null.
                            this.CarregaConexaoLicencasComControles(App.ConfiguracaoCaseboard.ConexaoServidorLicencas);
                            this.SalvarEAtualizarModelo();
                            // Only the license branch calls App.AtualizarConexoes after saving.
                            // The Simba and Sittel branches only save the file and update the
                            // model.
                            App.AtualizarConexoes();

                            emEdicao = false;
                            this.InativaControles();
                            this.BotoesSemEdicao();
                        }
                        break;

                    case AbasConexao.Simba:
                        if (ValidaControlesSimba() && TestarConexao(false))
                        {
                            // Simba is saved without the structure check used for licenses: field
                            // validation plus a successful connection test are enough.
                            this.CarregaConexaoSimbaComControles(App.ConfiguracaoCaseboard.ConexaoSimba);
                            this.SalvarEAtualizarModelo();

                            emEdicao = false;
                            this.InativaControles();
                            this.BotoesSemEdicao();
                        }
                        break;

                    case AbasConexao.Sittel:
                        if (ValidaControlesSittel() && TestarConexao(false))
                        {
                            this.CarregaConexaoSittelComControles(App.ConfiguracaoCaseboard.ConexaoSittel);
                            this.SalvarEAtualizarModelo();

                            emEdicao = false;
                            this.InativaControles();
                            this.BotoesSemEdicao();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // This catch also receives the validation exceptions from the Valida methods, so
                // their text appears here without a title.
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnExcluir_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Tracks whether anything was removed, so that the fields are cleared and the
            // configuration saved only after a confirmed deletion.
            bool excluido = false;
            try
            {
                switch (this.AbaAtiva)
                {
                    case AbasConexao.Caseboard:
                        // ExcluirConexaoLista throws when the selected entry is the default, and
                        // the outer catch shows that text. Setting SelectedIndex to 0 raises the
                        // selection handler, which loads the first list entry into the fields
                        // before they are cleared below.
                        excluido = ExcluirConexaoLista();
                        this.lstMinhasConexoes.SelectedIndex = 0;
                        break;

                    case AbasConexao.Licenca:
                        if (CbMessageBox.Show(Lang.Message("Confirma_a_EXCLUSAO_da_conexao_P0", new object[] { Lang.Label("Servidor_de_Licencas") }), Lang.Label("Exclusao_de_conexao"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                        {
                            // The single connection is replaced with an empty Conexao instead of
                            // null. Later loads, which skip null, therefore still run and show
                            // blank fields.
                            App.ConfiguracaoCaseboard.ConexaoServidorLicencas = new Conexao();
                            excluido = true;
                        }
                        break;

                    case AbasConexao.Simba:
                        if (CbMessageBox.Show(Lang.Message("Confirma_a_EXCLUSAO_da_conexao_P0", new object[] { Lang.Label("Servidor_Simba") }), Lang.Label("Exclusao_de_conexao"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                        {
                            App.ConfiguracaoCaseboard.ConexaoSimba = new Conexao();
                            excluido = true;
                        }
                        break;

                    case AbasConexao.Sittel:
                        if (CbMessageBox.Show(Lang.Message("Confirma_a_EXCLUSAO_da_conexao_P0", new object[] { Lang.Label("Exclusao_de_conexao") }), Lang.Label("Exclusao_de_conexao"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                        {
                            App.ConfiguracaoCaseboard.ConexaoSittel = new Conexao();
                            excluido = true;
                        }
                        break;
                }

                // For the Caseboard tab, ExcluirConexaoLista has already saved the file. This path
                // saves again and also refreshes the application model.
                if (excluido)
                {
                    this.LimpaControles();
                    this.SalvarEAtualizarModelo();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnSetDefault_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Both checks are needed: HasItems covers an empty list, and SelectedIndex < 0 covers
            // a list with no selection, which DefineConexaoComoDefault would otherwise cast from a
            // null SelectedItem.
            if (!this.lstMinhasConexoes.HasItems || this.lstMinhasConexoes.SelectedIndex < 0)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_conexao_selecionada_para_definir_como_padrao."));
                return;
            }
            DefineConexaoComoDefault();
        }

        private void btnRenomear_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Same guard as for setting the default, since RenomeiaConexao reads the selected item
            // without checking it.
            if (!this.lstMinhasConexoes.HasItems || this.lstMinhasConexoes.SelectedIndex < 0)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_conexao_selecionada_para_renomear."));
                return;
            }
            RenomeiaConexao();
        }

        /// <summary>
        /// Copia os dados do servidor de Análise para o banco da aba ativa.
        /// </summary>
        private void btnCopiarPrincipal_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The source is always the Análise fields. On the Caseboard tab the target is the
            // Histórico fields, and on the other tabs it is that tab's own fields. Null source
            // strings become empty strings, the type and the integrated-security flag are copied
            // as they are, and Schema is not copied.
            switch (this.AbaAtiva)
            {
                case AbasConexao.Caseboard:
                    HistoricoDadosBD.TipoBancodeDados = CaseboardDadosBD.TipoBancodeDados;
                    HistoricoDadosBD.Servidor = CaseboardDadosBD.Servidor ?? "";
                    HistoricoDadosBD.Porta = CaseboardDadosBD.Porta ?? "";
                    HistoricoDadosBD.NomeBancoDeDados = CaseboardDadosBD.NomeBancoDeDados ?? "";
                    HistoricoDadosBD.Usuario = CaseboardDadosBD.Usuario ?? "";
                    HistoricoDadosBD.Senha = CaseboardDadosBD.Senha ?? "";
                    HistoricoDadosBD.SegurancaIntegrada = CaseboardDadosBD.SegurancaIntegrada;
                    break;

                case AbasConexao.Licenca:
                    LicencasDadosBD.TipoBancodeDados = CaseboardDadosBD.TipoBancodeDados;
                    LicencasDadosBD.Servidor = CaseboardDadosBD.Servidor ?? "";
                    LicencasDadosBD.Porta = CaseboardDadosBD.Porta ?? "";
                    LicencasDadosBD.NomeBancoDeDados = CaseboardDadosBD.NomeBancoDeDados ?? "";
                    LicencasDadosBD.Usuario = CaseboardDadosBD.Usuario ?? "";
                    LicencasDadosBD.Senha = CaseboardDadosBD.Senha ?? "";
                    LicencasDadosBD.SegurancaIntegrada = CaseboardDadosBD.SegurancaIntegrada;
                    break;

                case AbasConexao.Simba:
                    SimbaDadosBD.TipoBancodeDados = CaseboardDadosBD.TipoBancodeDados;
                    SimbaDadosBD.Servidor = CaseboardDadosBD.Servidor ?? "";
                    SimbaDadosBD.Porta = CaseboardDadosBD.Porta ?? "";
                    SimbaDadosBD.NomeBancoDeDados = CaseboardDadosBD.NomeBancoDeDados ?? "";
                    SimbaDadosBD.Usuario = CaseboardDadosBD.Usuario ?? "";
                    SimbaDadosBD.Senha = CaseboardDadosBD.Senha ?? "";
                    SimbaDadosBD.SegurancaIntegrada = CaseboardDadosBD.SegurancaIntegrada;
                    break;

                case AbasConexao.Sittel:
                    SittelDadosBD.TipoBancodeDados = CaseboardDadosBD.TipoBancodeDados;
                    SittelDadosBD.Servidor = CaseboardDadosBD.Servidor ?? "";
                    SittelDadosBD.Porta = CaseboardDadosBD.Porta ?? "";
                    SittelDadosBD.NomeBancoDeDados = CaseboardDadosBD.NomeBancoDeDados ?? "";
                    SittelDadosBD.Usuario = CaseboardDadosBD.Usuario ?? "";
                    SittelDadosBD.Senha = CaseboardDadosBD.Senha ?? "";
                    SittelDadosBD.SegurancaIntegrada = CaseboardDadosBD.SegurancaIntegrada;
                    break;
            }
        }

        private void btnCancelarEdicao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The fields are cleared before the reload, so a missing stored connection leaves them
            // empty instead of keeping the edited values.
            this.LimpaControles();

            switch (this.AbaAtiva)
            {
                case AbasConexao.Caseboard:
                    // The Caseboard tab reloads the default entry, not the entry that was selected
                    // or being edited. With no default, FirstOrDefault gives null, the loader
                    // returns, and the fields stay blank.
                    CarregarConexoesCaseboardNosControles(App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Where(x => x.Default).FirstOrDefault());
                    break;
                case AbasConexao.Licenca:
                    CarregarConexaoLicencasNosControles(App.ConfiguracaoCaseboard.ConexaoServidorLicencas);
                    break;
                case AbasConexao.Simba:
                    CarregarConexaoSimbaNosControles(App.ConfiguracaoCaseboard.ConexaoSimba);
                    break;
                case AbasConexao.Sittel:
                    CarregarConexaoSittelNosControles(App.ConfiguracaoCaseboard.ConexaoSittel);
                    break;
            }

            // BotoesSemEdicao runs before InativaControles. Both act on the current AbaAtiva, and
            // InativaControles also re-enables every tab header.
            emEdicao = false;
            this.BotoesSemEdicao();
            this.InativaControles();
        }

        private void btnTestarConexao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The Valida methods either return true or throw, so camposValidos stays false
                // only when AbaAtiva matches none of the cases. The Caseboard tab needs both the
                // Análise and the Histórico fields to be complete.
                bool camposValidos = false;
                switch (this.AbaAtiva)
                {
                    case AbasConexao.Caseboard:
                        camposValidos = ValidaControlesCaseboard() && ValidaControlesHistorico();
                        break;
                    case AbasConexao.Licenca:
                        camposValidos = ValidaControlesLicencas();
                        break;
                    case AbasConexao.Simba:
                        camposValidos = ValidaControlesSimba();
                        break;
                    case AbasConexao.Sittel:
                        camposValidos = ValidaControlesSittel();
                        break;
                }

                if (camposValidos)
                {
                    // Passing true shows the result in both outcomes, not only on failure.
                    TestarConexao(true);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnImportar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Importing from a user-chosen file uses the active tab to decide which file shape
                // is accepted.
                ImportarConexaoCaseboard(false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnExportar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Both objects are new and are filled from the fields, so the export reflects
                // unsaved edits and never touches the stored configuration.
                ConexaoCaseboard conexaoCaseboard = new ConexaoCaseboard();
                Conexao conexao = new Conexao();

                switch (this.AbaAtiva)
                {
                    case AbasConexao.Caseboard:
                        if (ValidaControlesCaseboard() && ValidaControlesHistorico())
                        {
                            this.CarregaConexaoCaseboardComControles(conexaoCaseboard);
                            ExportarConexaoCaseboard(conexaoCaseboard);
                        }
                        break;
                    case AbasConexao.Licenca:
                        if (ValidaControlesLicencas())
                        {
                            this.CarregaConexaoLicencasComControles(conexao);
                            ExportarConexao(conexao);
                        }
                        break;
                    case AbasConexao.Simba:
                        if (ValidaControlesSimba())
                        {
                            this.CarregaConexaoSimbaComControles(conexao);
                            ExportarConexao(conexao);
                        }
                        break;
                    case AbasConexao.Sittel:
                        if (ValidaControlesSittel())
                        {
                            this.CarregaConexaoSittelComControles(conexao);
                            ExportarConexao(conexao);
                        }
                        break;
                }

                CbMessageBox.Show(Lang.Message("Dados_exportados_com_sucesso"));
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnExportarTodas_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Exports the stored list as a whole, not the fields, so unsaved edits are not
                // included.
                ExportarListaConexoesCaseboard(App.ConfiguracaoCaseboard.MinhasConexoesCaseboard);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void ckSegurancaIntegradaSittel_Checked(object sender, RoutedEventArgs e)
        {
            // Comparing with != true treats an unchecked box and an indeterminate (null) box
            // alike, enabling user and password. Because it reads the current state, the same
            // handler serves both checking and unchecking.
            bool habilitar = this.ckSegurancaIntegradaSittel.IsChecked != true;
            this.txtUsuarioSittel.IsEnabled = habilitar;
            this.txtSenhaSittel.IsEnabled = habilitar;
        }

        private void ckSegurancaIntegradaCaseboard_Checked(object sender, RoutedEventArgs e)
        {
            bool habilitar = this.ckSegurancaIntegradaCaseboard.IsChecked != true;
            this.txtUsuarioCaseboard.IsEnabled = habilitar;
            this.txtSenhaCaseboard.IsEnabled = habilitar;
        }

        private void ckSegurancaIntegradaHistorico_Checked(object sender, RoutedEventArgs e)
        {
            bool habilitar = this.ckSegurancaIntegradaHistorico.IsChecked != true;
            this.txtUsuarioHistorico.IsEnabled = habilitar;
            this.txtSenhaHistorico.IsEnabled = habilitar;
        }

        private void ckSegurancaIntegradaLicencas_Checked(object sender, RoutedEventArgs e)
        {
            bool habilitar = this.ckSegurancaIntegradaLicencas.IsChecked != true;
            this.txtUsuarioLicencas.IsEnabled = habilitar;
            this.txtSenhaLicencas.IsEnabled = habilitar;
        }

        private void ckSegurancaIntegradaSimba_Checked(object sender, RoutedEventArgs e)
        {
            bool habilitar = this.ckSegurancaIntegradaSimba.IsChecked != true;
            this.txtUsuarioSimba.IsEnabled = habilitar;
            this.txtSenhaSimba.IsEnabled = habilitar;
        }

        private void ItemListaSetDefault_Click(object sender, RoutedEventArgs e)
        {
            // The context-menu route calls the worker directly, without the selection guard used
            // by the ribbon command.
            DefineConexaoComoDefault();
        }

        private void ItemListaDuplicar_Click(object sender, RoutedEventArgs e)
        {
            DuplicaConexao();
        }

        private void ItemListaRenomear_Click(object sender, RoutedEventArgs e)
        {
            RenomeiaConexao();
        }

        private void ItemListaExcluir_Click(object sender, RoutedEventArgs e)
        {
            // Any exception is discarded with no message, including the one ExcluirConexaoLista
            // throws for the default connection.
            try
            {
                ExcluirConexaoLista();
            }
            catch
            {
            }
        }

        private void ItemListaExportar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.lstMinhasConexoes.SelectedItem == null)
                    return;

                // The entry is found by NomeConexaoEdicao, which the selection handler keeps equal
                // to the selected item's name. If no entry matches, null is passed to the export.
                var conexao = App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Where(x => x.NomeConexao == this.NomeConexaoEdicao).FirstOrDefault();
                ExportarConexaoCaseboard(conexao);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void lstMinhasConexoes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The null check lets code clear the selection (SelectedIndex = -1) without the
                // fields being reloaded.
                if (this.lstMinhasConexoes.Items.Count > 0 && this.lstMinhasConexoes.SelectedItem != null)
                {
                    // Recording the name here lets a later Editar and Salvar replace this entry
                    // instead of creating a new one.
                    this.NomeConexaoEdicao = ((ListViewItem)(this.lstMinhasConexoes.SelectedItem)).Content.ToString();
                    var conexao = App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Where(x => x.NomeConexao == this.NomeConexaoEdicao).FirstOrDefault();
                    CarregarConexoesCaseboardNosControles(conexao);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Configurar_Bancos_de_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        /// <summary>
        /// Valida se todas as configurações da conexão informada estão preenchidas.
        /// </summary>
        /// <returns> Retorna um <see langword="bool"/> - True se a conexão for válida e False se for inválida.</returns>
        private bool ValidaConexaoBancoCaseboard(string nomeConexao)
        {
            // Looks up the stored entry by name. If its Análise object is missing, the current
            // fields are written into the entry, which also creates a missing Histórico object.
            var conexao = App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Where(c => c.NomeConexao == nomeConexao).FirstOrDefault();

            if(conexao.ConexaoServidorAnalise == null)
            {
                this.CarregaConexaoCaseboardComControles(conexao);
            }

            // Server, port and database are required for both databases, and user and password are
            // required only when integrated security is off. Example: Análise with integrated
            // security and an empty user passes, while Histórico with user "app" and an empty
            // password fails.
            if(string.IsNullOrEmpty(conexao.ConexaoServidorAnalise.Servidor) ||
                    string.IsNullOrEmpty(conexao.ConexaoServidorAnalise.Porta) ||
                    string.IsNullOrEmpty(conexao.ConexaoServidorAnalise.BancoDeDados) ||
                    (!conexao.ConexaoServidorAnalise.UsarSegurancaIntegrada && (string.IsNullOrEmpty(conexao.ConexaoServidorAnalise.Usuario) || string.IsNullOrEmpty(conexao.ConexaoServidorAnalise.Senha))) ||
                    string.IsNullOrEmpty(conexao.ConexaoServidorHistorico.Servidor) ||
                    string.IsNullOrEmpty(conexao.ConexaoServidorHistorico.Porta) ||
                    string.IsNullOrEmpty(conexao.ConexaoServidorHistorico.BancoDeDados) ||
                    (!conexao.ConexaoServidorHistorico.UsarSegurancaIntegrada && (string.IsNullOrEmpty(conexao.ConexaoServidorHistorico.Usuario) || string.IsNullOrEmpty(conexao.ConexaoServidorHistorico.Senha))))
            {
                CbMessageBox.Show(Lang.Message("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar."));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Coloca os status das conexões caso não de erro ao fazer o teste, exibe o status mesmo que ocorra erro.
        /// 
        /// </summary>
        /// <param name="msgRetornoPositivo">um <see langword="bool"/> - True para quando a conexão for válida "Conectado/Disponivel".</param>
        /// <returns>Retorna um <see langword="bool"/> - True se a conexão foi válida e False se não conectar ou der erro.</returns>
        private bool TestarConexaoLista(string nomeConexao, bool msgRetornoPositivo)
        {
            // Tests the stored values of a named entry, not the fields. Each database is tested
            // separately, and an exception counts as not connected.
            bool retornoInicial = true;
            bool conexaoCaseboardValida = true;
            bool conexaoHistoricoValida = true;

            string status = string.Empty;

            if (ValidaConexaoBancoCaseboard(nomeConexao))
            {
                var conexao = App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Where(x => x.NomeConexao == nomeConexao).FirstOrDefault();
                try
                {
                    var conn = new DBHelper(conexao.ConexaoServidorAnalise);
                    if (conn.TesteConexao())
                    {
                        status = Lang.Label("Banco_de_Dados_Analise") + ": " + Lang.Message("Conectado");
                    }
                    else
                    {
                        conexaoCaseboardValida = false;
                        status = Lang.Label("Banco_de_Dados_Analise") + ": " + Lang.Message("Nao_conectado");
                    }
                }
                catch (Exception)
                {
                    conexaoCaseboardValida = false;
                    status = Lang.Label("Banco_de_Dados_Analise") + ": " + Lang.Message("Nao_conectado");
                }

                try
                {
                    var conn = new DBHelper(conexao.ConexaoServidorHistorico);
                    if (conn.TesteConexao())
                    {
                        status += "\n" + Lang.Label("Banco_de_Dados_de_Historico") + ": " + Lang.Message("Conectado");
                    }
                    else
                    {
                        conexaoHistoricoValida = false;
                        status += "\n" + Lang.Label("Banco_de_Dados_de_Historico") + ": " + Lang.Message("Nao_conectado");
                    }
                }
                catch (Exception)
                {
                    conexaoHistoricoValida = false;
                    status += "\n" + Lang.Label("Banco_de_Dados_de_Historico") + ": " + Lang.Message("Nao_conectado");
                }

                // A failure always shows the two-line status. A success shows it only when
                // msgRetornoPositivo is true. Incomplete data returns false below, after the
                // validation message.
                if (!conexaoCaseboardValida || !conexaoHistoricoValida)
                {
                    CbMessageBox.Show(status, Lang.Message("Teste_de_conexao"));

                    retornoInicial = false;
                }
                else if (msgRetornoPositivo)
                {
                    CbMessageBox.Show(status, Lang.Message("Teste_de_conexao"));
                }

                return retornoInicial;
            }

            return false;
        }

        /// <summary>
        /// Valida todas as configurações da conexão, exibe o status se der erro ou não. 
        /// </summary>
        /// <param name="msgRetornoPositivo">um <see langword="bool"/> - True para quando a conexão for válida "Conectado/Disponivel".</param>
        /// <returns>Retorna um <see langword="bool"/> - True se a conexão foi válida e False se não conectar ou der erro.</returns>
        private bool TestarConexao(bool msgRetornoPositivo = false)
        {
            // Builds temporary objects from the current fields, so unsaved edits can be tested
            // without changing the configuration. AbaAtiva selects which section is tested.
            string retornoResult = string.Empty;
            var conexao = new Conexao();

            switch (this.AbaAtiva)
            {
                case AbasConexao.Caseboard:

                    var confCaseboard = new ConexaoCaseboard();
                    this.CarregaConexaoCaseboardComControles(confCaseboard);
                    string textoAnalise = string.Empty;
                    string textoHistorico = string.Empty;

                    bool testeAnalise = true;
                    bool testeHistorico = true;

                    (testeAnalise, textoAnalise) = TesteConexao(confCaseboard.ConexaoServidorAnalise);
                    (testeHistorico, textoHistorico) = TesteConexao(confCaseboard.ConexaoServidorHistorico);

                    // The status joins two lines, one per database, and both are shown even when
                    // only one of them failed.
                    retornoResult = Lang.Label("Banco_de_Dados_Analise") + ": " + textoAnalise;
                    retornoResult += "\n" + Lang.Label("Banco_de_Dados_de_Historico") + ": " + textoHistorico;

                    if (!testeAnalise || !testeHistorico)
                    {
                        CbMessageBox.Show(retornoResult, Lang.Message("Teste_de_conexao"));
                        return false;
                    }
                    else if (msgRetornoPositivo)
                    {
                        CbMessageBox.Show(retornoResult, Lang.Message("Teste_de_conexao"));
                    }
                    return true;

                case AbasConexao.Licenca:

                    bool testeLicenca = true;
                    string textoLicenca = string.Empty;

                    this.CarregaConexaoLicencasComControles(conexao);
                    
                    (testeLicenca, textoLicenca) = TesteConexao(conexao);
                    retornoResult = Lang.Label("Banco_de_Dados_de_Licencas") + ": " + textoLicenca;
                    if (!testeLicenca)
                    {
                        CbMessageBox.Show(retornoResult, Lang.Message("Teste_de_conexao"));
                        return false;
                    }
                    else if (msgRetornoPositivo)
                    {
                        CbMessageBox.Show(retornoResult, Lang.Message("Teste_de_conexao"));
                    }
                    return true;

                case AbasConexao.Simba:

                    bool testeSimba = true;
                    string textoSimba = string.Empty;

                    this.CarregaConexaoSimbaComControles(conexao);

                    (testeSimba, textoSimba) = TesteConexao(conexao);
                    retornoResult = Lang.Label("Banco_de_Dados_Simba") + ": " + textoSimba;
                    if (!testeSimba)
                    {
                        CbMessageBox.Show(retornoResult, Lang.Message("Teste_de_conexao"));
                        return false;
                    }
                    else if (msgRetornoPositivo)
                    {
                        CbMessageBox.Show(retornoResult, Lang.Message("Teste_de_conexao"));
                    }
                    return true;

                case AbasConexao.Sittel:

                    bool testeSittel = true;
                    string textoSittel = string.Empty;

                    this.CarregaConexaoSittelComControles(conexao);

                    (testeSittel, textoSittel) = TesteConexao(conexao);
                    retornoResult = Lang.Label("Banco_de_Dados_Sittel") + ": " + textoSittel;
                    if (!testeSittel)
                    {
                        CbMessageBox.Show(retornoResult, Lang.Message("Teste_de_conexao"));
                        return false;
                    }
                    else if (msgRetornoPositivo)
                    {
                        CbMessageBox.Show(retornoResult, Lang.Message("Teste_de_conexao"));
                    }
                    return true;
            }
            // Reached only when AbaAtiva matches no case.
            return false;
        }

        /// <summary>
        /// Turns a DBHelper test into a (success, text) pair. An exception gives the same result as
        /// a failed test, and its message is dropped.
        /// </summary>
        private (bool retorno, string status) TesteConexao(Conexao conexao)
        {
            try
            {
                var conn = new DBHelper(conexao);
                if (conn.TesteConexao())
                {
                    return (true, Lang.Message("Conectado"));
                }
                else
                {
                    return (false, Lang.Message("Nao_conectado"));
                }
            }
            catch (Exception)
            {
                return (false, Lang.Message("Nao_conectado"));
            }
        }

        /// <summary>
        /// Pega o nome antigo da conexão e o modifica de acordo com o caractere numérico final, p.ex nome Teste-1.
        /// Se o nome for Teste, é alterado para Teste-1.
        /// </summary>
        /// <param name="nome">Nome da conexão a partir do qual o novo nome será gerado.</param>
        /// <returns>O formato do nome para que não hajão duplicadas na lista.</returns>
        private string GetNomeConexaoRecursivo(string nome)
        {
            // Returns the name unchanged when no entry uses it. Otherwise it derives a candidate
            // and checks it again by recursion. Example: with "Teste" and "Teste-1" present,
            // "Teste" gives "Teste-1", which is taken, so it then gives "Teste-2".
            if (App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Where(c => c.NomeConexao == nome).Count() == 0)
            {
                return nome;
            }

            string nomeConexaoEncontrada = string.Empty;
            // A name with no hyphen, or whose last hyphen is followed by a non-digit, gets "-1"
            // appended. Example: "Base-A" becomes "Base-A-1".
            if (!nome.Contains("-"))
            {
                nomeConexaoEncontrada = nome + "-1";
            }
            else
            {
                if (!Char.IsDigit(nome.Substring(nome.LastIndexOf("-") + 1), 0))
                {
                    nomeConexaoEncontrada = nome + "-1";
                }
                else
                {
                    // A digit after the last hyphen means the suffix is parsed and incremented.
                    // Example: "Prod-9" becomes "Prod-10".
                    var numstring = nome.Substring(nome.LastIndexOf("-") + 1);
                    nomeConexaoEncontrada = nome.Substring(0, nome.LastIndexOf("-") + 1) + (Int32.Parse(numstring) + 1);
                }
            }
            return GetNomeConexaoRecursivo(nomeConexaoEncontrada);
        }

        private static void SalvarConfiguracoesDaConexao(ConexaoCaseboard conexao, string fileName)
        {
            try
            {
                // The single-connection overload. Any result other than 1 shows the text returned
                // through retorno, and exceptions are shown with the Schema_Invalido label in
                // front.
                if (Crypto4sec.TrySaveEncryptedCaseboardFile(out string retorno, fileName, conexao) != 1)
                {
                    CbMessageBox.Show(retorno);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(Lang.Label("Schema_Invalido") + " " + ex.Message, MessageBoxImagem.Erro);
            }
        }

        private static void SalvarConfiguracoesDaConexao(ObservableCollection<ConexaoCaseboard> conexoes, string fileName)
        {
            try
            {
                // Same handling as the single-connection overload, applied to a whole collection.
                if (Crypto4sec.TrySaveEncryptedCaseboardFile(out string retorno, fileName, conexoes) != 1)
                {
                    CbMessageBox.Show(retorno);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(Lang.Label("Schema_Invalido") + " " + ex.Message, MessageBoxImagem.Erro);
            }
        }

        // Métodos de Controles

        #region Métodos de Controles

        /// <summary>
        /// Habilita os campos que podem ser preenchidos na hablitação de edição.
        /// </summary>
        private void AtivaControles()
        {
            // Unlocks the panel of the active tab and disables every other tab header, so the user
            // cannot switch sections mid-edit. Tabs are matched by localized header text.
            switch (this.AbaAtiva)
            {
                case AbasConexao.Caseboard:

                    // Blocking clicks on the list prevents a selection change, which would reload
                    // a stored entry over the fields being edited.
                    this.lstMinhasConexoes.IsHitTestVisible = false;
                    this.stkCaseboard.IsEnabled = true;
                    this.stkHistorico.IsEnabled = true;

                    foreach (TabItemExt item in this.tabControlBancos.Items)
                    {
                        if (item.Header.ToString() != Lang.Label("Caseboard"))
                        {
                            item.IsEnabled = false;
                        }
                    }
                    break;

                case AbasConexao.Licenca:
                    this.stkLicencas.IsEnabled = true;
                    foreach (TabItemExt item in this.tabControlBancos.Items)
                    {
                        if (item.Header.ToString() != Lang.Label("Servidor_de_Licencas"))
                        {
                            item.IsEnabled = false;
                        }
                    }
                    break;

                case AbasConexao.Simba:
                    this.stkSimba.IsEnabled = true;
                    foreach (TabItemExt item in this.tabControlBancos.Items)
                    {
                        if (item.Header.ToString() != Lang.Label("Simba"))
                        {
                            item.IsEnabled = false;
                        }
                    }
                    break;

                case AbasConexao.Sittel:
                    this.stkSittel.IsEnabled = true;
                    foreach (TabItemExt item in this.tabControlBancos.Items)
                    {
                        if (item.Header.ToString() != Lang.Label("Sittel"))
                        {
                            item.IsEnabled = false;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Inativa os campos que não podem ser preenchidos na hablitação de edição.
        /// </summary>
        private void InativaControles()
        {
            // Every tab header is re-enabled first, undoing AtivaControles, and then only the
            // active tab's panel is locked.
            foreach (TabItemExt item in this.tabControlBancos.Items)
            {
                item.IsEnabled = true;
            }

            switch (this.AbaAtiva)
            {
                case AbasConexao.Caseboard:
                    this.lstMinhasConexoes.IsHitTestVisible = true;
                    this.stkCaseboard.IsEnabled = false;
                    this.stkHistorico.IsEnabled = false;
                    break;
                case AbasConexao.Licenca:
                    this.stkLicencas.IsEnabled = false;
                    break;
                case AbasConexao.Simba:
                    this.stkSimba.IsEnabled = false;
                    break;
                case AbasConexao.Sittel:
                    this.stkSittel.IsEnabled = false;
                    break;

            }
        }

        /// <summary>
        /// Inativa todas as Abas dos controles de edição na tela.
        /// </summary>
        private void InativaTodosControles()
        {
            // Locks every panel whatever the active tab is. It is used once in Loaded, before any
            // tab-specific state exists.
            this.tabControlBancos.IsHitTestVisible = true;
            this.stkCaseboard.IsEnabled = false;
            this.stkHistorico.IsEnabled = false;
            this.stkLicencas.IsEnabled = false;
            this.stkSimba.IsEnabled = false;
            this.stkSittel.IsEnabled = false;
        }

        /// <summary>
        /// Habilita e Desabilita botões mediante habilitação de edição(Casobard Analise e Servidor Auxiliar).
        /// </summary>
        private void BotoesEmEdicao()
        {
            // Each lookup filters by control type and localized caption and then sets IsEnabled on
            // the result. A caption or type mismatch would make FirstOrDefault return null and
            // throw. Unlike BotoesSemEdicao, this method has no guard for an empty abas.
            abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Nova")).FirstOrDefault().IsEnabled = false;
            abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Editar")).FirstOrDefault().IsEnabled = false;
            abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Excluir")).FirstOrDefault().IsEnabled = false;
            abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Definir_como_Padrao_ML")).FirstOrDefault().IsEnabled = false;
            abas.First().ItemMenu.OfType<UCRibbonButtonMini>().Where(b => b.NomeButton == Lang.Label("Renomear")).FirstOrDefault().IsEnabled = false;
            abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Exportar")).FirstOrDefault().IsEnabled = false;
            abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Exportar_Todas")).FirstOrDefault().IsEnabled = false;
            // During an edit, only Salvar, Copiar de Análise and Cancelar are enabled among the
            // buttons touched here. Importar and Testar Conexão are left as they were.
            abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Salvar")).FirstOrDefault().IsEnabled = true;
            abas.First().ItemMenu.OfType<UCRibbonButtonMini>().Where(b => b.NomeButton == Lang.Label("Copiar_de_Analise")).FirstOrDefault().IsEnabled = true;
            abas.First().ItemMenu.OfType<UCRibbonButtonMini>().Where(b => b.NomeButton == Lang.Label("Cancelar")).FirstOrDefault().IsEnabled = true;
        }

        /// <summary>
        /// Habilita e Desabilita botões mediante desabilitação de edição(Casobard Analise e Servidor Auxiliar).
        /// </summary>
        private void BotoesSemEdicao()
        {
            // Lets the method run safely before the ribbon is built, for example from the tab
            // selection handler.
            if (this.abas == null || !this.abas.Any())
                return;

            abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Editar")).FirstOrDefault().IsEnabled = true;
            abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Excluir")).FirstOrDefault().IsEnabled = true;
            abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Importar")).FirstOrDefault().IsEnabled = true;
            abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Exportar")).FirstOrDefault().IsEnabled = true;

            // The Nova, default, rename and export-all actions apply only to the Caseboard list.
            // Without a selected list item, Editar and those list actions are turned off again.
            if (this.AbaAtiva == AbasConexao.Caseboard)
            {
                abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Nova")).FirstOrDefault().IsEnabled = true;
                abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Definir_como_Padrao_ML")).FirstOrDefault().IsEnabled = true;
                abas.First().ItemMenu.OfType<UCRibbonButtonMini>().Where(b => b.NomeButton == Lang.Label("Renomear")).FirstOrDefault().IsEnabled = true;
                abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Exportar_Todas")).FirstOrDefault().IsEnabled = true;
                if (!this.lstMinhasConexoes.HasItems || this.lstMinhasConexoes.SelectedIndex < 0)
                {
                    abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Editar")).FirstOrDefault().IsEnabled = false;
                    abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Definir_como_Padrao_ML")).FirstOrDefault().IsEnabled = false;
                    abas.First().ItemMenu.OfType<UCRibbonButtonMini>().Where(b => b.NomeButton == Lang.Label("Renomear")).FirstOrDefault().IsEnabled = false;
                    abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Exportar_Todas")).FirstOrDefault().IsEnabled = false;
                }
            }
            else
            {
                abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Nova")).FirstOrDefault().IsEnabled = false;
                abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Definir_como_Padrao_ML")).FirstOrDefault().IsEnabled = false;
                abas.First().ItemMenu.OfType<UCRibbonButtonMini>().Where(b => b.NomeButton == Lang.Label("Renomear")).FirstOrDefault().IsEnabled = false;
                abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Exportar_Todas")).FirstOrDefault().IsEnabled = false;
            }

            // Outside an edit, the save, copy and cancel actions are always disabled, for every
            // tab.
            abas.First().ItemMenu.OfType<UCRibbonButton>().Where(b => b.NomeButton == Lang.Label("Salvar")).FirstOrDefault().IsEnabled = false;
            abas.First().ItemMenu.OfType<UCRibbonButtonMini>().Where(b => b.NomeButton == Lang.Label("Copiar_de_Analise")).FirstOrDefault().IsEnabled = false;
            abas.First().ItemMenu.OfType<UCRibbonButtonMini>().Where(b => b.NomeButton == Lang.Label("Cancelar")).FirstOrDefault().IsEnabled = false;
        }
        #endregion

        // Métodos de Conexão e configuração dos dados.

        #region Métodos de Conexão
        private void LimpaControles()
        {
            // Clears only the active tab's fields. Index 0 in the combo is PostgreSQL, because of
            // the order set in CarregaProvedores. TipoBancodeDados is not assigned directly here.
            switch (this.AbaAtiva)
            {
                case AbasConexao.Caseboard:
                    cbTipoBaseDeDadosCaseboard.SelectedIndex = 0;
                    CaseboardDadosBD.Servidor = string.Empty;
                    CaseboardDadosBD.Porta = string.Empty;
                    CaseboardDadosBD.NomeBancoDeDados = string.Empty;
                    CaseboardDadosBD.Usuario = string.Empty;
                    CaseboardDadosBD.Senha = string.Empty;
                    CaseboardDadosBD.Schema = string.Empty;
                    CaseboardDadosBD.SegurancaIntegrada = false;

                    cbTipoBaseDeDadosHistorico.SelectedIndex = 0;
                    HistoricoDadosBD.Servidor = string.Empty;
                    HistoricoDadosBD.Porta = string.Empty;
                    HistoricoDadosBD.NomeBancoDeDados = string.Empty;
                    HistoricoDadosBD.Usuario = string.Empty;
                    HistoricoDadosBD.Senha = string.Empty;
                    HistoricoDadosBD.Schema = string.Empty;
                    HistoricoDadosBD.SegurancaIntegrada = false;

                    break;

                case AbasConexao.Licenca:
                    cbTipoBaseDeDadosLicencas.SelectedIndex = 0;
                    LicencasDadosBD.Servidor = string.Empty;
                    LicencasDadosBD.Porta = string.Empty;
                    LicencasDadosBD.NomeBancoDeDados = string.Empty;
                    LicencasDadosBD.Usuario = string.Empty;
                    LicencasDadosBD.Senha = string.Empty;
                    LicencasDadosBD.Schema = string.Empty;
                    LicencasDadosBD.SegurancaIntegrada = false;
                    break;

                case AbasConexao.Simba:
                    cbTipoBaseDeDadosSimba.SelectedIndex = 0;
                    SimbaDadosBD.Servidor = string.Empty;
                    SimbaDadosBD.Porta = string.Empty;
                    SimbaDadosBD.NomeBancoDeDados = string.Empty;
                    SimbaDadosBD.Usuario = string.Empty;
                    SimbaDadosBD.Senha = string.Empty;
                    SimbaDadosBD.Schema = string.Empty;
                    SimbaDadosBD.SegurancaIntegrada = false;
                    break;

                case AbasConexao.Sittel:
                    cbTipoBaseDeDadosSittel.SelectedIndex = 0;
                    SittelDadosBD.Servidor = string.Empty;
                    SittelDadosBD.Porta = string.Empty;
                    SittelDadosBD.NomeBancoDeDados = string.Empty;
                    SittelDadosBD.Usuario = string.Empty;
                    SittelDadosBD.Senha = string.Empty;
                    SittelDadosBD.Schema = string.Empty;
                    SittelDadosBD.SegurancaIntegrada = false;
                    break;
            }
        }

        private void CarregaProvedores()
        {
            // All five combos share this one collection instance. This is why the loaders can take
            // items from the Caseboard combo's ItemsSource and select them in the other combos.
            var provedores = new ObservableCollection<ProvedorCombobox>
            {
                new ProvedorCombobox() { Nome = "PostgreSQL", Icone = Application.Current.Resources["ico_PostgreSQL"] as ImageSource },
                new ProvedorCombobox() { Nome = "SQL Server", Icone = Application.Current.Resources["ico_SQLServer"] as ImageSource },
                new ProvedorCombobox() { Nome = "Oracle", Icone = Application.Current.Resources["ico_Oracle"] as ImageSource },
                new ProvedorCombobox() { Nome = "MySQL", Icone = Application.Current.Resources["ico_MySQL"] as ImageSource }
            };

            // The combo is detached before the new collection is attached, and then given its
            // default selection.
            this.cbTipoBaseDeDadosCaseboard.ItemsSource = null;
            this.cbTipoBaseDeDadosCaseboard.ItemsSource = provedores;
            this.cbTipoBaseDeDadosCaseboard.SelectedIndex = 0;

            this.cbTipoBaseDeDadosHistorico.ItemsSource = null;
            this.cbTipoBaseDeDadosHistorico.ItemsSource = provedores;
            this.cbTipoBaseDeDadosHistorico.SelectedIndex = 0;

            this.cbTipoBaseDeDadosLicencas.ItemsSource = null;
            this.cbTipoBaseDeDadosLicencas.ItemsSource = provedores;
            this.cbTipoBaseDeDadosLicencas.SelectedIndex = 0;

            this.cbTipoBaseDeDadosSimba.ItemsSource = null;
            this.cbTipoBaseDeDadosSimba.ItemsSource = provedores;
            // Simba starts on the Oracle entry, while every other combo starts on index 0
            // (PostgreSQL).
            this.cbTipoBaseDeDadosSimba.SelectedItem = provedores.FirstOrDefault(x => x.Nome == "Oracle");

            this.cbTipoBaseDeDadosSittel.ItemsSource = null;
            this.cbTipoBaseDeDadosSittel.ItemsSource = provedores;
            this.cbTipoBaseDeDadosSittel.SelectedIndex = 0;
        }

        /// <summary>
        /// Salva as configurações no arquivo de configuração da aplicação e os controles da aplicação para aplicação das configurações sem necessidade de reiniciar.
        /// </summary>
        private void SalvarEAtualizarModelo()
        {
            // The file is saved before the model is refreshed, so a failed save stops the refresh.
            // Either failure is shown in a message box instead of propagating.
            try
            {
                App.SalvarArquivoConfiguracao();
                App.AtualizarModelo();
            }
            catch (Exception e)
            {
                CbMessageBox.Show(e.Message);
            }
        }

        // Métodos de carga de conexão.

        private void CarregarConexoesCaseboardNosControles(ConexaoCaseboard conexao)
        {
            // A null entry leaves the fields untouched. This is how Cancelar and Loaded handle a
            // list with no default.
            if (conexao == null) return;

            if (conexao.ConexaoServidorAnalise != null)
            {
                CaseboardDadosBD.Servidor = conexao.ConexaoServidorAnalise.Servidor;
                CaseboardDadosBD.Porta = conexao.ConexaoServidorAnalise.Porta;
                CaseboardDadosBD.NomeBancoDeDados = conexao.ConexaoServidorAnalise.BancoDeDados;
                CaseboardDadosBD.Schema = conexao.ConexaoServidorAnalise.Schema;
                // With integrated security on, user and password are not overwritten, so values
                // from the previously loaded connection stay in the field object.
                if (conexao.ConexaoServidorAnalise.UsarSegurancaIntegrada)
                {
                    CaseboardDadosBD.SegurancaIntegrada = true;
                }
                else
                {
                    CaseboardDadosBD.SegurancaIntegrada = false;
                    CaseboardDadosBD.Usuario = conexao.ConexaoServidorAnalise.Usuario;
                    CaseboardDadosBD.Senha = conexao.ConexaoServidorAnalise.Senha;
                }
                // Maps the stored type to a combo entry: BancoDeDados.ODBC is shown as the Oracle
                // entry. Any other enum value leaves the combo and TipoBancodeDados as they were.
                // First throws if the caption is not in the shared collection.
                switch (conexao.ConexaoServidorAnalise.Tipo)
                {
                    case BancoDeDados.MySQL:
                        this.cbTipoBaseDeDadosCaseboard.SelectedItem = (this.cbTipoBaseDeDadosCaseboard.ItemsSource as ObservableCollection<ProvedorCombobox>).First(p => p.Nome == "MySQL");
                        CaseboardDadosBD.TipoBancodeDados = BancoDeDados.MySQL;
                        break;

                    case BancoDeDados.Postgre:
                        this.cbTipoBaseDeDadosCaseboard.SelectedItem = (this.cbTipoBaseDeDadosCaseboard.ItemsSource as ObservableCollection<ProvedorCombobox>).First(p => p.Nome == "PostgreSQL");
                        CaseboardDadosBD.TipoBancodeDados = BancoDeDados.Postgre;
                        break;

                    case BancoDeDados.ODBC:

                        this.cbTipoBaseDeDadosCaseboard.SelectedItem = (this.cbTipoBaseDeDadosCaseboard.ItemsSource as ObservableCollection<ProvedorCombobox>).First(p => p.Nome == "Oracle");
                        CaseboardDadosBD.TipoBancodeDados = BancoDeDados.ODBC;
                        break;

                    case BancoDeDados.SqlServer:
                        this.cbTipoBaseDeDadosCaseboard.SelectedItem = (this.cbTipoBaseDeDadosCaseboard.ItemsSource as ObservableCollection<ProvedorCombobox>).First(p => p.Nome == "SQL Server");
                        CaseboardDadosBD.TipoBancodeDados = BancoDeDados.SqlServer;
                        break;
                }
            }
            if (conexao.ConexaoServidorHistorico != null)
            {
                HistoricoDadosBD.Servidor = conexao.ConexaoServidorHistorico.Servidor;
                HistoricoDadosBD.Porta = conexao.ConexaoServidorHistorico.Porta;
                HistoricoDadosBD.NomeBancoDeDados = conexao.ConexaoServidorHistorico.BancoDeDados;
                HistoricoDadosBD.Schema = conexao.ConexaoServidorHistorico.Schema;
                if (conexao.ConexaoServidorHistorico.UsarSegurancaIntegrada)
                {
                    HistoricoDadosBD.SegurancaIntegrada = true;
                }
                else
                {
                    HistoricoDadosBD.SegurancaIntegrada = false;
                    HistoricoDadosBD.Usuario = conexao.ConexaoServidorHistorico.Usuario;
                    HistoricoDadosBD.Senha = conexao.ConexaoServidorHistorico.Senha;
                }
                switch (conexao.ConexaoServidorHistorico.Tipo)
                {
                    case BancoDeDados.MySQL:
                        // The item comes from the Caseboard combo's ItemsSource, which is the same
                        // collection bound to the Histórico combo, so the selection matches.
                        this.cbTipoBaseDeDadosHistorico.SelectedItem = (this.cbTipoBaseDeDadosCaseboard.ItemsSource as ObservableCollection<ProvedorCombobox>).First(p => p.Nome == "MySQL");
                        HistoricoDadosBD.TipoBancodeDados = BancoDeDados.MySQL;
                        break;

                    case BancoDeDados.Postgre:
                        this.cbTipoBaseDeDadosHistorico.SelectedItem = (this.cbTipoBaseDeDadosCaseboard.ItemsSource as ObservableCollection<ProvedorCombobox>).First(p => p.Nome == "PostgreSQL");
                        HistoricoDadosBD.TipoBancodeDados = BancoDeDados.Postgre;
                        break;

                    case BancoDeDados.ODBC:

                        this.cbTipoBaseDeDadosHistorico.SelectedItem = (this.cbTipoBaseDeDadosCaseboard.ItemsSource as ObservableCollection<ProvedorCombobox>).First(p => p.Nome == "Oracle");
                        HistoricoDadosBD.TipoBancodeDados = BancoDeDados.ODBC;
                        break;

                    case BancoDeDados.SqlServer:
                        this.cbTipoBaseDeDadosHistorico.SelectedItem = (this.cbTipoBaseDeDadosCaseboard.ItemsSource as ObservableCollection<ProvedorCombobox>).First(p => p.Nome == "SQL Server");
                        HistoricoDadosBD.TipoBancodeDados = BancoDeDados.SqlServer;
                        break;
                }
            }

        }

        private void CarregarConexaoLicencasNosControles(Conexao conexao)
        {
            if (conexao == null) return;

            // Copies the stored license connection into its field object, following the same rules
            // as the Caseboard loader, including ODBC shown as Oracle.
            LicencasDadosBD.Servidor = conexao.Servidor;
            LicencasDadosBD.Porta = conexao.Porta;
            LicencasDadosBD.NomeBancoDeDados = conexao.BancoDeDados;
            LicencasDadosBD.Schema = conexao.Schema;
            if (conexao.UsarSegurancaIntegrada)
            {
                LicencasDadosBD.SegurancaIntegrada = true;
            }
            else
            {
                LicencasDadosBD.SegurancaIntegrada = false;
                LicencasDadosBD.Usuario = conexao.Usuario;
                LicencasDadosBD.Senha = conexao.Senha;
            }
            switch (conexao.Tipo)
            {
                case BancoDeDados.MySQL:
                    this.cbTipoBaseDeDadosLicencas.SelectedItem = (this.cbTipoBaseDeDadosCaseboard.ItemsSource as ObservableCollection<ProvedorCombobox>).First(p => p.Nome == "MySQL");
                    LicencasDadosBD.TipoBancodeDados = BancoDeDados.MySQL;
                    break;

                case BancoDeDados.Postgre:
                    this.cbTipoBaseDeDadosLicencas.SelectedItem = (this.cbTipoBaseDeDadosCaseboard.ItemsSource as ObservableCollection<ProvedorCombobox>).First(p => p.Nome == "PostgreSQL");
                    LicencasDadosBD.TipoBancodeDados = BancoDeDados.Postgre;
                    break;

                case BancoDeDados.ODBC:

                    this.cbTipoBaseDeDadosLicencas.SelectedItem = (this.cbTipoBaseDeDadosCaseboard.ItemsSource as ObservableCollection<ProvedorCombobox>).First(p => p.Nome == "Oracle");
                    LicencasDadosBD.TipoBancodeDados = BancoDeDados.ODBC;
                    break;

                case BancoDeDados.SqlServer:
                    this.cbTipoBaseDeDadosLicencas.SelectedItem = (this.cbTipoBaseDeDadosCaseboard.ItemsSource as ObservableCollection<ProvedorCombobox>).First(p => p.Nome == "SQL Server");
                    LicencasDadosBD.TipoBancodeDados = BancoDeDados.SqlServer;
                    break;
            }
            
        }

        private void CarregarConexaoSimbaNosControles(Conexao conexao)
        {
            if (conexao == null) return;

            SimbaDadosBD.Servidor = conexao.Servidor;
            SimbaDadosBD.Porta = conexao.Porta;
            SimbaDadosBD.NomeBancoDeDados = conexao.BancoDeDados;
            SimbaDadosBD.Schema = conexao.Schema;
            if (conexao.UsarSegurancaIntegrada)
            {
                SimbaDadosBD.SegurancaIntegrada = true;
            }
            else
            {
                SimbaDadosBD.SegurancaIntegrada = false;
                SimbaDadosBD.Usuario = conexao.Usuario;
                SimbaDadosBD.Senha = conexao.Senha;
            }
            // Simba has no MySQL case, so a stored MySQL type leaves both the combo and
            // TipoBancodeDados unchanged.
            switch (conexao.Tipo)
            {
                case BancoDeDados.Postgre:
                    this.cbTipoBaseDeDadosSimba.SelectedItem = (this.cbTipoBaseDeDadosSimba.ItemsSource as ObservableCollection<ProvedorCombobox>).First(p => p.Nome == "PostgreSQL");
                    SimbaDadosBD.TipoBancodeDados = BancoDeDados.Postgre;
                    break;

                case BancoDeDados.ODBC:

                    this.cbTipoBaseDeDadosSimba.SelectedItem = (this.cbTipoBaseDeDadosSimba.ItemsSource as ObservableCollection<ProvedorCombobox>).First(p => p.Nome == "Oracle");
                    SimbaDadosBD.TipoBancodeDados = BancoDeDados.ODBC;
                    break;

                case BancoDeDados.SqlServer:
                    this.cbTipoBaseDeDadosSimba.SelectedItem = (this.cbTipoBaseDeDadosSimba.ItemsSource as ObservableCollection<ProvedorCombobox>).First(p => p.Nome == "SQL Server");
                    SimbaDadosBD.TipoBancodeDados = BancoDeDados.SqlServer;
                    break;
            }

        }

        private void CarregarConexaoSittelNosControles(Conexao conexao)
        {
            if (conexao == null) return;

            SittelDadosBD.Servidor = conexao.Servidor;
            SittelDadosBD.Porta = conexao.Porta;
            SittelDadosBD.NomeBancoDeDados = conexao.BancoDeDados;
            SittelDadosBD.Schema = conexao.Schema;
            if (conexao.UsarSegurancaIntegrada)
            {
                SittelDadosBD.SegurancaIntegrada = true;
            }
            else
            {
                SittelDadosBD.SegurancaIntegrada = false;
                SittelDadosBD.Usuario = conexao.Usuario;
                SittelDadosBD.Senha = conexao.Senha;
            }
            // Like Simba, Sittel maps only Postgre, ODBC and SqlServer.
            switch (conexao.Tipo)
            {
                case BancoDeDados.Postgre:
                    this.cbTipoBaseDeDadosSittel.SelectedItem = (this.cbTipoBaseDeDadosSittel.ItemsSource as ObservableCollection<ProvedorCombobox>).First(p => p.Nome == "PostgreSQL");
                    SittelDadosBD.TipoBancodeDados = BancoDeDados.Postgre;
                    break;

                case BancoDeDados.ODBC:

                    this.cbTipoBaseDeDadosSittel.SelectedItem = (this.cbTipoBaseDeDadosSittel.ItemsSource as ObservableCollection<ProvedorCombobox>).First(p => p.Nome == "Oracle");
                    SittelDadosBD.TipoBancodeDados = BancoDeDados.ODBC;
                    break;

                case BancoDeDados.SqlServer:
                    this.cbTipoBaseDeDadosSittel.SelectedItem = (this.cbTipoBaseDeDadosSittel.ItemsSource as ObservableCollection<ProvedorCombobox>).First(p => p.Nome == "SQL Server");
                    SittelDadosBD.TipoBancodeDados = BancoDeDados.SqlServer;
                    break;
            }

        }

        // Métodos de Validação de campos preenchidos.
        #region Métodos de Validação de campos preenchidos
        /// <summary>
        /// Valida se os campos estão preenchidos e retorna mensagem caso não esteja preenchido.
        /// </summary>
        /// <returns>Caso Retorne True está tudo preenchido corretamente.</returns>
        private bool ValidaControlesCaseboard()
        {
            // Returns true or throws, never false. Whitespace-only values count as empty. Example:
            // server "db", port "5432", database "cb", integrated security off and an empty user
            // throws the Análise message. The same values with integrated security on pass.
            if (!string.IsNullOrWhiteSpace(CaseboardDadosBD.Servidor) && !string.IsNullOrWhiteSpace(CaseboardDadosBD.Porta) && !string.IsNullOrWhiteSpace(CaseboardDadosBD.NomeBancoDeDados))
            {
                if (CaseboardDadosBD.SegurancaIntegrada == false && (string.IsNullOrWhiteSpace(CaseboardDadosBD.Usuario) || string.IsNullOrWhiteSpace(CaseboardDadosBD.Senha)))
                {
                    throw new Exception(Lang.Message("E_necessario_preencher_todos_os_campos_do_servidor_de_Analise_para_continuar."));
                }
            }
            else
            {
                throw new Exception(Lang.Message("E_necessario_preencher_todos_os_campos_do_servidor_de_Analise_para_continuar."));
            }
            return true;
        }

        /// <summary>
        /// Valida se os campos estão preenchidos e retorna mensagem caso não esteja preenchido.
        /// </summary>
        /// <returns>Caso Retorne True está tudo preenchido corretamente.</returns>
        private bool ValidaControlesHistorico()
        {
            // Same rules as the Análise check, applied to the Histórico fields, with a
            // Histórico-specific message.
            if (!string.IsNullOrWhiteSpace(HistoricoDadosBD.Servidor) && !string.IsNullOrWhiteSpace(HistoricoDadosBD.Porta) && !string.IsNullOrWhiteSpace(HistoricoDadosBD.NomeBancoDeDados))
            {
                if (HistoricoDadosBD.SegurancaIntegrada == false && (string.IsNullOrWhiteSpace(HistoricoDadosBD.Usuario) || string.IsNullOrWhiteSpace(HistoricoDadosBD.Senha)))
                {
                    throw new Exception(Lang.Message("E_necessario_preencher_todos_os_campos_do_servidor_de_Historico_para_continuar."));
                }
            }
            else
            {
                throw new Exception(Lang.Message("E_necessario_preencher_todos_os_campos_do_servidor_de_Historico_para_continuar."));
            }
            return true;
        }

        /// <summary>
        /// Valida se os campos estão preenchidos e retorna mensagem caso não esteja preenchido.
        /// </summary>
        /// <returns>Caso Retorne True está tudo preenchido corretamente.</returns>
        private bool ValidaControlesLicencas()
        {
            // Same rules as the Análise check, with a generic message shared with Simba and
            // Sittel.
            if (!string.IsNullOrWhiteSpace(LicencasDadosBD.Servidor) && !string.IsNullOrWhiteSpace(LicencasDadosBD.Porta) && !string.IsNullOrWhiteSpace(LicencasDadosBD.NomeBancoDeDados))
            {
                if (LicencasDadosBD.SegurancaIntegrada == false && (string.IsNullOrWhiteSpace(LicencasDadosBD.Usuario) || string.IsNullOrWhiteSpace(LicencasDadosBD.Senha)))
                {
                    throw new Exception(Lang.Message("E_necessario_preencher_todos_os_campos_para_continuar."));
                }
            }
            else
            {
                throw new Exception(Lang.Message("E_necessario_preencher_todos_os_campos_para_continuar."));
            }
            return true;
        }

        /// <summary>
        /// Valida se os campos estão preenchidos e retorna mensagem caso não esteja preenchido.
        /// </summary>
        /// <returns>Caso Retorne True está tudo preenchido corretamente.</returns>
        private bool ValidaControlesSimba()
        {
            // Same rules and generic message as the license check.
            if (!string.IsNullOrWhiteSpace(SimbaDadosBD.Servidor) && !string.IsNullOrWhiteSpace(SimbaDadosBD.Porta) && !string.IsNullOrWhiteSpace(SimbaDadosBD.NomeBancoDeDados))
            {
                if (SimbaDadosBD.SegurancaIntegrada == false && (string.IsNullOrWhiteSpace(SimbaDadosBD.Usuario) || string.IsNullOrWhiteSpace(SimbaDadosBD.Senha)))
                {
                    throw new Exception(Lang.Message("E_necessario_preencher_todos_os_campos_para_continuar."));
                }
            }
            else
            {
                throw new Exception(Lang.Message("E_necessario_preencher_todos_os_campos_para_continuar."));
            }
            return true;
        }

        /// <summary>
        /// Valida se os campos estão preenchidos e retorna mensagem caso não esteja preenchido.
        /// </summary>
        /// <returns>Caso Retorne True está tudo preenchido corretamente.</returns>
        private bool ValidaControlesSittel()
        {
            // Same rules and generic message as the license check.
            if (!string.IsNullOrWhiteSpace(SittelDadosBD.Servidor) && !string.IsNullOrWhiteSpace(SittelDadosBD.Porta) && !string.IsNullOrWhiteSpace(SittelDadosBD.NomeBancoDeDados))
            {
                if (SittelDadosBD.SegurancaIntegrada == false && (string.IsNullOrWhiteSpace(SittelDadosBD.Usuario) || string.IsNullOrWhiteSpace(SittelDadosBD.Senha)))
                {
                    throw new Exception(Lang.Message("E_necessario_preencher_todos_os_campos_para_continuar."));
                }
            }
            else
            {
                throw new Exception(Lang.Message("E_necessario_preencher_todos_os_campos_para_continuar."));
            }
            return true;
        }
        #endregion

        // Métodos de carga da conexão salva.


        /// <summary>
        /// Carrega as configurações dos controles para uma nova conexão.
        /// </summary>
        /// <param name="conexao"> Entrada da referência de uma estrutura <see cref="Conexao"/>.</param>
        private void CarregaConexaoCaseboardComControles(ConexaoCaseboard conexao)
        {
            // Se não tiver conexão carregada, carrega uma vazia para adcionar coisas. 
            if (conexao == null)
            {
                // A null argument is replaced by a local object only, so the caller's reference is
                // not updated and the values written below are not seen by the caller.
                conexao = new ConexaoCaseboard();
            }

            // Se não tiver uma conexão no prop de analise carrega uma vazia para adcionar coisas, 
            // idem para o prop Historico.
            if(conexao.ConexaoServidorAnalise == null)
            {
                conexao.ConexaoServidorAnalise = new Conexao();
            }
            // Writes the Análise fields into the entry, creating sub-objects as needed. With
            // integrated security on, any user and password already on the object are kept, not
            // cleared.
            conexao.ConexaoServidorAnalise.Tipo = CaseboardDadosBD.TipoBancodeDados;
            conexao.ConexaoServidorAnalise.Servidor = CaseboardDadosBD.Servidor;
            conexao.ConexaoServidorAnalise.Porta = CaseboardDadosBD.Porta;
            conexao.ConexaoServidorAnalise.BancoDeDados = CaseboardDadosBD.NomeBancoDeDados;
            conexao.ConexaoServidorAnalise.Schema = CaseboardDadosBD.Schema;
            if (CaseboardDadosBD.SegurancaIntegrada == true)
            {
                conexao.ConexaoServidorAnalise.UsarSegurancaIntegrada = true;
            }
            else
            {
                conexao.ConexaoServidorAnalise.UsarSegurancaIntegrada = false;
                conexao.ConexaoServidorAnalise.Usuario = CaseboardDadosBD.Usuario;
                conexao.ConexaoServidorAnalise.Senha = CaseboardDadosBD.Senha;
            }

            // Idem ao prop anterior.
            if (conexao.ConexaoServidorHistorico == null)
            {
                conexao.ConexaoServidorHistorico = new Conexao();
            }
            // The Histórico section follows the same rules as the Análise section above.
            conexao.ConexaoServidorHistorico.Tipo = HistoricoDadosBD.TipoBancodeDados;
            conexao.ConexaoServidorHistorico.Servidor = HistoricoDadosBD.Servidor;
            conexao.ConexaoServidorHistorico.Porta = HistoricoDadosBD.Porta;
            conexao.ConexaoServidorHistorico.BancoDeDados = HistoricoDadosBD.NomeBancoDeDados;
            conexao.ConexaoServidorHistorico.Schema = HistoricoDadosBD.Schema;
            if (HistoricoDadosBD.SegurancaIntegrada == true)
            {
                conexao.ConexaoServidorHistorico.UsarSegurancaIntegrada = true;
            }
            else
            {
                conexao.ConexaoServidorHistorico.UsarSegurancaIntegrada = false;
                conexao.ConexaoServidorHistorico.Usuario = HistoricoDadosBD.Usuario;
                conexao.ConexaoServidorHistorico.Senha = HistoricoDadosBD.Senha;
            }
        }

        /// <summary>
        /// Carrega as configurações dos controles para uma nova conexão.
        /// </summary>
        /// <param name="conexao"> Entrada da referência de uma estrutura <see cref="Conexao"/>.</param>
        private void CarregaConexaoLicencasComControles(Conexao conexao)
        {
            // Writes the license fields into the given object in place. As with the Caseboard
            // version, a null argument only fills a local object, which the caller never receives.
            if (conexao == null)
            {
                conexao = new Conexao();
            }
            conexao.Tipo = LicencasDadosBD.TipoBancodeDados;
            conexao.Servidor = LicencasDadosBD.Servidor;
            conexao.Porta = LicencasDadosBD.Porta;
            conexao.BancoDeDados = LicencasDadosBD.NomeBancoDeDados;
            conexao.Schema = LicencasDadosBD.Schema;
            if (LicencasDadosBD.SegurancaIntegrada == true)
            {
                conexao.UsarSegurancaIntegrada = true;
            }
            else
            {
                conexao.Usuario = LicencasDadosBD.Usuario;
                conexao.Senha = LicencasDadosBD.Senha;
                conexao.UsarSegurancaIntegrada = false;
            }
        }

        /// <summary>
        /// Carrega as configurações dos controles para uma nova conexão.
        /// </summary>
        /// <param name="conexao"> Entrada da referência de uma estrutura <see cref="Conexao"/>.</param>
        private void CarregaConexaoSimbaComControles(Conexao conexao)
        {
            // Same in-place write as the license version, from the Simba fields.
            if (conexao == null)
            {
                conexao = new Conexao();
            }
            conexao.Tipo = SimbaDadosBD.TipoBancodeDados;
            conexao.Servidor = SimbaDadosBD.Servidor;
            conexao.Porta = SimbaDadosBD.Porta;
            conexao.BancoDeDados = SimbaDadosBD.NomeBancoDeDados;
            conexao.Schema = SimbaDadosBD.Schema;
            if (SimbaDadosBD.SegurancaIntegrada == true)
            {
                conexao.UsarSegurancaIntegrada = true;
            }
            else
            {
                conexao.Usuario = SimbaDadosBD.Usuario;
                conexao.Senha = SimbaDadosBD.Senha;
                conexao.UsarSegurancaIntegrada = false;
            }
        }

        /// <summary>
        /// Carrega as configurações dos controles para uma nova conexão.
        /// </summary>
        /// <param name="conexao"> Entrada da referência de uma estrutura <see cref="Conexao"/>.</param>
        private void CarregaConexaoSittelComControles(Conexao conexao)
        {
            // Same in-place write as the license version, from the Sittel fields.
            if (conexao == null)
            {
                conexao = new Conexao();
            }
            conexao.Tipo = SittelDadosBD.TipoBancodeDados;
            conexao.Servidor = SittelDadosBD.Servidor;
            conexao.Porta = SittelDadosBD.Porta;
            conexao.BancoDeDados = SittelDadosBD.NomeBancoDeDados;
            conexao.Schema = SittelDadosBD.Schema;
            if (SittelDadosBD.SegurancaIntegrada == true)
            {
                conexao.UsarSegurancaIntegrada = true;
            }
            else
            {
                conexao.Usuario = SittelDadosBD.Usuario;
                conexao.Senha = SittelDadosBD.Senha;
                conexao.UsarSegurancaIntegrada = false;
            }
        }
        #endregion

        #region Métodos de Exportar e Importar Conexões.

        private void ImportarConexaoCaseboard(bool abrindoArquivoExterno = false)
        {
            string openFileName = string.Empty;

            // The path comes either from a file dialog, where a cancel returns without change, or
            // from the constructor argument when opening an external file.
            if (abrindoArquivoExterno == false)
            {
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Filter = Lang.Label("Arquivo_de_Banco_de_Dados_Caseboard") + "|*.cbc;";
                dialog.AddExtension = true;
                dialog.DefaultExt = ".cbc";
                var result = dialog.ShowDialog();

                if (result != true)
                    return;

                openFileName = dialog.FileName;
            }
            else
            {
                openFileName = this.ArquivoAberto;
            }

            // The file is decrypted with the same fixed key that the export methods use, then
            // parsed as a JSON object. Read, decrypt and parse errors propagate to the caller's
            // catch.
            var jObject = JObject.Parse(Crypto4sec.Decifrar(File.ReadAllText(openFileName), "CHAVE_DE_CRIPTOGRAFIA_AQUI"));
            ConexaoCaseboard conexaoCaseboard = new ConexaoCaseboard();
            Conexao conexao = new Conexao();
            ObservableCollection<ConexaoCaseboard> listaConexoes = new ObservableCollection<ConexaoCaseboard>();

            switch (AbaAtiva)
            {
                case AbasConexao.Caseboard:
                    // The file shape is told apart by the number of top-level properties. On the
                    // Caseboard tab, four or more means one ConexaoCaseboard, exactly one means a
                    // wrapped list, and any other count is rejected.
                    if (jObject.Count >= 4)
                    {
                        conexaoCaseboard = Serializador.DesserializarConexaoCaseboard(jObject);
                    }
                    else if (jObject.Count == 1)
                    {
                        // A list import replaces every saved Caseboard connection and saves the
                        // file at once, before the user confirms anything.
                        listaConexoes = Serializador.DesserializarListaConexoesCaseboard(jObject);
                        App.ConfiguracaoCaseboard.MinhasConexoesCaseboard = listaConexoes;
                        App.SalvarArquivoConfiguracao();
                        CarregaListaConexoesSalvas();
                        // The list is sorted default-first, so index 0 is the default when one
                        // exists. The selection handler loads it, and the fields are then loaded
                        // again from the default below.
                        lstMinhasConexoes.SelectedIndex = 0;
                        conexaoCaseboard = App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.FirstOrDefault(x => x.Default);
                    }
                    else
                    {
                        throw new Exception(Lang.Message("Arquivo_invalido"));
                    }
                    // A single-connection import only fills the fields. It is stored only on
                    // Salvar, which replaces the entry named in NomeConexaoEdicao when one is
                    // selected, or asks for a new name otherwise.
                    CarregarConexoesCaseboardNosControles(conexaoCaseboard);
                    break;

                case AbasConexao.Licenca:
                    // On the other tabs, exactly eight top-level properties are required for a
                    // single Conexao.
                    if (jObject.Count != 8)
                    {
                        throw new Exception(Lang.Message("Arquivo_invalido"));
                    }
                    conexao = Serializador.DesserializarConexao(jObject);
                    CarregarConexaoLicencasNosControles(conexao);
                    break;

                case AbasConexao.Simba:
                    if (jObject.Count != 8)
                    {
                        throw new Exception(Lang.Message("Arquivo_invalido"));
                    }
                    conexao = Serializador.DesserializarConexao(jObject);
                    CarregarConexaoSimbaNosControles(conexao);
                    break;

                case AbasConexao.Sittel:
                    if (jObject.Count != 8)
                    {
                        throw new Exception(Lang.Message("Arquivo_invalido"));
                    }
                    conexao = Serializador.DesserializarConexao(jObject);
                    CarregarConexaoSittelNosControles(conexao);
                    break;
            }

            // Every successful import leaves the window in edit mode for the active tab, so the
            // imported values can be reviewed and then saved or cancelled.
            this.AtivaControles();
            this.BotoesEmEdicao();
            if (abrindoArquivoExterno)
            {
                this.ArquivoAberto = string.Empty;
            }
        }

        private void ExportarListaConexoesCaseboard(ObservableCollection<ConexaoCaseboard> conexoesCaseboard)
        {
            try
            {
                // Serialization happens before the dialog, so a serialization error is reported
                // even if the user would have cancelled. A cancel returns without writing any
                // file.
                string conexoes = Serializador.SerializarListaConexoesCaseboard(conexoesCaseboard).ToString();
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = Lang.Label("Arquivo_de_Banco_de_Dados_Caseboard") + "|*.cbc;";
                dialog.AddExtension = true;
                dialog.DefaultExt = ".cbc";
                var result = dialog.ShowDialog();

                if (result != true)
                    return;

                // The export is encrypted with the same key that ImportarConexaoCaseboard uses to
                // decrypt. Any exception is rethrown with a localized prefix, for the caller's
                // catch to show.
                string criptografado = Crypto4sec.Cifrar(conexoes, "CHAVE_DE_CRIPTOGRAFIA_AQUI");
                File.WriteAllText(dialog.FileName, criptografado);
            }
            catch (Exception ex)
            {
                throw new Exception(Lang.Label("Arquivo_de_Banco_de_Dados_incorreto_ou_danificado") + " : \n" + ex.Message);
            }
        }

        private void ExportarConexaoCaseboard(ConexaoCaseboard conexao)
        {
            try
            {
                // Same flow as the list export, for one ConexaoCaseboard. The resulting file is
                // the shape that the import's four-or-more-property branch accepts.
                string conexoes = Serializador.SerializarConexaoCaseboard(conexao).ToString();
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = Lang.Label("Arquivo_de_Banco_de_Dados_Caseboard") + "|*.cbc;";
                dialog.AddExtension = true;
                dialog.DefaultExt = ".cbc";
                var result = dialog.ShowDialog();

                if (result != true)
                    return;

                string criptografado = Crypto4sec.Cifrar(conexoes, "CHAVE_DE_CRIPTOGRAFIA_AQUI");
                File.WriteAllText(dialog.FileName, criptografado);
            }
            catch (Exception ex)
            {
                throw new Exception(Lang.Label("Arquivo_de_Banco_de_Dados_incorreto_ou_danificado") + " : \n" + ex.Message);
            }
        }

        private void ExportarConexao(Conexao conexao)
        {
            try
            {
                // Same flow for a single Conexao. This is the eight-property shape that imports on
                // the license, Simba and Sittel tabs expect.
                string conexoes = Serializador.SerializarConexao(conexao).ToString();
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = Lang.Label("Arquivo_de_Banco_de_Dados_Caseboard") + "|*.cbc;";
                dialog.AddExtension = true;
                dialog.DefaultExt = ".cbc";
                var result = dialog.ShowDialog();

                if (result != true)
                    return;

                string criptografado = Crypto4sec.Cifrar(conexoes, "CHAVE_DE_CRIPTOGRAFIA_AQUI");
                File.WriteAllText(dialog.FileName, criptografado);
            }
            catch (Exception ex)
            {
                throw new Exception(Lang.Label("Arquivo_de_Banco_de_Dados_incorreto_ou_danificado") + " " + ex.Message);
            }
        }
        #endregion

        #region Método usados para alterar a configuração localmente na aba "Caseboard"
        /// <summary>
        /// Carrega lista de conexões para os registradas no arquivo de configuração.
        /// </summary>
        private void CarregaListaConexoesSalvas()
        {
            // Rebuilds the list from the configuration, which also drops the current selection.
            // Any on a null collection throws, so callers must ensure MinhasConexoesCaseboard
            // exists.
            lstMinhasConexoes.Items.Clear();
            if (App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Any())
            {
                // The default entry comes first, then the rest by name. Index 0 is therefore the
                // default whenever one is marked.
                foreach (var conexao in App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.OrderByDescending(x => x.Default).ThenBy(y => y.NomeConexao))
                {
                    ListViewItem item = new ListViewItem();
                    item.Content = conexao.NomeConexao;
                    item.Style = this.Resources["MaterialDesignListBoxItem"] as Style;
                    if (conexao.Default)
                    {
                        item.Foreground = Brushes.CadetBlue;
                        item.FontWeight = FontWeights.Bold;
                    }
                    item.ContextMenu = this.FindResource("ItemContextMenu") as ContextMenu;
                    lstMinhasConexoes.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Salva uma nova conexão no arquivo de configurações local e atualiza a lista.
        /// </summary>
        private void SalvarEAtualizarListaConexões(string nomeConexao, bool isDefault)
        {
            // Builds a new entry from the fields with the given name and Default flag, creates the
            // collection if it is null, appends the entry, saves, rebuilds the list and refreshes
            // the connections. Errors are shown here instead of propagating.
            try
            {
                ConexaoCaseboard conexao = new ConexaoCaseboard();
                conexao.NomeConexao = nomeConexao;
                conexao.Default = isDefault;
                this.CarregaConexaoCaseboardComControles(conexao);

                if (App.ConfiguracaoCaseboard.MinhasConexoesCaseboard == null)
                {
                    App.ConfiguracaoCaseboard.MinhasConexoesCaseboard = new ObservableCollection<ConexaoCaseboard>();
                }
                App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Add(conexao);

                App.SalvarArquivoConfiguracao();
                CarregaListaConexoesSalvas();
                App.AtualizarConexoes();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"));
            }
        }

        /// <summary>
        /// Renomeia uma conexão no arquivo de configuração e atualiza a lista.
        /// </summary>
        private void RenomeiaConexao()
        {
            // The selected item is cast without a null check, so callers must ensure an item is
            // selected.
            string nomeConexao = ((ListViewItem)(this.lstMinhasConexoes.SelectedItem)).Content.ToString();

            string novoNomeConexao = string.Empty;
            // The dialog reopens while the name is empty, and a cancel ends the rename with no
            // change.
            while (string.IsNullOrEmpty(novoNomeConexao))
            {
                NomeNovaConexao nomeNovaConexao = new NomeNovaConexao();
                nomeNovaConexao.Owner = this;
                nomeNovaConexao.ShowDialog();
                novoNomeConexao = nomeNovaConexao.NomeConexao;

                //Adicionado para resolver o bug que o pessoal encontrou que estava gerando log ao cancelar a janela ja que passava um nome vazio.
                if (nomeNovaConexao.DialogResult == false)
                    return;
            }

            // Aviso de confirmação de que será efetivado a alteração no nome da conexão.
            if (CbMessageBox.Show(Lang.Message("Confirma_a_alteracao_no_nome_da_conexao_de_P0_para_P1", new object[] { nomeConexao, novoNomeConexao })
                , Lang.Label("Nome_para_Conexao")
                , MessageBoxBotao.Confirmacao
                , MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
            {
                // Caso não exista uma conexão com o novo nome, efetiva a alteração.
                if (App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Where(x => x.NomeConexao == novoNomeConexao).Count() == 0)
                {
                    foreach (ConexaoCaseboard conexao in App.ConfiguracaoCaseboard.MinhasConexoesCaseboard)
                    {
                        if (conexao.NomeConexao == nomeConexao)
                        {
                            conexao.NomeConexao = novoNomeConexao;
                            break;
                        }
                    }
                    // The file is saved here, and SalvarEAtualizarModelo saves it again before
                    // refreshing the model. Renaming to the current name finds the entry itself
                    // and is refused as a duplicate.
                    App.SalvarArquivoConfiguracao();
                    this.SalvarEAtualizarModelo();
                    CarregaListaConexoesSalvas();
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Ja_existe_uma_conexao_com_o_mesmo_nome."), Lang.Label("Nome_para_Conexao"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                }
            }
        }

        /// <summary>
        /// Efetiva a conexão como "primária/padrão" na aplicação.
        /// </summary>
        private void DefineConexaoComoDefault()
        {
            // The old default name is read before any change, for the audit message.
            try
            {
                string nomeConexaoPadraoAntiga = App.ConfiguracaoCaseboard.Conexao.NomeConexao;
                string nomeConexaoDefault = ((ListViewItem)(this.lstMinhasConexoes.SelectedItem)).Content.ToString();
                if (CbMessageBox.Show(Lang.Message("Definir_a_conexao_P0_como_padrao", new object[] { nomeConexaoDefault }),
                                      Lang.Label("Nome_para_Conexao"),
                                      MessageBoxBotao.Confirmacao,
                                      MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    // The stored values of the chosen entry must connect to both databases before
                    // anything changes. A failed test shows a message and leaves the defaults as
                    // they were.
                    if (TestarConexaoLista(nomeConexaoDefault, false))
                    {
                        // Each entry with the chosen name becomes Default and every other entry is
                        // cleared. Because names are kept unique on save and rename, this leaves
                        // one default.
                        foreach (ConexaoCaseboard conexao in App.ConfiguracaoCaseboard.MinhasConexoesCaseboard)
                        {
                            if (conexao.NomeConexao == nomeConexaoDefault)
                            {
                                conexao.Default = true;
                            }
                            else
                            {
                                conexao.Default = false;
                            }
                        }

                        // The active connection receives the new default's Análise and Histórico
                        // objects, and the Análise and Histórico DBHelpers are recreated from them
                        // so the new databases are used without a restart.
                        App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise = 
                            App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Where(c => c.Default).FirstOrDefault().ConexaoServidorAnalise;
                        App.ConfiguracaoCaseboard.Conexao.ConexaoServidorHistorico = 
                            App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Where(c => c.Default).FirstOrDefault().ConexaoServidorHistorico;

                        App.DBHelpers[TipoConexao.Analise] = new DBHelper(App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise);
                        App.DBHelpers[TipoConexao.Historico] = new DBHelper(App.ConfiguracaoCaseboard.Conexao.ConexaoServidorHistorico);

                        App.SalvarArquivoConfiguracao();
                        this.SalvarEAtualizarModelo();
                        CarregaListaConexoesSalvas();

                        // Each temporary database is validated against the new connection, and the
                        // configuration is saved again afterwards.
                        foreach (BancoTemporario b in App.ConfiguracaoCaseboard.BancosTemporarios)
                        {
                            BancoTemporarioHelper.ValidarBancoTemporario(b, false);
                        }
                        App.SalvarArquivoConfiguracao();

                        if (App.UsuarioLogado != null)
                        {
                            LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, null, Lang.Label("Conexao"), Lang.Label("Alterar"), Lang.Message($"Alteracao_de_conexao_Caseboard_p0_para_P1", new object[] {nomeConexaoPadraoAntiga, nomeConexaoDefault}),
                                Convert.ToInt32(Ferramenta.AbaConexao), Lang.Label("Sucesso"), App.IPMaquina, "", App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                        }
                    }
                    else
                    {
                        CbMessageBox.Show(Lang.Message("Teste_de_conexao_falhou")
                            , Lang.Message("Teste_de_conexao_com_o_Banco_de_Dados_P0_P1.", new object[] { Lang.Label("Caseboard"), nomeConexaoDefault }));
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is not shown to the user here. It is recorded in the audit log only
                // when a user is logged in, and otherwise it is lost.
                if (App.UsuarioLogado != null)
                {
                    LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, null, Lang.Label("Conexao"), Lang.Label("Alterar"), Lang.Message("Erro_ao_realizar_a_alteracao_de_conexao_Caseboard"),
                        Convert.ToInt32(Ferramenta.AbaConexao), Lang.Label("Erro"), App.IPMaquina, ex.Message, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                }
            }
        }

        /// <summary>
        /// Cria uma duplicata da conexão para alterações propostas, após isso já salva no arquivo de configuração e atualiza a lista.
        /// </summary>
        private void DuplicaConexao()
        {
            // The copy gets a free name from GetNomeConexaoRecursivo and is never the default. Its
            // Análise and Histórico come from the source entry found by the selected name. The
            // file is saved twice, once directly and once through SalvarEAtualizarModelo.
            string nomeConexao = ((ListViewItem)(this.lstMinhasConexoes.SelectedItem)).Content.ToString();
            ConexaoCaseboard conexao = new ConexaoCaseboard();
            conexao.NomeConexao = this.GetNomeConexaoRecursivo(nomeConexao);
            conexao.Default = false;
            conexao.ConexaoServidorAnalise = 
                App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Where(c => c.NomeConexao == nomeConexao).FirstOrDefault().ConexaoServidorAnalise;
            conexao.ConexaoServidorHistorico = 
                App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Where(c => c.NomeConexao == nomeConexao).FirstOrDefault().ConexaoServidorHistorico;

            App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Add(conexao);
            App.SalvarArquivoConfiguracao();
            this.SalvarEAtualizarModelo();
            CarregaListaConexoesSalvas();
        }

        /// <summary>
        /// Exclui uma conexão do arquivo de configuração e atualiza a aba de conexão e a lista.
        /// </summary>
        private bool ExcluirConexaoLista()
        {
            // Asks for confirmation, refuses the default entry by throwing, then removes the
            // entry, saves and rebuilds the list. It returns true only when an entry was removed.
            string nomeConexao = ((ListViewItem)(this.lstMinhasConexoes.SelectedItem)).Content.ToString();
            if (CbMessageBox.Show(Lang.Message("Confirma_a_EXCLUSAO_da_conexao_P0", new object[] { nomeConexao }), Lang.Label("Exclusao_de_conexao"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
            {
                var configToRemove = App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Where(x => x.NomeConexao == nomeConexao).FirstOrDefault();

                if (configToRemove.Default)
                {
                    throw new Exception(Lang.Message("Você_esta_tentando_excluir_uma_conexao_padrao..."));
                }

                App.ConfiguracaoCaseboard.MinhasConexoesCaseboard.Remove(configToRemove);
                App.SalvarArquivoConfiguracao();
                this.CarregaListaConexoesSalvas();
                return true;
            }
            return false;
        }
        #endregion
    }
}
