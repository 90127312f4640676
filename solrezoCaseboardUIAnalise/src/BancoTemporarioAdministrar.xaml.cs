/*
 * A WPF window for keeping a list of temporary database files. The list lives in
 * App.ConfiguracaoCaseboard.BancosTemporarios and is written out with
 * App.SalvarArquivoConfiguracao after each change. On load it builds a ribbon tab whose buttons
 * fire the static routed commands. It then drops entries whose file no longer exists, binds the
 * rest to dgConexoes sorted by ID, and selects the first one. Selecting a row fills the entity and
 * link grids and their totals from BancoTemporarioBO.GetSumario. The command handlers create, add,
 * rename, remove and delete entries. Each edits the window's BancosTemporarios collection, saves
 * the configuration and rebinds the grid.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Microsoft.Win32;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para BancoTemporarioAdministrar.xaml
    /// </summary>
    public partial class BancoTemporarioAdministrar : ChromelessWindow
    {
        /// <summary>
        /// Static commands, shared by every instance of the window. CarregarEventosRoteados binds
        /// them to this window's handlers, and the ribbon buttons built in PreencherAbasERibbons
        /// invoke them.
        /// </summary>
        public static RoutedCommand btnNovo = new RoutedCommand();
        public static RoutedCommand btnAdicionar = new RoutedCommand();
        public static RoutedCommand btnRenomear = new RoutedCommand();
        public static RoutedCommand btnRemover = new RoutedCommand();
        public static RoutedCommand btnExcluir = new RoutedCommand();
        public static RoutedCommand btnSincronizar = new RoutedCommand();

        /// <summary>
        /// The window's working copy of the list. CarregarBancosTemporarios rebuilds it from the
        /// configuration. New, Add and Remove/Delete assign it back to
        /// App.ConfiguracaoCaseboard.BancosTemporarios before saving.
        /// </summary>
        private ObservableCollection<BancoTemporario> BancosTemporarios = new ObservableCollection<BancoTemporario>();
        public OpcoesCheckin OpcoesSincronizacao { get; set; }
  
        #region Variáveis e Propriedades

        private Usuario UsuarioLogado = App.UsuarioLogado;
        private ConexaoCaseboard ConexaoBancoCaseboard = App.ConfiguracaoCaseboard.Conexao;
        /// <summary>
        /// Reads and writes the base window's Title, so setting it changes the caption directly.
        /// </summary>
        public string TituloJanela { get { return base.Title; } set { base.Title = value; } }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Computed again on every read from the current CorJanela, so it follows later changes to
        /// that brush.
        /// </summary>
        public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }

        #endregion

        #region Construtor
        /// <summary>
        /// Filled by PreencherAbasERibbons when the window loads, then handed to the ribbon
        /// control.
        /// </summary>
        List<Aba> abas = new List<Aba>();

        public BancoTemporarioAdministrar()
        {
            InitializeComponent();
            // Binds the commands right after the XAML is built, so the ribbon buttons created
            // later find handlers on this window.
            CarregarEventosRoteados();

            TituloJanela = Lang.Label("Banco_Temporario");
            // IconeJanela and Topo are resource keys. ChromelessWindow_Loaded uses them to look up
            // the ribbon's icon and header image, so they must be set before Loaded fires.
            IconeJanela = "BancoTemporario";
            Topo = "Topo_Banco_Temporario";
            // The 'as' cast yields null if the resource is missing or is not a SolidColorBrush.
            CorJanela = App.Current.Resources["CorBancoTemporario"] as SolidColorBrush;
            this.Background = CorJanela;
            sbStatusBar.Background = CorJanela;
        }

        private void CarregarEventosRoteados()
        {
            CommandBindings.Add(new CommandBinding(btnNovo, btnNovo_Executed));
            CommandBindings.Add(new CommandBinding(btnAdicionar, btnAdicionar_Executed));
            CommandBindings.Add(new CommandBinding(btnRenomear, btnRenomear_Executed));
            CommandBindings.Add(new CommandBinding(btnRemover, btnRemover_Executed));
            CommandBindings.Add(new CommandBinding(btnExcluir, btnExcluir_Executed));
            CommandBindings.Add(new CommandBinding(btnSincronizar, btnSincronizar_Executed));
        }

        #endregion

        #region Métodos

        private void PreencherAbasERibbons()
        {
            #region Consulta box

            // One tab holds every file button. Each CriarBotao call gets an image key, a group
            // label, a caption and the routed command it fires.
            Aba abaConsultaBox = new Aba(Lang.Label(""), false, false, "");

            BotaoRibbonHelper.CriarBotao(abaConsultaBox, "Novo", Lang.Label("Arquivo"), Lang.Label("Novo"), btnNovo);
            BotaoRibbonHelper.CriarBotao(abaConsultaBox, "Adicionar_Arquivo", Lang.Label("Arquivo"), Lang.Label("Adicionar"), btnAdicionar);
            BotaoRibbonHelper.CriarBotao(abaConsultaBox, "Renomear", Lang.Label("Arquivo"), Lang.Label("Renomear"), btnRenomear);
            BotaoRibbonHelper.CriarBotao(abaConsultaBox, "Banco_Excluir_Dados", Lang.Label("Arquivo"), Lang.Label("Remover_da_Lista_ML"), btnRemover);
            BotaoRibbonHelper.CriarBotao(abaConsultaBox, "Excluir", Lang.Label("Arquivo"), Lang.Label("Remover_e_Excluir_Arquivo_ML"), btnExcluir);

            BotaoRibbonHelper.CriarSeparador(abaConsultaBox);

            #endregion

            abas.Add(abaConsultaBox);
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The tabs must be filled before the ribbon control is built from the abas list.
                PreencherAbasERibbons();

                UCRibbonAreaAbas _ucRibbon = new UCRibbonAreaAbas(abas)
                {
                    CorJanela = this.CorJanela,
                    ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                    ImagemBackground = Application.Current.Resources[Topo] as ImageSource
                };

                borderTopo.Child = _ucRibbon;

                // Loads the list last. Its selection of row 0 fires dgConexoes_SelectionChanged,
                // which fills the summary grids.
                CarregarBancosTemporarios();
            }
            catch (Exception ex)
            {
                // Any failure while building the ribbon or loading the list is shown as a message,
                // and the window stays open.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void dgConexoes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Checks ItemsSource and the selected item first. Rebinding the grid to null can
                // raise this event with nothing selected, and that must not query a summary.
                if (dgConexoes.ItemsSource != null)
                {
                    BancoTemporario banco = dgConexoes.SelectedItem as BancoTemporario;

                    if (banco != null)
                    {
                        // The summary holds both kinds of model object. It is split by the runtime
                        // type of ObjetoModelo, and each part is sorted by display name.
                        var sumario = BancoTemporarioBO.GetSumario(App.Modelo, banco);
                        dtgEntidades.ItemsSource = sumario.Where(x => x.ObjetoModelo is EntidadeModelo).OrderBy(x => x.NomeExibicao).ToList();
                        dtgLigacoes.ItemsSource = sumario.Where(x => x.ObjetoModelo is LigacaoModelo).OrderBy(x => x.NomeExibicao).ToList();
                        // Totals add up Quantidade, not the row count. For example, two entity
                        // rows with 3 and 5 show "8".
                        tbTotalEntidades.Text = sumario.Where(x => x.ObjetoModelo is EntidadeModelo).Sum(x => x.Quantidade).ToString();
                        tbTotalLigacoes.Text = sumario.Where(x => x.ObjetoModelo is LigacaoModelo).Sum(x => x.Quantidade).ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure, the grids and totals are reset so they don't keep the previous
                // database's summary.
                dtgEntidades.ItemsSource = null;
                dtgLigacoes.ItemsSource = null;
                tbTotalEntidades.Text = "0";
                tbTotalLigacoes.Text = "0";
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void CarregarBancosTemporarios()
        {
                // A configuration with no list yet gets an empty one, so the loop and Any() calls
                // below never see null.
                if (App.ConfiguracaoCaseboard.BancosTemporarios == null)
                {
                    App.ConfiguracaoCaseboard.BancosTemporarios = new ObservableCollection<BancoTemporario>();
                }

                bool salvar = false;
                // Iterates over a ToList snapshot because entries are removed from the same
                // collection inside the loop. Removing from a collection while enumerating it
                // directly throws.
                foreach (BancoTemporario banco in App.ConfiguracaoCaseboard.BancosTemporarios.ToList())
                {
                    // Entries whose file is gone from disk are dropped from the saved list.
                    if (!File.Exists(banco.Path))
                    {
                        App.ConfiguracaoCaseboard.BancosTemporarios.Remove(banco);
                        salvar = true;
                    }

                    BancoTemporarioHelper.ValidarBancoTemporario(banco, false);
                }

                // The configuration is written only when at least one entry was pruned.
                if (salvar)
                {
                    App.SalvarArquivoConfiguracao();
                }

                BancosTemporarios = new ObservableCollection<BancoTemporario>(App.ConfiguracaoCaseboard.BancosTemporarios.OrderBy(x => x.ID));

                // The grid is bound to an ordered LINQ result, which raises no change
                // notifications. Every change to the list is therefore followed by clearing
                // ItemsSource and binding a fresh ordered query.
                dgConexoes.ItemsSource = null;
                if (BancosTemporarios.Any())
                {
                    dgConexoes.ItemsSource = BancosTemporarios.OrderBy(x => x.ID);
                }

            if (App.ConfiguracaoCaseboard.BancosTemporarios.Any())
            {
                // Selecting row 0 triggers dgConexoes_SelectionChanged, which loads that
                // database's summary. With no entries, no selection event fills the summary, so
                // the grids are cleared by hand.
                dgConexoes.SelectedIndex = 0;
            }
            else
            {
                dtgEntidades.ItemsSource = null;
                dtgLigacoes.ItemsSource = null;
                tbTotalEntidades.Text = "0";
                tbTotalLigacoes.Text = "0";
            }
        }

        #endregion

        #region Ribbon (clik nos botões)

        private void btnNovo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // A save dialog is used because this creates a new file at the chosen path.
                SaveFileDialog openFileDialog = new SaveFileDialog();
                openFileDialog.Filter = Lang.Label("Arquivo_de_Banco_de_Dados_Temporario_Caseboard");
                openFileDialog.AddExtension = true;
                openFileDialog.DefaultExt = "*.cbbt";

                if (openFileDialog.ShowDialog() != true)
                {
                    return;
                }

                string caminhoBanco = openFileDialog.FileName;

                // Creates an empty SQLite file. The tables are added below by AplicarTabelas.
                System.Data.SQLite.SQLiteConnection.CreateFile(caminhoBanco);

                FileInfo fileInfo = new FileInfo(caminhoBanco);

                using (new WaitCursor(TipoCursor.BancoDeDados))
                {
                    #region Gera Banco Temporario

                    // The next ID is one past the current maximum, or 1 when the list is empty.
                    // For example, IDs 1 and 3 give 4. The origin GUID and model version come from
                    // the model loaded in App.Modelo.
                    BancoTemporario banco = new BancoTemporario
                    {
                        ID = BancosTemporarios.Any() == false ? 1 : (BancosTemporarios.Max(x => x.ID)) + 1,
                        Nome = Path.GetFileNameWithoutExtension(fileInfo.Name),
                        Path = fileInfo.FullName,
                        DataCriacao = DateTime.Now,
                        DataUltimoCheckin = null,
                        DataUltimaSincronizacao = null,
                        VersaoModelo = App.Modelo.Versao.ToString(),
                        GuidBancoOrigem = App.Modelo.GuID.ToString(),
                    };

                    BancoTemporarioBO.AplicarTabelas(banco, App.Modelo);

                    // Read only after AplicarTabelas has built the tables in the new file, since
                    // GetGuidBanco takes the GUID from the database itself.
                    banco.GuidBanco = BancoTemporarioBO.GetGuidBanco(banco);

                    BancosTemporarios.Add(banco);
                    // Puts the local collection back into the configuration, so the save writes
                    // the list that includes the new entry.
                    App.ConfiguracaoCaseboard.BancosTemporarios = BancosTemporarios;
                    App.SalvarArquivoConfiguracao();

                    dgConexoes.ItemsSource = null;
                    dgConexoes.ItemsSource = (BancosTemporarios.OrderBy(x => x.ID));

                    #endregion
                }
            }
            catch(Exception ex)
            {
                // Any failure, including one from the dialog or file creation, shows only a
                // generic message. The exception text goes to the console.
                Console.WriteLine(ex.Message);

                CbMessageBox.Show(Lang.Message("Nao_foi_possivel_gerar_o_arquivo_de_Banco_de_Dados_Temporario"));
            }
        }

        private void btnAdicionar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = Lang.Label("Arquivo_de_Banco_de_Dados_Temporario_Caseboard");
                openFileDialog.AddExtension = true;
                openFileDialog.DefaultExt = "*.cbbt";
                if (openFileDialog.ShowDialog() != true)
                {
                    return;
                }

                // The entry is built from the file itself. Its creation time becomes DataCriacao,
                // and the origin GUID, model version and database GUID are read from its contents.
                FileInfo fileInfo = new FileInfo(openFileDialog.FileName);

                using (new WaitCursor(TipoCursor.BancoDeDados))
                {
                    BancoTemporario banco = new BancoTemporario
                    {
                        ID = BancosTemporarios.Any() == false ? 1 : (BancosTemporarios.Max(x => x.ID)) + 1,
                        Nome = Path.GetFileNameWithoutExtension(fileInfo.Name),
                        Path = fileInfo.FullName,
                        DataCriacao = fileInfo.CreationTime
                    };
                    banco.GuidBancoOrigem = BancoTemporarioBO.GetGuidBancoOrigem(banco);
                    banco.VersaoModelo = BancoTemporarioBO.GetVersaoModelo(banco);
                    banco.GuidBanco = BancoTemporarioBO.GetGuidBanco(banco);

                    // The validation is called here with true, while the startup load calls it
                    // with false. A file that fails it is not added.
                    if (!BancoTemporarioHelper.ValidarBancoTemporario(banco, true))
                    {
                        return;
                    }

                    // Duplicates are found by exact string comparison of the full path. This check
                    // runs after the file has been read, so a file that can't be read reports the
                    // format error rather than the duplicate message.
                    if (App.ConfiguracaoCaseboard.BancosTemporarios.Any(x => x.Path == banco.Path))
                    {
                        CbMessageBox.Show(Lang.Message("O_arquivo_informado_ja_esta_na_lista_de_Bancos_Temporario"));
                        return;
                    }

                    BancosTemporarios.Add(banco);
                    App.ConfiguracaoCaseboard.BancosTemporarios = BancosTemporarios;
                    App.SalvarArquivoConfiguracao();

                    dgConexoes.ItemsSource = null;
                    dgConexoes.ItemsSource = (BancosTemporarios.OrderBy(x => x.ID));
                }
            }
            catch(Exception)
            {
                // Any exception while reading or adding the file is reported as a file with wrong
                // or non-standard data.
                CbMessageBox.Show(Lang.Message("Arquivo_com_dados_incorretos_ou_fora_dos_padroes_Caseboard"));
            }
        }

        private void btnRenomear_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (dgConexoes.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), Lang.Label("Banco_Temporario"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }

                var bancoSelecionado = dgConexoes.SelectedItem as BancoTemporario;

                // Shows an input box prefilled with the current name and returns the button
                // pressed together with the entered text.
                var (resultado, valor) = CbInserirParametro.Show(bancoSelecionado.Nome, Lang.Label("Nome"), Lang.Label("Banco_Temporario"));

                // Nothing happens unless the user confirms and the name actually changed.
                if (resultado == MessageBoxResult.OK && bancoSelecionado.Nome != valor)
                {
                    FileInfo info = new FileInfo(bancoSelecionado.Path);

                    // When the file is missing, the rename does nothing and shows no message.
                    if (info.Exists)
                    {
                        // Keeps the original folder and extension and replaces only the base name.
                        // For example, C:\x\a.cbbt renamed to b becomes C:\x\b.cbbt.
                        string novoCaminho = Path.Combine(info.DirectoryName, valor + info.Extension);

                        info.MoveTo(novoCaminho);

                        bancoSelecionado.Nome = valor;
                        // After MoveTo, the FileInfo points to the new location, so FullName is
                        // the renamed path.
                        bancoSelecionado.Path = info.FullName;

                        App.SalvarArquivoConfiguracao();

                        dgConexoes.ItemsSource = null;

                        if (BancosTemporarios.Any())
                        {
                            dgConexoes.ItemsSource = BancosTemporarios.OrderBy(x => x.ID);
                        }
                    }
                }
            }
            catch(Exception)
            {
                // A failed move, for example because a file with the new name exists, leaves the
                // entry's name and path unchanged, since they are only updated after MoveTo
                // succeeds.
                CbMessageBox.Show(Lang.Message("Algo_deu_errado_Nao_foi_possivel_renomear_o_arquivo"), Lang.Label("Banco_Temporario"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        private void btnRemover_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (dgConexoes.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), Lang.Label("Banco_Temporario"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }

                var bancoselecionado = dgConexoes.SelectedItem as BancoTemporario;
                if (CbMessageBox.Show(Lang.Message("Confirma_a_remocao_do_Banco_de_Dados_Temporario_da_lista"),
                    Lang.Label("Banco_Temporario"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    // Removes the entry from the list only. The database file stays on disk.
                    BancosTemporarios.Remove(bancoselecionado);
                    App.ConfiguracaoCaseboard.BancosTemporarios = BancosTemporarios;
                    App.SalvarArquivoConfiguracao();

                    dgConexoes.ItemsSource = null;
                    if (BancosTemporarios.Any())
                    {
                        dgConexoes.ItemsSource = BancosTemporarios.OrderBy(x => x.ID);
                    }

                    if (App.ConfiguracaoCaseboard.BancosTemporarios.Any())
                    {
                        // Selecting the first remaining row reloads the summary through
                        // dgConexoes_SelectionChanged. When the list is now empty, the summary is
                        // cleared here instead.
                        dgConexoes.SelectedIndex = 0;     
                    }
                    else
                    {
                        dtgEntidades.ItemsSource = null;
                        dtgLigacoes.ItemsSource = null;
                        tbTotalEntidades.Text = "0";
                        tbTotalLigacoes.Text = "0";
                    }
                }
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnExcluir_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // This check runs before the try block, so it is not covered by the deletion error
            // message.
            if (dgConexoes.SelectedItem == null)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), Lang.Label("Banco_Temporario"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                return;
            }

            try
            {
                if (CbMessageBox.Show(Lang.Message("Confirma_a_exclusao_definitiva_do_arquivo_de_Banco_de_Dados_Temporario"),
                    Lang.Label("Banco_Temporario"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    var bancoselecionado = dgConexoes.SelectedItem as BancoTemporario;

                    // Deletes the file only when it exists. An entry whose file is already gone is
                    // still removed from the list.
                    if (File.Exists(bancoselecionado.Path))
                    {
                        File.Delete(bancoselecionado.Path);
                    }

                    // Runs only after the deletion succeeded. If File.Delete throws, the entry
                    // stays in the list and the catch block shows its message.
                    BancosTemporarios.Remove(bancoselecionado);
                    App.ConfiguracaoCaseboard.BancosTemporarios = BancosTemporarios;
                    App.SalvarArquivoConfiguracao();

                    dgConexoes.ItemsSource = null;
                    if (BancosTemporarios.Any())
                    {
                        dgConexoes.ItemsSource = BancosTemporarios.OrderBy(x => x.ID);
                    }

                    if (App.ConfiguracaoCaseboard.BancosTemporarios.Any())
                    {
                        dgConexoes.SelectedIndex = 0;
                    }
                    else
                    {
                        dtgEntidades.ItemsSource = null;
                        dtgLigacoes.ItemsSource = null;
                        tbTotalEntidades.Text = "0";
                        tbTotalLigacoes.Text = "0";
                    }
                }
            }
            catch(Exception)
            {
                CbMessageBox.Show(Lang.Message("Nao_foi_possivel_exluir_o_banco_de_dados"));
            }
        }

        private void btnSincronizar_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }

        #endregion
    }
}
