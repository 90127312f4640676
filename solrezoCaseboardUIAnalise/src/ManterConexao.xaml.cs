using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para ManterConexao.xaml
    /// </summary>
    public partial class ManterConexao : ChromelessWindow
    {
        #region Propriedades e Atributos

        /// <summary>
        /// The caller reads this result after ShowDialog returns true. The editing constructor sets
        /// it; otherwise btnGravarConexao_Click creates it on the first save and replaces its
        /// Conexao on every save.
        /// </summary>
        public ConfiguracaoBaseIntegrada Configuracao { get; set; }
        /// <summary>
        /// The backing collection for cbProviders, rebuilt on each CarregaProvedores call. Lookups
        /// elsewhere cast cbProviders.ItemsSource back to this collection type, so ItemsSource has
        /// to stay an ObservableCollection&lt;ProvedorCombobox&gt;.
        /// </summary>
        private ObservableCollection<ProvedorCombobox> ListaProvedores { get; set; }
        /// <summary>
        /// Mirrors the provider chosen in cbProviders. It drives which controls the handlers enable
        /// and how the checkbox is labelled, and it becomes Conexao.Tipo whenever the form is read
        /// into a connection.
        /// </summary>
        private BancoDeDados BancoSelecionado { get; set; }
        /// <summary>
        /// These are instance commands. Each constructor adds its key gesture and a CommandBinding
        /// on this window, so the shortcuts work while focus is anywhere inside the dialog.
        /// </summary>
        public RoutedCommand comandoImportar = new RoutedCommand();
        public RoutedCommand comandoExportar = new RoutedCommand();

        /// <summary>
        /// The new-connection constructor: it builds the provider list and preselects PostgreSQL;
        /// no fields are filled.
        /// </summary>
        public ManterConexao()
        {
            InitializeComponent();
            CarregaProvedores();
            // First throws InvalidOperationException if no item has the Nome "PostgreSQL".
            // CarregaProvedores, just above, adds one with exactly that name.
            cbProviders.SelectedItem = ((ObservableCollection<ProvedorCombobox>)cbProviders.ItemsSource).First(p => p.Nome == "PostgreSQL");
            // BancoSelecionado is set explicitly so it matches the preselected provider before the
            // user changes anything.
            this.BancoSelecionado = BancoDeDados.Postgre;
            // vincular eventos de teclado
            comandoImportar.InputGestures.Add(new KeyGesture(Key.I, ModifierKeys.Control | ModifierKeys.Shift));
            // Binds the command to its handler. Without this binding the gesture added above would
            // do nothing.
            this.CommandBindings.Add(new CommandBinding(comandoImportar, comandoImportar_Executed));

            comandoExportar.InputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Control | ModifierKeys.Shift));
            this.CommandBindings.Add(new CommandBinding(comandoExportar, comandoExportar_Executed));
        }

        /// <summary>
        /// The editing constructor: it fills the controls from the stored connection and may query
        /// the server for schemas straight away.
        /// </summary>
        public ManterConexao(ConfiguracaoBaseIntegrada _configuracao)
        {
            InitializeComponent();
            CarregaProvedores();
            this.Configuracao = _configuracao;
            // BancoSelecionado is taken from the stored connection before the controls are filled,
            // because the schema step below and later handlers depend on it.
            this.BancoSelecionado = _configuracao.Conexao.Tipo;
            CarregaControlesComConexao(Configuracao.Conexao);
            // No schema list is loaded up front for Hive, Access and Impala. Every other provider
            // contacts the server here, and an exception from that call leaves the constructor,
            // since nothing here catches it.
            if (BancoSelecionado != BancoDeDados.Hive && BancoSelecionado != BancoDeDados.Access && BancoSelecionado != BancoDeDados.Impala )
            {
                this.cbSchema.ItemsSource = BasesIntegradasBO.GetSchemaBancos(_configuracao.Conexao);
            }
            // vincular eventos de teclado
            comandoImportar.InputGestures.Add(new KeyGesture(Key.I, ModifierKeys.Control | ModifierKeys.Shift));
            this.CommandBindings.Add(new CommandBinding(comandoImportar, comandoImportar_Executed));

            comandoExportar.InputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Control | ModifierKeys.Shift));
            this.CommandBindings.Add(new CommandBinding(comandoExportar, comandoExportar_Executed));
        }

        /// <summary>
        /// Evento para importar a conexão pelo atalho Ctrl+Shift+I
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comandoImportar_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The whole import (file dialog, decryption, parsing and filling the controls)
                // runs inside this try.
                ImportarConexao();
            }
            catch (Exception ex)
            {
                // Any failure shows only its message. The controls keep their previous values,
                // because CarregaControlesComConexao runs only after the file has been read and
                // deserialised.
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Evento para gerar o arquivo da conexão pelo atalho Ctrl+Shift+E
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comandoExportar_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Export reads the complete form, database and schema included, without testing
                // the connection first.
                var conexao = new Conexao();
                CarregaConexaoComControle(conexao);
                ExportarConexao(conexao);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region Eventos

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            // Returns false to the ShowDialog caller, leaving Configuracao as it was.
            DialogResult = false;
            this.Close();
        }

        private void btnGravarConexao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The save path reads the full form, requires a successful test and only then
                // stores the connection.
                var conexao = new Conexao();
                CarregaConexaoComControle(conexao);
                // TestarConexao is called without mostrarMensagem, so it shows no result box. On a
                // failed test the dialog simply stays open.
                if (!TestarConexao(conexao))
                {
                    return;
                }
                // In the new-connection flow Configuracao is still null at this point, so a fresh
                // configuration is created to hold the connection.
                if (Configuracao == null)
                {
                    Configuracao = new ConfiguracaoBaseIntegrada();
                }

                Configuracao.Conexao = conexao;
                // Setting DialogResult to true closes a window shown with ShowDialog and signals
                // the caller to read Configuracao.
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnTestar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A synchronous test that runs on the UI thread. btnValidarConexao_Click is the
                // background variant of the same flow.
                var conexao = new Conexao();
                //o comportamento do teste depende do combobox de banco de dados
                if (!string.IsNullOrEmpty(this.cbNomeBanco.Text))
                {
                    // With a database name present, the test covers the full connection, database
                    // and schema included, and nothing is listed afterwards.
                    CarregaConexaoComControle(conexao);
                    TestarConexao(conexao,true);
                }
                //se não tem base selecionada, o teste deve ir até listar as bases
                else
                {
                    //e deve ir até listar os schemas
                    CarregaConexaoComControleSemBancoDeDados(conexao);
                    // After a successful server-level test, the database list is loaded for every
                    // provider except SQLite and Access, which point at a single file chosen with
                    // btnArquivo.
                    if (TestarConexao(conexao, true) && conexao.Tipo != BancoDeDados.SQLite && conexao.Tipo!= BancoDeDados.Access)
                    {
                        CarregaConexoesNoCombobox(conexao);
                        // Teradata gets databases but no schema list here, unlike the async
                        // variant, which also skips Athena.
                        if (conexao.Tipo != BancoDeDados.Teradata)
                        {
                            this.cbSchema.ItemsSource = BasesIntegradasBO.GetSchemaBancos(conexao);
                        }
                    }
                }
            }
            catch 
            {
                // Every exception, including ones from listing databases or schemas, is replaced
                // by one generic failure message, so the exception text is not shown.
                CbMessageBox.Show(Lang.Message("Teste_de_conexao_falhou"));
            }
        }

        private void ckSegurancaIntegradaCaseboard_Changed(object sender, RoutedEventArgs e)
        {
            try
            {
                // IsChecked is a bool?; comparing it with true treats both null and false as
                // unchecked.
                var usarSegurancaIntegradaCaseboard = this.ckSegurancaIntegradaCaseboard.IsChecked;
                // Checking the box clears the typed user and password and hides the HTTP path
                // field. The fields that stay usable depend on the provider.
                if (usarSegurancaIntegradaCaseboard == true)
                {
                    this.tbUsuario.Text = string.Empty;
                    this.tbSenha.Password = string.Empty;
                    this.tbCaminhoHTTP.Visibility = Visibility.Collapsed;
                    // Spark keeps the user and password editable and disables only the port. This
                    // matches the label, which reads as a DSN option for Spark.
                    if (BancoSelecionado == BancoDeDados.Spark)
                    {
                        this.tbUsuario.IsEnabled = true;
                        this.tbSenha.IsEnabled = true;
                        this.tbPorta.IsEnabled = false;
                    }
                    else if (BancoSelecionado == BancoDeDados.Impala || BancoSelecionado == BancoDeDados.Athena)
                    {
                        this.tbUsuario.IsEnabled = false;
                        this.tbSenha.IsEnabled = false;
                        this.tbPorta.IsEnabled = false;
                    }
                    else
                    {
                        // For the remaining providers, integrated security disables only the
                        // credentials; the port stays editable.
                        this.tbUsuario.IsEnabled = false;
                        this.tbSenha.IsEnabled = false;
                        this.tbPorta.IsEnabled = true;
                    }
                }
                else
                {
                    // Unchecking re-enables all credential fields. The HTTP path field appears
                    // only for Spark.
                    this.tbUsuario.IsEnabled = true;
                    this.tbSenha.IsEnabled = true;
                    this.tbPorta.IsEnabled = true;
                    if (BancoSelecionado == BancoDeDados.Spark)
                    {

                        this.tbCaminhoHTTP.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.tbCaminhoHTTP.Visibility = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {

                CbMessageBox.Show(ex.Message);
            }
        }

        private void Controles_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        private void cbProviders_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A negative index means no item is selected, for example right after
                // CarregaProvedores resets ItemsSource. There is nothing to reconfigure then.
                if (this.cbProviders.SelectedIndex < 0)
                {
                    return;
                }
                // Clearing runs before BancoSelecionado changes, so no server, port, credentials
                // or database list from the previous provider carries over.
                LimparCampos();
                this.cbNomeBanco.SelectedIndex = -1;
                this.cbNomeBanco.ItemsSource = null;

                this.BancoSelecionado = ((ProvedorCombobox)this.cbProviders.SelectedItem).Tipo;
                // File-based providers: tbServidor holds the file path picked through btnArquivo.
                // It is narrowed to 240 to make room for the button, and port, user, database,
                // schema and the checkbox are disabled.
                if (this.BancoSelecionado == BancoDeDados.SQLite || this.BancoSelecionado == BancoDeDados.Access)
                {
                    //5 = SQLite
                    this.tbCaminhoHTTP.Visibility = Visibility.Collapsed;
                    this.tbPorta.IsEnabled = false;
                    this.tbUsuario.IsEnabled = false;
                    this.cbNomeBanco.IsEnabled = false;
                    this.cbSchema.IsEnabled = false;
                    this.ckSegurancaIntegradaCaseboard.IsEnabled = false;
                    this.ckSegurancaIntegradaCaseboard.Content = Lang.Label("Usar_Seguranca_Integrada");
                    this.tbServidor.Width = 240;
                    this.btnArquivo.Visibility = Visibility.Visible;
                }
                else if (this.BancoSelecionado == BancoDeDados.Spark)
                {
                    // IsChecked.Value throws InvalidOperationException when the checkbox is in its
                    // indeterminate (null) state.
                    bool isSel = ckSegurancaIntegradaCaseboard.IsChecked.Value;
                    // For Spark the checkbox acts as a DSN switch. With DSN off, the HTTP path and
                    // port are shown and enabled.
                    this.tbCaminhoHTTP.Visibility = (isSel ? Visibility.Collapsed : Visibility.Visible);
                    this.tbPorta.IsEnabled = !isSel;
                    this.tbUsuario.IsEnabled = true;
                    this.tbSenha.IsEnabled = true;
                    // Spark gets no database combobox; only schema selection stays enabled.
                    this.cbNomeBanco.IsEnabled = false;
                    this.cbSchema.IsEnabled = true;
                    this.ckSegurancaIntegradaCaseboard.IsEnabled = true;
                    this.ckSegurancaIntegradaCaseboard.Content = Lang.Label("Utilizar_DSN_Data_Source_Name");
                    this.tbServidor.Width = 270;
                    this.btnArquivo.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.tbCaminhoHTTP.Visibility = Visibility.Collapsed;
                    this.tbPorta.IsEnabled = true;
                    this.tbUsuario.IsEnabled = true;
                    this.cbNomeBanco.IsEnabled = true;
                    this.cbSchema.IsEnabled = true;
                    this.ckSegurancaIntegradaCaseboard.IsEnabled = true;
                    // Impala and Athena label the checkbox as a DSN option; every other provider
                    // here calls it integrated security.
                    this.ckSegurancaIntegradaCaseboard.Content = GetLabelCheckBoxSegurancaIntegrada();
                    this.tbServidor.Width = 270;
                    this.btnArquivo.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reloads dependent lists when the database selection changes. Unlike the test buttons, it
        /// does not test the connection first.
        /// </summary>
        private void cbNomeBanco_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var conexao = new Conexao();
                // With a database name present, only the schema list is refreshed for that
                // database. Teradata and Athena get none.
                if (!string.IsNullOrEmpty(this.cbNomeBanco.Text))
                {
                    this.CarregaConexaoComControle(conexao);
                    if (conexao.Tipo != BancoDeDados.Teradata && conexao.Tipo != BancoDeDados.Athena)
                    {
                        this.cbSchema.ItemsSource = BasesIntegradasBO.GetSchemaBancos(conexao);
                    }
                }
                else
                {
                    // Without a database, it lists the server's databases and then schemas at
                    // server level, skipping SQLite and Access, which have no database list.
                    this.CarregaConexaoComControleSemBancoDeDados(conexao);
                    if (conexao.Tipo != BancoDeDados.SQLite && conexao.Tipo != BancoDeDados.Access)
                    {
                        CarregaConexoesNoCombobox(conexao);
                        if (conexao.Tipo != BancoDeDados.Teradata && conexao.Tipo != BancoDeDados.Athena)
                        {
                            this.cbSchema.ItemsSource = BasesIntegradasBO.GetSchemaBancos(conexao);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnArquivo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FileInfo arquivo = null;
                // Access and SQLite use separate dialogs and separate allowed-extension sets. The
                // result is the same either way: a file path written into tbServidor.
                if (BancoSelecionado == BancoDeDados.Access)
                {
                    OpenFileDialog op = new OpenFileDialog
                    {
                        Filter = Lang.Label("Arquivo_de_Banco_de_Dados_Accesss"),
                        DefaultExt = ".accdb",
                        Multiselect = false
                    };

                    bool? result = op.ShowDialog();
                    // The expression result == true treats both cancel (false) and null as "no
                    // file chosen".
                    if (!(result == true))
                    {
                        return;
                    }
                    arquivo = new FileInfo(op.FileName);
                    // FileInfo.Extension keeps the case of the file name and != is an ordinal
                    // comparison, so "base.ACCDB" yields ".ACCDB" and is rejected.
                    if (arquivo.Extension != ".accdb" && arquivo.Extension != ".mdb")
                    {
                        CbMessageBox.Show(Lang.Message("Arquivo_invalido."));
                        return;
                    }

                }
                else
                {
                    OpenFileDialog op = new OpenFileDialog
                    {
                        Filter = Lang.Label("Arquivo_de_Banco_de_Dados_SQLite"),
                        DefaultExt = ".sqlite",
                        Multiselect = false
                    };

                    bool? result = op.ShowDialog();
                    if (!(result == true))
                    {
                        return;
                    }
                    arquivo = new FileInfo(op.FileName);
                    // Only the listed lowercase extensions are accepted for SQLite. For example,
                    // "dados.db3" passes and "dados.txt" shows the invalid-file message.
                    if (arquivo.Extension != ".db" && arquivo.Extension != ".db3" && arquivo.Extension != ".sqlite" && arquivo.Extension != ".sqlitedb" && arquivo.Extension != ".database" && arquivo.Extension != ".sql")
                    {
                        CbMessageBox.Show(Lang.Message("Arquivo_invalido."));
                        return;
                    }
                }
                // The full path goes into the server field because
                // CarregaConexaoComControleSemBancoDeDados copies tbServidor into Conexao.Servidor
                // for every provider.
                this.tbServidor.Text = arquivo.FullName;

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The asynchronous variant of btnTestar_Click. The test and the database listing run on
        /// the thread pool while the progress overlay stays visible.
        /// </summary>
        private async void btnValidarConexao_Click(object sender, RoutedEventArgs e)
        {
            Conexao conexao;
            try
            {
                conexao = new Conexao();
                this.ucProgressBar.Visibility = Visibility.Visible;
                this.ucProgressBar.progressBar.IsIndeterminate = true;
                // The progress label is set on the UI thread before any work starts. TestarConexao
                // and CarregaConexoesNoCombobox change it again through the dispatcher.
                this.ucProgressBar.SetLabel(Lang.Label("Carregando_parametros_de_conexao_TP"));
                //o comportamento do teste depende do combobox de banco de dados
                if (!string.IsNullOrEmpty(this.cbNomeBanco.Text))
                {
                    // The controls are read into conexao here, on the UI thread, because WPF
                    // controls cannot be read from inside Task.Run.
                    CarregaConexaoComControle(conexao);
                    await Task.Run(() => TestarConexao(conexao,true));
                }
                //se não tem base selecionada, o teste deve ir até listar as bases
                else
                {
                    //e deve ir até listar os schemas
                    CarregaConexaoComControleSemBancoDeDados(conexao);
                    // The SQLite and Access check runs only after the awaited test returns true,
                    // so a failed test skips listing altogether.
                    if (await Task.Run(()=>TestarConexao(conexao,true)) && conexao.Tipo != BancoDeDados.SQLite && conexao.Tipo != BancoDeDados.Access)
                    {
                       await Task.Run(() =>
                        {
                            // CarregaConexoesNoCombobox runs on a worker thread. It sets
                            // cbNomeBanco through the dispatcher and handles its own exceptions,
                            // so a listing failure still lets the schema step below run.
                            CarregaConexoesNoCombobox(conexao);
                        });

                        // After the await, execution resumes on the UI thread, so cbSchema can be
                        // assigned directly. Teradata and Athena get no schema list.
                        if (conexao.Tipo != BancoDeDados.Teradata && conexao.Tipo !=BancoDeDados.Athena)
                        {
                            this.cbSchema.ItemsSource = BasesIntegradasBO.GetSchemaBancos(conexao);
                        }
                    }
                }
            }
            catch 
            {
                // Any failure ends in one generic message, whether from the test, the listing or
                // the schema query.
                CbMessageBox.Show(Lang.Message("Teste_de_conexao_falhou"));
            }
            finally
            {
                // The overlay is finalized on every exit. TestarConexao may already have finalized
                // it just before showing its result box.
                this.ucProgressBar.FinalizarProgresso();
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts the cursor in the server field when the window opens.
            tbServidor.Focus();
        }

        private void LimparCampos()
        {
            // Resets every text field and both dependent comboboxes. The provider selection and
            // checkbox state are left untouched.
            this.tbCaminhoHTTP.Text = string.Empty;
            this.tbServidor.Text = string.Empty;
            this.tbPorta.Text = string.Empty;
            this.tbUsuario.Text = string.Empty;
            this.tbSenha.Password = string.Empty;
            this.cbNomeBanco.SelectedIndex = -1;
            this.cbNomeBanco.ItemsSource = null;
            this.cbSchema.SelectedIndex = -1;
            this.cbSchema.ItemsSource = null;
        }

        private string GetLabelCheckBoxSegurancaIntegrada()
        {
            // Returns the checkbox text for the current provider. Spark gets its DSN label
            // directly in cbProviders_SelectionChanged instead.
            switch (BancoSelecionado)
            {
                case BancoDeDados.Impala:
                case BancoDeDados.Athena:
                    return Lang.Label("Utilizar_DSN_Data_Source_Name");
                default:
                    return Lang.Label("Usar_Seguranca_Integrada");
            }
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Preenche a lista de provedores no combobox
        /// </summary>
        public void CarregaProvedores()
        {
            // Each icon is looked up in application resources; the as cast leaves Icone null when
            // a key is missing or the resource is not an ImageSource. Nome is also used as a
            // lookup key by the new-connection constructor.
            ListaProvedores = new ObservableCollection<ProvedorCombobox>()
            {
                new ProvedorCombobox() { Nome = "Access", Icone = Application.Current.Resources["ico_Access"] as ImageSource, Tipo = BancoDeDados.Access },
                new ProvedorCombobox() { Nome = "Athena", Icone = Application.Current.Resources["ico_Athena"] as ImageSource, Tipo = BancoDeDados.Athena },
                new ProvedorCombobox() { Nome = "DB2", Icone = Application.Current.Resources["ico_DB2"] as ImageSource, Tipo = BancoDeDados.DB2 },
                new ProvedorCombobox() { Nome = "Firebird", Icone = Application.Current.Resources["ico_Firebird"] as ImageSource, Tipo = BancoDeDados.Firebird },
                new ProvedorCombobox() { Nome = "Hive", Icone = Application.Current.Resources["ico_Hive"] as ImageSource, Tipo = BancoDeDados.Hive },
                new ProvedorCombobox() { Nome = "Impala", Icone = Application.Current.Resources["ico_Impala"] as ImageSource, Tipo = BancoDeDados.Impala },
                new ProvedorCombobox() { Nome = "MariaDB", Icone = Application.Current.Resources["ico_MariaDB"] as ImageSource, Tipo = BancoDeDados.MariaDB },
                new ProvedorCombobox() { Nome = "MySQL", Icone = Application.Current.Resources["ico_MySQL"] as ImageSource, Tipo = BancoDeDados.MySQL },
                new ProvedorCombobox() { Nome = "Oracle", Icone = Application.Current.Resources["ico_Oracle"] as ImageSource, Tipo = BancoDeDados.Oracle },
                new ProvedorCombobox() { Nome = "PostgreSQL", Icone = Application.Current.Resources["ico_PostgreSQL"] as ImageSource, Tipo = BancoDeDados.Postgre },
                new ProvedorCombobox() { Nome = "Spark", Icone = Application.Current.Resources["ico_Spark"] as ImageSource, Tipo = BancoDeDados.Spark },
                new ProvedorCombobox() { Nome = "SQLite", Icone = Application.Current.Resources["ico_SQLite"] as ImageSource, Tipo = BancoDeDados.SQLite },
                new ProvedorCombobox() { Nome = "SQL Server", Icone = Application.Current.Resources["ico_SQLServer"] as ImageSource, Tipo = BancoDeDados.SqlServer },
                new ProvedorCombobox() { Nome = "Sybase", Icone = Application.Current.Resources["ico_Sybase"] as ImageSource, Tipo = BancoDeDados.Sybase },
                new ProvedorCombobox() { Nome = "Sybase IQ", Icone = Application.Current.Resources["ico_SybaseIQ"] as ImageSource, Tipo = BancoDeDados.SybaseIQ },
                new ProvedorCombobox() { Nome = "Teradata", Icone = Application.Current.Resources["ico_Teradata"] as ImageSource, Tipo = BancoDeDados.Teradata }
            };

            // Clearing ItemsSource first drops the current selection. Both constructors select a
            // provider after calling this.
            this.cbProviders.ItemsSource = null;
            this.cbProviders.ItemsSource = ListaProvedores;
        }

        private bool ValidaControlesPreenchidos()
        {
            switch (BancoSelecionado)
            {
                case BancoDeDados.SQLite:
                case BancoDeDados.Access:
                    if (string.IsNullOrEmpty(this.tbServidor.Text))
                    {
                        CbMessageBox.Show(Lang.Message("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar."));
                        return false;
                    }
                    break;
                case BancoDeDados.Teradata:
                    if (string.IsNullOrEmpty(this.tbServidor.Text) || string.IsNullOrEmpty(this.cbNomeBanco.Text) ||
                        (ckSegurancaIntegradaCaseboard.IsChecked == false && (string.IsNullOrEmpty(this.tbUsuario.Text) || string.IsNullOrEmpty(this.tbSenha.Password))))
                    {
                        CbMessageBox.Show(Lang.Message("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar."));
                        return false;
                    }
                    break;
                case BancoDeDados.Spark:
                    if (ckSegurancaIntegradaCaseboard.IsChecked == true)
                    {
                        if (string.IsNullOrEmpty(this.tbUsuario.Text) || string.IsNullOrEmpty(this.tbSenha.Password) || string.IsNullOrEmpty(this.tbServidor.Text))
                        {
                            CbMessageBox.Show(Lang.Message("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar."));
                            return false;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(this.tbServidor.Text) || string.IsNullOrEmpty(this.tbPorta.Text) || string.IsNullOrEmpty(this.tbUsuario.Text) || string.IsNullOrEmpty(this.tbSenha.Password))
                        {
                            CbMessageBox.Show(Lang.Message("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar."));
                            return false;
                        }
                    }
                    break;
                case BancoDeDados.Impala:
                case BancoDeDados.SybaseIQ:
                case BancoDeDados.Athena:
                    if (ckSegurancaIntegradaCaseboard.IsChecked == true)
                    {
                        if (string.IsNullOrEmpty(this.tbServidor.Text))
                        {
                            CbMessageBox.Show(Lang.Message("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar."));
                            return false;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(this.tbServidor.Text) || string.IsNullOrEmpty(this.tbPorta.Text) || string.IsNullOrEmpty(this.tbUsuario.Text) || string.IsNullOrEmpty(this.tbSenha.Password))
                        {
                            CbMessageBox.Show(Lang.Message("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar."));
                            return false;
                        }
                    }
                    break;
                default:
                    if (string.IsNullOrEmpty(this.tbServidor.Text) || string.IsNullOrEmpty(this.tbPorta.Text) || string.IsNullOrEmpty(this.cbNomeBanco.Text) ||
                        (ckSegurancaIntegradaCaseboard.IsChecked == false && (string.IsNullOrEmpty(this.tbUsuario.Text) || string.IsNullOrEmpty(this.tbSenha.Password))))
                    {
                        CbMessageBox.Show(Lang.Message("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar."));
                        return false;
                    }
                    break;
            }

            return true;
        }

        private bool ValidaControlesPreenchidosSemComboboxMomedoBanco(bool mostraMsg = true)
        {
            switch (BancoSelecionado)
            {
                case BancoDeDados.DB2:
                case BancoDeDados.Firebird:
                case BancoDeDados.Oracle:
                case BancoDeDados.SqlServer:
                case BancoDeDados.MariaDB:
                case BancoDeDados.MySQL:
                case BancoDeDados.Postgre:
                case BancoDeDados.Sybase:
                case BancoDeDados.INFORMIX:
                case BancoDeDados.Hive:
                    if (string.IsNullOrEmpty(this.tbServidor.Text) || string.IsNullOrEmpty(this.tbPorta.Text) ||
                        (ckSegurancaIntegradaCaseboard.IsChecked == false && (string.IsNullOrEmpty(this.tbUsuario.Text) || string.IsNullOrEmpty(this.tbSenha.Password))))
                    {
                        if (mostraMsg)
                        {
                            CbMessageBox.Show(Lang.Message("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar."));
                        }
                        return false;
                    }
                    break;
                case BancoDeDados.Impala:
                case BancoDeDados.SybaseIQ:
                case BancoDeDados.Athena:
                    if (ckSegurancaIntegradaCaseboard.IsChecked == true)
                    {
                        if (string.IsNullOrEmpty(this.tbServidor.Text))
                        {
                            if (mostraMsg)
                            {
                                CbMessageBox.Show(Lang.Message("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar."));
                            }
                            return false;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(this.tbServidor.Text) || string.IsNullOrEmpty(this.tbPorta.Text) ||
                            (ckSegurancaIntegradaCaseboard.IsChecked == false && (string.IsNullOrEmpty(this.tbUsuario.Text) || string.IsNullOrEmpty(this.tbSenha.Password))))
                        {
                            if (mostraMsg)
                            {
                                CbMessageBox.Show(Lang.Message("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar."));
                            }
                            return false;
                        }
                    }
                    break;
                case BancoDeDados.SQLite:
                case BancoDeDados.Access:
                    if (string.IsNullOrEmpty(this.tbServidor.Text))
                    {
                        if (mostraMsg)
                        {
                            CbMessageBox.Show(Lang.Message("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar."));
                        }
                        return false;
                    }
                    break;
                case BancoDeDados.Teradata:
                    if (string.IsNullOrEmpty(this.tbServidor.Text) ||
                        (ckSegurancaIntegradaCaseboard.IsChecked == false && (string.IsNullOrEmpty(this.tbUsuario.Text) || string.IsNullOrEmpty(this.tbSenha.Password))))
                    {
                        if (mostraMsg)
                        {
                            CbMessageBox.Show(Lang.Message("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar."));
                        }
                        return false;
                    }
                    break;
                case BancoDeDados.Spark:
                    if (ckSegurancaIntegradaCaseboard.IsChecked == true)
                    {
                        if (string.IsNullOrEmpty(this.tbUsuario.Text) || string.IsNullOrEmpty(this.tbSenha.Password) || string.IsNullOrEmpty(this.tbServidor.Text))
                        {
                            if (mostraMsg)
                            {
                                CbMessageBox.Show(Lang.Message("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar."));
                            }
                            return false;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(this.tbServidor.Text) || string.IsNullOrEmpty(this.tbPorta.Text) || string.IsNullOrEmpty(this.tbUsuario.Text) || string.IsNullOrEmpty(this.tbSenha.Password) || string.IsNullOrEmpty(this.tbCaminhoHTTP.Text))
                        {
                            if (mostraMsg)
                            {
                                CbMessageBox.Show(Lang.Message("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar."));
                            }
                            return false;
                        }
                    }
                    break;
            }

            return true;
        }

        private void CarregaControlesComConexao(Conexao conexao)
        {
            // The provider is selected before the fields are filled, so any clearing done by the
            // selection handler cannot wipe the loaded values. First throws when no item has the
            // stored Tipo; INFORMIX, for example, has no entry in the list.
            this.cbProviders.SelectedItem = ((ObservableCollection<ProvedorCombobox>)this.cbProviders.ItemsSource).First(p => p.Tipo == conexao.Tipo);
            this.tbServidor.Text = conexao.Servidor;
            this.tbPorta.Text = conexao.Porta;
            // cbNomeBanco and cbSchema receive their values as Text, so they show the stored names
            // even before any list has been loaded into them.
            this.cbNomeBanco.Text = conexao.BancoDeDados;
            this.tbUsuario.Text = conexao.Usuario;
            this.tbSenha.Password = conexao.Senha;
            this.cbSchema.Text = conexao.Schema;
            // Anything other than true in the stored connection shows as unchecked.
            this.ckSegurancaIntegradaCaseboard.IsChecked = conexao.UsarSegurancaIntegrada == true ? true : false;
        }

        /// <summary>
        /// The connection typed in the form, down to its database and schema.
        /// </summary>
        private void CarregaConexaoComControle(Conexao conexao)
        {
            // The server-level fields are filled first by the shared helper, so Tipo, credentials
            // and the checkbox flag are read in one place for both variants.
            CarregaConexaoComControleSemBancoDeDados(conexao);
            conexao.BancoDeDados = this.cbNomeBanco.Text;
            conexao.Schema = this.cbSchema.Text;
        }

        /// <summary>
        /// The server part of the form, before a database is chosen (the test then lists the server's databases).
        /// </summary>
        private void CarregaConexaoComControleSemBancoDeDados(Conexao conexao)
        {
            // Tipo comes from BancoSelecionado, not from the combobox, so the two need to agree
            // when this is called.
            conexao.Tipo = this.BancoSelecionado;
            conexao.Servidor = this.tbServidor.Text;
            conexao.Porta = this.tbPorta.Text;
            conexao.Usuario = this.tbUsuario.Text;
            conexao.Senha = this.tbSenha.Password;
            // An indeterminate (null) checkbox is stored as false.
            conexao.UsarSegurancaIntegrada = this.ckSegurancaIntegradaCaseboard.IsChecked == true;
        }

        /// <summary>
        /// Can be called on the UI thread or inside Task.Run. Dispatcher.Invoke runs the delegate
        /// directly on the UI thread and otherwise blocks until the UI thread has run it.
        /// </summary>
        private bool TestarConexao(Conexao conexao, bool mostrarMensagem = false)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.ucProgressBar.SetLabel(Lang.Label("Testando_conexao_TP"));
            }));
            // ConexaoBO decides the outcome. Exceptions it throws are not caught here and reach
            // the caller's catch, which shows the generic failure message.
            if (ConexaoBO.TestarConexao(conexao))
            {
                if (mostrarMensagem)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // The overlay is finished before the modal box appears, so it does not
                        // remain over the window while the message is open.
                        this.ucProgressBar.FinalizarProgresso();

                        // Both the text and the caption use the same formatted message: the text
                        // is filled with the localized "Conectado" and the caption with the
                        // provider's enum name.
                        CbMessageBox.Show(Lang.Message("Teste_de_conexao_P0", Lang.Message("Conectado")), Lang.Message("Teste_de_conexao_P0", conexao.Tipo.ToString()));
                    }));
                }
                return true;
            }
            else
            {
                if (mostrarMensagem)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        this.ucProgressBar.FinalizarProgresso();
                        // On failure the box has the same layout, with the localized
                        // "Nao_conectado" in place of the success text.
                        CbMessageBox.Show(Lang.Message("Teste_de_conexao_P0", Lang.Message("Nao_conectado")), Lang.Message("Teste_de_conexao_P0", conexao.Tipo.ToString()));
                    }));
                }
                return false;
            }
        }

        /// <summary>
        /// Carrega as bases na combo de banco de dados
        /// </summary>
        /// <param name="conexao"></param>
        private void CarregaConexoesNoCombobox(Conexao conexao)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.ucProgressBar.SetLabel(Lang.Label("Carregando_bases_de_dados_schemas_TP"));
            }));
            // An empty sql means this provider has no database-listing query here. That covers
            // SQLite, DB2, Firebird and the default case (Oracle, Hive, Spark, Access and others),
            // and cbNomeBanco keeps whatever items it had.
            string sql = string.Empty;
            switch (conexao.Tipo)
            {
                case BancoDeDados.SqlServer:
                    sql = "SELECT name as base FROM sys.databases";
                    break;
                case BancoDeDados.Postgre:
                    sql = "SELECT datname as base FROM pg_database ORDER BY datname";
                    break;
                case BancoDeDados.MySQL:
                case BancoDeDados.MariaDB:
                    // MySQL and MariaDB list schemas as databases, filtering out names that start
                    // with "world" or end with "schema" and the "sys" schema. information_schema
                    // and performance_schema, for example, are dropped.
                    sql = @"SELECT schema_name as base FROM information_schema.schemata WHERE (schema_name NOT LIKE 'world%' and schema_name NOT LIKE '%schema' and schema_name <> 'sys')ORDER BY schema_name; ";
                    break;
                case BancoDeDados.Sybase:
                    sql = "SELECT name as base FROM dbo.sysdatabases ";
                    break;
                case BancoDeDados.SybaseIQ:
                    // For SybaseIQ the list is built from user names in sysusers, aliased as base
                    // like the others.
                    sql = "Select name as base from sysusers ";
                    break;
                case BancoDeDados.Teradata:
                    sql = "SELECT DatabaseName as base FROM dbc.databases ORDER BY DatabaseName";
                    break;
                case BancoDeDados.Impala:
                case BancoDeDados.Athena:
                    // Impala and Athena return their own column names, which the reader loop maps
                    // below.
                    sql = @"SHOW DATABASES";
                    break;
                case BancoDeDados.SQLite:
                case BancoDeDados.DB2:
                case BancoDeDados.Firebird:
                default:
                    break;
            }
            if (!string.IsNullOrEmpty(sql))
            {
                try
                {
                    var listaBancos = new ObservableCollection<string>();
                    // A new DBHelper is built for this connection and the reader is disposed by
                    // the using block once all rows have been read.
                    using (var reader = new DAL.DBHelper(conexao).ExecuteReader(sql))
                    {
                        // Picks the result column per provider: Impala reads "name", Athena reads
                        // "database_name", and every other query aliases its column as "base".
                        string campoBancoDados = conexao.Tipo == BancoDeDados.Impala ? "name" : (conexao.Tipo == BancoDeDados.Athena) ? "database_name" : "base";
                        while (reader.Read())
                        {
                            listaBancos.Add(Convert.ToString(reader[campoBancoDados]));
                        }
                    }

                    // The finished list is assigned through the dispatcher, because this method
                    // also runs inside Task.Run, where cbNomeBanco cannot be touched directly.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        this.cbNomeBanco.ItemsSource = listaBancos;
                    }));
                }
                catch (Exception ex)
                {
                    // Query errors are shown through the dispatcher and not rethrown. The caller
                    // carries on as if listing had succeeded.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        CbMessageBox.Show(ex.Message);
                    }));
                }
            }
        }

        private void CarregaSchemasNoCombobox(Conexao conexao)
        {
            string sql = string.Empty;
            switch (conexao.Tipo)
            {
                case BancoDeDados.DB2:
                    sql = "SELECT schemaname as nome_schema FROM syscat.schemata WHERE OWNERTYPE <> 'S' ORDER BY schemaname";
                    break;
                case BancoDeDados.Oracle:
                    return;
                case BancoDeDados.Sybase:
                    sql = "select name as nome_schema from dbo.sysusers where uid < 16384 order by name";
                    break;
                default:
                    sql = "SELECT table_schema as nome_schema FROM information_schema.tables WHERE table_schema != 'pg_catalog' and table_schema != 'information_schema' GROUP BY table_schema";
                    break;
            }

            try
            {
                var tables = new ObservableCollection<string>();
                var banco = new DAL.DBHelper(conexao);
                tables.Add("");
                using (var reader = banco.ExecuteReader(sql))
                {
                    while (reader.Read())
                    {
                        tables.Add(Convert.ToString(reader["nome_schema"]));
                    }
                }
                this.cbSchema.ItemsSource = tables;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void ImportarConexao()
        {
            OpenFileDialog op = new OpenFileDialog
            {
                Filter = Lang.Label("Arquivo_de_Banco_de_Dados_Caseboard") + "|*.cbc;",
                AddExtension = true,
                DefaultExt = ".cbc"
            };

            // The expression result != true treats both cancel and null as "no file chosen",
            // leaving the form unchanged.
            bool? result = op.ShowDialog();
            if (result != true)
            {
                return;
            }
            // The file text is decrypted with the same key ExportarConexao encrypts with, then
            // parsed as JSON. A file not produced by export throws here, and
            // comandoImportar_Executed reports it.
            JObject json = JObject.Parse(Crypto4sec.Decifrar(File.ReadAllText(op.FileName), "<encryption-key>"));
            Conexao conexao = new Conexao();
            conexao = Serializador.DesserializarConexao(json);
            // The imported connection is only shown in the controls. It is not tested, and
            // Configuracao changes only if the user then saves.
            CarregaControlesComConexao(conexao);
        }

        private void ExportarConexao(Conexao conexao)
        {
            try
            {
                // Serialisation runs before the save dialog, so a serialisation failure is
                // reported before the user is asked for a file name.
                string arquivoJson = Serializador.SerializarConexao(conexao).ToString();

                SaveFileDialog sf = new SaveFileDialog
                {
                    Filter = Lang.Label("Arquivo_de_Banco_de_Dados_Caseboard") + "|*.cbc;",
                    AddExtension = true,
                    DefaultExt = ".cbc"
                };

                bool? result = sf.ShowDialog();
                // Cancelling the dialog returns without writing anything.
                if (result != true)
                {
                    return;
                }
                // Encrypting with the key ImportarConexao decrypts with is what lets exported
                // files be read back. File.WriteAllText replaces an existing file of the same
                // name.
                string arquivoCriptografado = Crypto4sec.Cifrar(arquivoJson, "<encryption-key>");
                File.WriteAllText(sf.FileName, arquivoCriptografado);
            }
            catch (Exception ex)
            {
                // Every failure, serialisation or writing, is rethrown with a localized prefix
                // followed by the original message, for comandoExportar_Executed to display. Only
                // the message text is carried into the new exception.
                throw new Exception(Lang.Label("Arquivo_de_Banco_de_Dados_incorreto_ou_danificado") + " " + ex.Message);
            }
        }
        #endregion
    }

    /// <summary>
    /// Classe para os provedores no combobox
    /// </summary>
    public class ProvedorCombobox
    {
        /// <summary>
        /// The provider's display name. The new-connection constructor also matches on it to
        /// preselect "PostgreSQL".
        /// </summary>
        public string Nome { get; set; }
        /// <summary>
        /// Resolved from application resources in CarregaProvedores; null when the resource key is
        /// missing.
        /// </summary>
        public ImageSource Icone { get; set; }
        /// <summary>
        /// The key CarregaControlesComConexao matches a stored connection against; selecting the
        /// item copies it into BancoSelecionado.
        /// </summary>
        public BancoDeDados Tipo { get; set; }
    }
}
