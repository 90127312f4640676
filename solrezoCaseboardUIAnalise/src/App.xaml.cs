/*
 * Boots the desktop application and holds the state shared by its windows, keeping most shared
 * objects in Application.Current.Properties behind static properties that create a default
 * instance on first read. OnStartup reads a pending file path from Params.json, copies bundled
 * local data files into the per-user folder, loads the encrypted configuration, model and
 * explode-conditions files, sets the locale and then shows the main window after the machine key
 * check. Loading the configuration also starts background workers that subscribe to database
 * change notifications: SQL Server table dependencies, Oracle dependencies, PostgreSQL LISTEN
 * channels, or a one-minute MySQL polling timer. Every notification path ends in NotificaLicenca,
 * NotificaMudanca or NotificaColab, each of which marshals its work onto the UI dispatcher before
 * touching windows. Licensing picks or refuses a dynamic license right after login, and later
 * checks a per-tool character flag each time a tool is opened.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Caseboard.BLL;
using _solrezo.Languages;
using _solrezo.UTILS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Npgsql;
using Oracle.ManagedDataAccess.Client;
using Devart.Data.MySql;
using FirebirdSql.Data.FirebirdClient;
using AdoNetCore.AseClient;
using Teradata.Client.Provider;
using TableDependency.SqlClient;
using TableDependency.SqlClient.Base.EventArgs;
using TableDependency.SqlClient.Base.Enums;
using Syncfusion.Windows.Shared;
using Image = System.Drawing.Image;
using OracleDependency = Oracle.ManagedDataAccess.Client.OracleDependency;
using OracleNotificationInfo = Oracle.ManagedDataAccess.Client.OracleNotificationInfo;
using OnChangeEventHandler = Oracle.ManagedDataAccess.Client.OnChangeEventHandler;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class App
    {
        #region Properties

        /// <summary>
        /// Counts consecutive failed checks of the license database in Timer_Elapsed. At 0 the next
        /// failure only warns and sets it to 1. At any other value the next failure shuts the
        /// application down. Any successful check resets it to 0, so only two failures in a row end
        /// the program.
        /// </summary>
        private static int tentativasReconexao;
        /// <summary>
        /// Relative folder placed under the roaming ApplicationData folder by DefaultAppPath. Every
        /// configuration, model and local database path in this class is built beneath it.
        /// </summary>
        private const string ApplicationFolderName = "solrezo\\Caseboard";

        /// <summary>
        /// Connection helpers keyed by TipoConexao. AtualizarConexoes, CarregarArquivoConfiguracao
        /// and CarregarConexoesLocais write entries through the indexer, so calling them again
        /// replaces an entry instead of throwing on a duplicate key.
        /// </summary>
        public static Dictionary<TipoConexao, DBHelper> DBHelpers { get; set; } = new Dictionary<TipoConexao, DBHelper>();
        /// <summary>
        /// The 1x1 bitmap exists only to give the shared Graphics object a drawing surface.
        /// OnStartup sets that Graphics object's PageUnit to Pixel before any window uses it.
        /// </summary>
        public static Image FakeImage = new Bitmap(1, 1);
        public static Graphics Graphics = Graphics.FromImage(FakeImage);
        /// <summary>
        /// Counts how many times RevalidarLicencaDinamica has received a null license. The values 0
        /// and 1 each show a warning and increment it. A third null license closes the main window.
        /// A valid license that is not revoked resets it to 0.
        /// </summary>
        private static int avisosLicencaDinamicaRevogada = 0;
        public static bool PesquisarBaseCaseboard { get; set; } = true;
        public static bool PesquisarBaseColab { get; set; } = false;
        /// <summary>
        /// Replaced by InicializarTokenDeCancelamento on every call and null until the first one.
        /// VerificaCancelamentoDeTarefa and CancelarAcao both do nothing while it is null.
        /// </summary>
        public static CancellationTokenSource CancellationTokenSource { get; set; }

        /// <summary>
        /// Stored under the key "ConfiguracaoCaseboard". The getter creates an empty Configuracao
        /// when the entry is missing, so assigning null only makes the next read return a fresh
        /// default instead of null. CarregarArquivoConfiguracao replaces the whole object, so
        /// references captured before that call go stale.
        /// </summary>
        public static Configuracao ConfiguracaoCaseboard
        {
            get
            {
                if (Application.Current.Properties[nameof(ConfiguracaoCaseboard)] == null)
                {
                    Application.Current.Properties[nameof(ConfiguracaoCaseboard)] = new Configuracao();
                }
                return Application.Current.Properties[nameof(ConfiguracaoCaseboard)] as Configuracao;
            }
            set { Application.Current.Properties[nameof(ConfiguracaoCaseboard)] = value; }
        }

        /// <summary>
        /// Alias of RegistrosServidorLicencas: both read and write the same
        /// "RegistrosServidorLicencas" entry. Assigning either one, as
        /// VerificaSeLicencaPermiteUsoDaFerramenta does, changes what the other returns.
        /// </summary>
        public static RegistroServidorLicencaHelper LicencaHelper { get => RegistrosServidorLicencas; set => RegistrosServidorLicencas = value; }
        public static string IPMaquina { get; set; }
        public static bool ValidarUsoDeLicencaDinamica { get; set; }
        public static Ambiente AmbienteDeTrabalho { get; set; }
        /// <summary>
        /// Reads as an empty string until it is assigned. IniciarProcessoDeResgateDeLicencaDinamica
        /// copies it from the user's dynamic license and then compares it with the machine codes of
        /// other registrations of the same login.
        /// </summary>
        public static string CodigoMaquina
        {
            get
            {
                if (Application.Current.Properties[nameof(CodigoMaquina)] == null)
                {
                    Application.Current.Properties[nameof(CodigoMaquina)] = "";
                }
                return Application.Current.Properties[nameof(CodigoMaquina)] as string;
            }
            set { Application.Current.Properties[nameof(CodigoMaquina)] = value; }
        }
        public static TipoSemantico BibliotecaSemantica
        {
            get
            {
                if (Application.Current.Properties[nameof(BibliotecaSemantica)] == null)
                {
                    Application.Current.Properties[nameof(BibliotecaSemantica)] = new TipoSemantico();
                }
                return Application.Current.Properties[nameof(BibliotecaSemantica)] as TipoSemantico;
            }
            set
            {
                Application.Current.Properties[nameof(BibliotecaSemantica)] = value;
            }
        }


        /// <summary>
        /// The Properties key is "ModeloCaseboard", not the property name. Code that reads
        /// Application.Current.Properties directly must use that key to reach the same Modelo that
        /// the load, update and save methods work on.
        /// </summary>
        public static Modelo Modelo
        {
            get
            {
                if (Application.Current.Properties["ModeloCaseboard"] == null)
                {
                    Application.Current.Properties["ModeloCaseboard"] = new Modelo();
                }
                return Application.Current.Properties["ModeloCaseboard"] as Modelo;
            }
            set { Application.Current.Properties["ModeloCaseboard"] = value; }
        }

        /// <summary>
        /// Unlike most properties here, this one creates no default, so null means nobody is logged
        /// in. VerificaSeUsuarioEstaLogado, Application_Exit and the notification handlers all rely
        /// on that. The setter also switches the login and logout buttons on the main window.
        /// </summary>
        public static Usuario UsuarioLogado
        {
            get
            {
                return Application.Current.Properties["usuario"] as Usuario;
            }
            set
            {
                Application.Current.Properties["usuario"] = value;
                // The buttons are switched only when the main window already is a
                // CellphoneExplorer. Otherwise the user is stored and the buttons stay as they
                // are.
                if (Application.Current.MainWindow is CellphoneExplorer mainWindow)
                {
                    if (value == null)
                    {
                        mainWindow.btnLogin.Visibility = Visibility.Visible;
                        mainWindow.btnLogout.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // Reads back the value just stored and shows the upper-cased first letter
                        // of the full name on the logout button; for example "Administrador" gives
                        // "A". A null NomeCompleto yields null content through the
                        // null-conditional operators.
                        mainWindow.btnLogout.lb_LoggedIn.Content = UsuarioLogado.NomeCompleto?.Substring(0, 1)?.ToUpper();
                        mainWindow.btnLogin.Visibility = Visibility.Collapsed;
                        mainWindow.btnLogout.Visibility = Visibility.Visible;
                    }
                }
            }
        }
        /// <summary>
        /// Set by CarregarArgumentosDeEntrada from the "args" value in Params.json, which is
        /// cleared in the file right afterwards.
        /// </summary>
        public static string CaminhoArquivoAbertura { get; set; }
        /// <summary>
        /// Assigning null here, for example from a helper that found no license, makes the next
        /// read create an empty LicencaDinamica. Code that assigns and then reads this property in
        /// one expression therefore never sees null.
        /// </summary>
        public static LicencaDinamica LicencaDinamica
        {
            get
            {
                if (Application.Current.Properties["LicencaDinamica"] == null)
                {
                    Application.Current.Properties["LicencaDinamica"] = new LicencaDinamica();
                }
                return Application.Current.Properties["LicencaDinamica"] as LicencaDinamica;
            }
            set { Application.Current.Properties["LicencaDinamica"] = value; }
        }

        public static RegistroServidorLicencaHelper RegistrosServidorLicencas
        {
            get
            {
                if (Application.Current.Properties["RegistrosServidorLicencas"] == null)
                {
                    Application.Current.Properties["RegistrosServidorLicencas"] = new RegistroServidorLicencaHelper();
                }
                return Application.Current.Properties["RegistrosServidorLicencas"] as RegistroServidorLicencaHelper;
            }
            set { Application.Current.Properties["RegistrosServidorLicencas"] = value; }
        }

        public static ParametrosSimba ParametrosSimba
        {
            get
            {
                if (Application.Current.Properties["ParametrosSimba"] == null)
                {
                    Application.Current.Properties["ParametrosSimba"] = new ParametrosSimba();
                }
                return Application.Current.Properties["ParametrosSimba"] as ParametrosSimba;
            }
            set { Application.Current.Properties["ParametrosSimba"] = value; }
        }

        /// <summary>
        /// Read-only. IconeHelper.CarregaListadeIcones runs once, on first access, and the returned
        /// Hashtable is cached in Properties for the rest of the run.
        /// </summary>
        public static Hashtable IconesPadrao
        {
            get
            {
                if (Application.Current.Properties["IconesPadrao"] == null)
                {
                    Application.Current.Properties["IconesPadrao"] = IconeHelper.CarregaListadeIcones();
                }
                return Application.Current.Properties["IconesPadrao"] as Hashtable;
            }
        }

        /// <summary>
        /// Read-only reference to a single list. Callers add and remove connections on this same
        /// instance, and no setter can replace it.
        /// </summary>
        public static List<ArquivoCaseboard> ConexoesBasesIntegradas
        {
            get
            {
                if (Application.Current.Properties["ConexoesBasesIntegradas"] == null)
                {
                    Application.Current.Properties["ConexoesBasesIntegradas"] = new List<ArquivoCaseboard>();
                }
                return Application.Current.Properties["ConexoesBasesIntegradas"] as List<ArquivoCaseboard>;
            }
        }

        public static ParametrosDistribuicao ParametrosDistribuicao
        {
            get
            {
                if (Application.Current.Properties["ParametrosDistribuicao"] == null)
                {
                    Application.Current.Properties["ParametrosDistribuicao"] = new ParametrosDistribuicao();
                }
                return Application.Current.Properties["ParametrosDistribuicao"] as ParametrosDistribuicao;
            }
            set { Application.Current.Properties["ParametrosDistribuicao"] = value; }
        }

        /// <summary>
        /// CarregarArquivoCondicoesExplodir replaces this collection and SalvarCondicoesExplodir
        /// persists it. Anything bound to an earlier instance keeps the old collection after a
        /// reload.
        /// </summary>
        public static ObservableCollection<PesquisaVisualCondicao> CondicoesExplodir
        {
            get
            {
                if (Application.Current.Properties["CondicoesExplodir"] == null)
                {
                    Application.Current.Properties["CondicoesExplodir"] = new ObservableCollection<PesquisaVisualCondicao>();
                }
                return Application.Current.Properties["CondicoesExplodir"] as ObservableCollection<PesquisaVisualCondicao>;
            }
            set { Application.Current.Properties["CondicoesExplodir"] = value; }
        }

        #endregion

        public delegate void MethodInvoker();

        /// <summary>
        /// Registers ADO.NET provider factories under fixed invariant names so that connection code
        /// can resolve them by name. Six of these names share the same ODBC factory instance. The
        /// registrations must happen before any lookup by those names, which is why they sit in the
        /// constructor. The handlers for the three background workers are attached here, before
        /// CarregarArquivoConfiguracao starts them during OnStartup.
        /// </summary>
        public App()
        {
            DbProviderFactories.RegisterFactory("PostgreSQL_Factory", NpgsqlFactory.Instance);
            DbProviderFactories.RegisterFactory("SQLServer_Factory", SqlClientFactory.Instance);
            DbProviderFactories.RegisterFactory("Firebird_Factory", FirebirdClientFactory.Instance);
            DbProviderFactories.RegisterFactory("DB2_Factory", IBM.Data.Db2.DB2Factory.Instance);
            DbProviderFactories.RegisterFactory("MySQL_Factory", MySqlConnector.MySqlConnectorFactory.Instance);            
            DbProviderFactories.RegisterFactory("Sybase_Factory", AseClientFactory.Instance);
            DbProviderFactories.RegisterFactory("Oracle_Factory", OracleClientFactory.Instance);
            DbProviderFactories.RegisterFactory("Teradata_Factory", TdFactory.Instance);
            DbProviderFactories.RegisterFactory("SQLite_Factory", System.Data.SQLite.SQLiteFactory.Instance);
            DbProviderFactories.RegisterFactory("Access_Factory", System.Data.Odbc.OdbcFactory.Instance);
            DbProviderFactories.RegisterFactory("Hive_Factory", System.Data.Odbc.OdbcFactory.Instance);
            DbProviderFactories.RegisterFactory("Spark_Factory", System.Data.Odbc.OdbcFactory.Instance);
            DbProviderFactories.RegisterFactory("Impala_Factory", System.Data.Odbc.OdbcFactory.Instance);
            DbProviderFactories.RegisterFactory("SybaseIQ_Factory", System.Data.Odbc.OdbcFactory.Instance);
            DbProviderFactories.RegisterFactory("Athena_Factory", System.Data.Odbc.OdbcFactory.Instance);
            var factory = DbProviderFactories.GetProviderInvariantNames();
            // WorkerSupportsCancellation lets callers use CancelAsync. The DoWork handlers
            // themselves never check CancellationPending.
            WorkerColab.DoWork += WorkerColab_DoWork;
            WorkerColab.RunWorkerCompleted += WorkerColab_RunWorkerCompleted;
            WorkerColab.WorkerSupportsCancellation = true;
            _backgroundWorker.DoWork += _backgroundWorker_DoWork;
            _backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;
            _backgroundWorker.WorkerSupportsCancellation = true;            
            _backgroundLicencas.DoWork += _backgroundLicencas_DoWork;
            _backgroundLicencas.RunWorkerCompleted += _backgroundLicencas_RunWorkerCompleted;
            _backgroundLicencas.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Rebuilds only the Analise and Licenca helpers from the current configuration. Unlike
        /// CarregarArquivoConfiguracao, it leaves Historico alone and starts no listener.
        /// </summary>
        internal static void AtualizarConexoes()
        {
            DBHelpers[TipoConexao.Analise] = new DBHelper(ConfiguracaoCaseboard.ConexaoServidorAnalise);
            DBHelpers[TipoConexao.Licenca] = new DBHelper(ConfiguracaoCaseboard.ConexaoServidorLicencas);
        }

        #region Arquivos de Configuração

        /// <summary>
        /// Serializes the configuration to JSON, encrypts that text with Crypto4sec and a fixed
        /// key, and overwrites conf.cb8 with its UTF-8 bytes. CarregarArquivoConfiguracao reverses
        /// the same steps in opposite order, so the key and the encoding must match on both sides.
        /// Any failure shows a localized error and requests application shutdown.
        /// </summary>
        public static void SalvarArquivoConfiguracao()
        {
            try
            {
                // Serializar o arquivo
                var conf = Crypto4sec.Cifrar(Serializador.SerializarConfiguracaoCaseboard(ConfiguracaoCaseboard).ToString(), "<chave-de-criptografia>");

                byte[] bytes = Encoding.UTF8.GetBytes(conf);
                System.IO.File.WriteAllBytes(CaminhoDefaultArquivoConfiguracao, bytes);
            }
            catch (Exception e)
            {
                CbMessageBox.Show(Lang.Message("Houve_um_erro_ao_salvar_o_arquivo_de_configuracao_Caseboard_P0", e.Message), MessageBoxImagem.Erro);
                Current.Shutdown();
                return;
            }
        }

        /// <summary>
        /// Serializador.CriptografarModelo returns the current model already encrypted. That text
        /// is written as UTF-8 bytes to modelo.cb8 in the Schema folder, where
        /// CarregarArquivoModelo and AtualizarModelo decrypt it again.
        /// </summary>
        public static void SalvarArquivoModelo()
        {
            try
            {
                // Serializar o arquivo
                string modelo = Serializador.CriptografarModelo();

                byte[] bytes = Encoding.UTF8.GetBytes(modelo);
                System.IO.File.WriteAllBytes(CaminhoDefaultArquivoModelo, bytes);
            }
            catch (Exception e)
            {
                CbMessageBox.Show(Lang.Message("Houve_um_erro_ao_salvar_o_arquivo_de_modelo_de_dados_P0", e.Message), MessageBoxImagem.Erro);
                Current.Shutdown();
                return;
            }
        }

        /// <summary>
        /// Writes the encrypted text with WriteAllText instead of writing bytes.
        /// CarregarArquivoCondicoesExplodir reads it back with ReadAllText, so both sides use the
        /// default UTF-8 handling. Failures show the raw exception message and shut down.
        /// </summary>
        public static void SalvarCondicoesExplodir()
        {
            try
            {
                // Serializar o arquivo
                var condExp = Crypto4sec.Cifrar(Serializador.SerializarCondicoesExplodir(CondicoesExplodir).ToString(), "<chave-de-criptografia>");
                System.IO.File.WriteAllText(CaminhoDefaultArquivoCondicoesExplodir, condExp);
            }
            catch (Exception e)
            {
                CbMessageBox.Show(e.Message);
                Current.Shutdown();
                return;
            }
        }
        #endregion

        #region Métodos de UI

        /// <summary>
        /// Ensures a configuration file exists, loads it, builds the database helpers and starts
        /// the background listeners whose connections are configured. Any exception along the way,
        /// including one from a failed save, shows the message and shuts the application down.
        /// </summary>
        public static void CarregarArquivoConfiguracao()
        {
            try
            {

                if (!System.IO.File.Exists(CaminhoDefaultArquivoConfiguracao))
                {
                    // On first run a default configuration with automatic proxy detection is saved
                    // immediately. It is then read back below, so the first run goes through the
                    // same decrypt-and-parse path as every later run.
                    ConfiguracaoCaseboard = new Configuracao()
                    {
                        ProxyDeRede = new ProxyDeRede()
                        {
                            DetectarAutomaticamente = true
                        }
                    };
                    SalvarArquivoConfiguracao();
                }

                // Reverses SalvarArquivoConfiguracao: reads the bytes, decodes UTF-8, decrypts,
                // parses JSON and deserializes. The result replaces whatever object was stored,
                // including the default saved just above.
                ConfiguracaoCaseboard = Serializador.DesserializarConfiguracaoCaseboard(JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(System.IO.File.ReadAllBytes(CaminhoDefaultArquivoConfiguracao)), "<chave-de-criptografia>")));

                // The analysis connection counts as configured only when it exists and names a
                // database. Only then are the Analise and Historico helpers built and the
                // case-manager listener started. The history helper is built from whatever
                // ConexaoServidorHistorico holds.
                if (ConfiguracaoCaseboard.ConexaoServidorAnalise != null && !string.IsNullOrEmpty(ConfiguracaoCaseboard.ConexaoServidorAnalise.BancoDeDados))
                {
                    DBHelpers[TipoConexao.Analise] = new DBHelper(ConfiguracaoCaseboard.ConexaoServidorAnalise);
                    DBHelpers[TipoConexao.Historico] = new DBHelper(ConfiguracaoCaseboard.ConexaoServidorHistorico);
                    // BackgroundWorker.RunWorkerAsync throws if the worker is still busy. If that
                    // happens, the catch below turns it into a message and a shutdown.
                    _backgroundWorker.RunWorkerAsync();
                }

                // The collaboration listener starts for any non-null ConexaoColab. No
                // database-name check is made here, unlike the other two workers.
                if (ConfiguracaoCaseboard.ConexaoColab != null)
                    WorkerColab.RunWorkerAsync();

                // The license listener, and with it the five-minute connection monitor started
                // inside its DoWork, runs only when a license database name is set.
                if (ConfiguracaoCaseboard.ConexaoServidorLicencas != null && !string.IsNullOrEmpty(ConfiguracaoCaseboard.ConexaoServidorLicencas.BancoDeDados))
                    _backgroundLicencas.RunWorkerAsync();
            }
            catch (Exception e)
            {
                CbMessageBox.Show(e.Message);
                Current.Shutdown();
                return;
            }
        }

        /// <summary>
        /// Ensures modelo.cb8 exists, decrypts it into the shared Modelo and then appends the
        /// generic link. When the file is missing, an empty model is saved first so that the read
        /// below always finds a file.
        /// </summary>
        public static void CarregarArquivoModelo()
        {
            try
            {
                if (!System.IO.File.Exists(CaminhoDefaultArquivoModelo))
                {
                    Modelo = new Modelo();
                    SalvarArquivoModelo();
                }

                Serializador.DescriptografarModelo(Encoding.UTF8.GetString(System.IO.File.ReadAllBytes(CaminhoDefaultArquivoModelo)), true);

                if (Modelo.Ligacoes != null)
                {
                    // The generic link is appended in memory after every decryption.
                    // AtualizarModelo does the same append only after it has saved the model file,
                    // so that save does not contain the extra link.
                    Modelo.Ligacoes.Add(Modelo.LigacaoGenerica);
                }
            }
            catch (Exception e)
            {
                CbMessageBox.Show(Lang.Message("Erro_ao_carregar_arquivo_de_modelo") + " " + e.Message);
                Current.Shutdown();
                return;
            }
        }

        public static void CarregarGuidBancodeDadosNoModelo()
        {
        }

        /// <summary>
        /// Same pattern as the other loaders: create and save an empty file when it is missing,
        /// then decrypt, parse and fill a new collection.
        /// </summary>
        public static void CarregarArquivoCondicoesExplodir()
        {
            try
            {
                if (!System.IO.File.Exists(CaminhoDefaultArquivoCondicoesExplodir))
                {
                    CondicoesExplodir = new ObservableCollection<PesquisaVisualCondicao>();
                    SalvarCondicoesExplodir();
                }

                // Decryption and parsing happen before the collection is replaced. A corrupt file
                // therefore leaves the previous collection untouched and goes to the catch.
                var obj = JObject.Parse(Crypto4sec.Decifrar(System.IO.File.ReadAllText(CaminhoDefaultArquivoCondicoesExplodir), "<chave-de-criptografia>"));
                // Carregar na memória
                CondicoesExplodir = new ObservableCollection<PesquisaVisualCondicao>();
                Serializador.DesserializarCondicoesExplodir(CondicoesExplodir, obj);
            }
            catch (Exception e)
            {
                CbMessageBox.Show(e.Message);
                Current.Shutdown();
                return;
            }
        }

        /// <summary>
        /// Returns true or throws; it never returns false. When nobody is logged in, a modal Login
        /// owned by the main window is shown. Only an explicit false dialog result throws, so a
        /// null result still continues into license acquisition.
        /// </summary>
        public static bool VerificaSeUsuarioEstaLogado()
        {
            if (UsuarioLogado == null)
            {
                var login = new Login { Owner = Current.MainWindow };
                if (login.ShowDialog() == false)
                {
                    throw new Exception(Lang.Message("Login_necessario_para_acessar_a_ferramenta"));
                }
                // The boolean result is not checked here. On every refusal path,
                // IniciarProcessoDeResgateDeLicencaDinamica has already requested shutdown before
                // returning false.
                IniciarProcessoDeResgateDeLicencaDinamica();
            }

            return true;
        }

        /// <summary>
        /// Returns true at once when the four detection files exist beside the executing assembly.
        /// Otherwise it asks the user, downloads the zip through CbDownload and extracts it into
        /// that same folder. Returns false when the user declines, the download dialog does not
        /// return true, or the zip is missing afterwards.
        /// </summary>
        public static bool VerificaBibliotecasParaDeteccaoDeObjetos()
        {
            var caminhoCaseboard = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (VerificaExistenciaDeArquivosYolo(caminhoCaseboard))
                return true;

            // Only an explicit No stops here. Any other result of the confirmation box continues
            // to the download.
            if (CbMessageBox.Show(Lang.Message("Um_ou_mais_arquivos_do_componente_utilizado_para_deteccao_de_objetos_nao_foram_encontrados_Deseja_realizar_o_download_dos_arquivos"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                return false;

            // A null dialog result is treated the same as a cancelled download.
            if (!(new CbDownload("https://downloads.example/YOLOv4.zip", Path.Combine(caminhoCaseboard, "YOLOv4.zip")).ShowDialog() ?? false))
                return false;

            var caminhoArquivoZip = Path.Combine(caminhoCaseboard, "YOLOv4.zip");
            // The file is checked even after the dialog reported success, because only the file's
            // presence proves there is something to extract.
            if (!System.IO.File.Exists(caminhoArquivoZip))
            {
                CbMessageBox.Show(Lang.Message("Nao_foi_possivel_encontar_o_arquivo_P0_Por_favor_tente_realizar_o_download_novamente", caminhoArquivoZip), MessageBoxImagem.Sorry);
                return false;
            }

            // The two-argument ZipFile.ExtractToDirectory throws when a target file already
            // exists. Removing a partial set first, for example three of the four files left by an
            // earlier attempt, lets extraction succeed.
            LimparArquivosYolo(caminhoCaseboard);
            ZipFile.ExtractToDirectory(Path.Combine(caminhoCaseboard, "YOLOv4.zip"), caminhoCaseboard);

            // Only the zip is removed. The extracted files stay beside the assembly, so the next
            // call returns true at the first check.
            if (System.IO.File.Exists(caminhoArquivoZip))
                System.IO.File.Delete(caminhoArquivoZip);

            return true;
        }

        /// <summary>
        /// Deletes whichever of the four detection files exist and leaves every other file in the
        /// folder untouched.
        /// </summary>
        private static void LimparArquivosYolo(string caminhoCaseboard)
        {
            var cocoNames = Path.Combine(caminhoCaseboard, "coco.names");
            var vocNames = Path.Combine(caminhoCaseboard, "voc.names");
            var yolov4Cfg = Path.Combine(caminhoCaseboard, "yolov4.cfg");
            var yolov4Weights = Path.Combine(caminhoCaseboard, "yolov4.weights");

            if (System.IO.File.Exists(cocoNames))
                System.IO.File.Delete(cocoNames);

            if (System.IO.File.Exists(vocNames))
                System.IO.File.Delete(vocNames);

            if (System.IO.File.Exists(yolov4Cfg))
                System.IO.File.Delete(yolov4Cfg);

            if (System.IO.File.Exists(yolov4Weights))
                System.IO.File.Delete(yolov4Weights);
        }

        /// <summary>
        /// All four files must exist. With even one missing this returns false, which makes the
        /// caller offer a download of the full set.
        /// </summary>
        private static bool VerificaExistenciaDeArquivosYolo(string caminhoCaseboard)
        {
            var cocoNames = Path.Combine(caminhoCaseboard, "coco.names");
            var vocNames = Path.Combine(caminhoCaseboard, "voc.names");
            var yolov4Cfg = Path.Combine(caminhoCaseboard, "yolov4.cfg");
            var yolov4Weights = Path.Combine(caminhoCaseboard, "yolov4.weights");

            if (System.IO.File.Exists(cocoNames) &&
                System.IO.File.Exists(vocNames) &&
                System.IO.File.Exists(yolov4Cfg) &&
                System.IO.File.Exists(yolov4Weights))
                return true;

            return false;
        }

        /// <summary>
        /// Opens the installer Dependencies key under HKLM read-only; a missing key gives false. It
        /// skips subkeys whose lower-cased names contain "dotnet" or "microsoft". It returns true
        /// at the first remaining subkey whose DisplayName matches the fixed C++ runtime pattern,
        /// and false after checking them all.
        /// </summary>
        public static bool VerificaRegistroDoWindowsPeloDisplayName(string displayName)
        {
            var keyName = @"SOFTWARE\Classes\Installer\Dependencies";
            using (var key = Registry.LocalMachine.OpenSubKey(keyName))
            {
                if (key == null)
                    return false;

                foreach (var item in key.GetSubKeyNames().Where(n => !n.ToLower().Contains("dotnet") && !n.ToLower().Contains("microsoft")))
                {
                    using (var currentKey = Registry.LocalMachine.OpenSubKey($"{keyName}\\{item}"))
                    {
                        // Subkeys without a DisplayName value produce null here and are skipped by
                        // the empty check below.
                        var currentDisplayName = currentKey.GetValue("DisplayName")?.ToString();

                        if (string.IsNullOrEmpty(currentDisplayName))
                            continue;

                        // The pattern needs "C++ 2015-2019", then any text, then "(x64)", and it
                        // is case-sensitive. A DisplayName such as "... C++ 2015-2019
                        // Redistributable (x64) - 14.2" matches; the same name ending in "(x86)"
                        // does not.
                        if (Regex.IsMatch(currentDisplayName, @"C\+\+ 2015-2019.*\(x64\)"))
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when the runtime is already registered. Otherwise it asks, downloads and
        /// extracts a zip containing vcredist_x64.exe, runs it and waits for it, deletes it, and
        /// checks the registry again. A cancelled or failed installation therefore still ends in
        /// false.
        /// </summary>
        internal static bool VerificaRedistributable()
        {
            if (VerificaRegistroDoWindowsPeloDisplayName("Microsoft Visual C++ 2015-2019 Redistributable"))
                return true;

            if (CbMessageBox.Show(Lang.Message("O_componente_P0_nao_foi_encontrado_na_maquina_e_precisa_ser_instalado_Deseja_baixar_e_realizar_a_instalacao", "Microsoft Visual C++ 2015-2019 Redistributable"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                return false;

            var caminhoCaseboard = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var link = "https://downloads.example/MVCpp_Yolo.zip";
            var caminhoArquivoZip = Path.Combine(caminhoCaseboard, "MVCpp_Yolo.zip");

            if (!(new CbDownload(link, caminhoArquivoZip).ShowDialog() ?? false))
                return false;

            if (!System.IO.File.Exists(caminhoArquivoZip))
            {
                CbMessageBox.Show(Lang.Message("Nao_foi_possivel_encontar_o_arquivo_P0_Por_favor_tente_realizar_o_download_novamente", caminhoArquivoZip), MessageBoxImagem.Sorry);
                return false;
            }

            // Extraction throws if vcredist_x64.exe is already in the folder. Deleting the
            // installer after it runs lets a later call extract again.
            ZipFile.ExtractToDirectory(caminhoArquivoZip, caminhoCaseboard);
            if (System.IO.File.Exists(caminhoArquivoZip))
                System.IO.File.Delete(caminhoArquivoZip);

            var caminhoInstalador = Path.Combine(caminhoCaseboard, "vcredist_x64.exe");
            // Starts the installer through the shell, as a double-click would, and blocks the
            // calling thread until the installer process exits.
            Process.Start(new ProcessStartInfo(caminhoInstalador) { UseShellExecute = true }).WaitForExit();

            if (System.IO.File.Exists(caminhoInstalador))
                System.IO.File.Delete(caminhoInstalador);

            if (!VerificaRegistroDoWindowsPeloDisplayName("Microsoft Visual C++ 2015-2019 Redistributable"))
            {
                CbMessageBox.Show(Lang.Message("O_componente_nao_foi_instalado_Por_favor_conclua_a_instalacao_para_continuar"), MessageBoxImagem.Sorry);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates a new token source on every call and registers the callback to run on
        /// cancellation. It copies the token into ConfiguracaoCaseboard.Conexao, so database work
        /// that reads the token from that connection object is cancelled together with the
        /// callback.
        /// </summary>
        internal static void InicializarTokenDeCancelamento(Action metodoCancel)
        {
            CancellationTokenSource = new CancellationTokenSource();
            CancellationTokenSource.Token.Register(metodoCancel);
            ConfiguracaoCaseboard.Conexao.Token = CancellationTokenSource.Token;
        }

        /// <summary>
        /// Throws OperationCanceledException once CancelarAcao has run. Before the first
        /// InicializarTokenDeCancelamento it does nothing.
        /// </summary>
        internal static void VerificaCancelamentoDeTarefa()
        {
            if (CancellationTokenSource != null)
            {
                CancellationTokenSource.Token.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// CancellationTokenSource.Cancel runs the registered callbacks synchronously on the
        /// calling thread before it returns.
        /// </summary>
        internal static void CancelarAcao()
        {
            if (CancellationTokenSource != null)
                CancellationTokenSource.Cancel();
        }

        public static int Contagem { get; set; } = 0;

        /// <summary>
        /// Incremented after each successful five-minute check of the license database.
        /// </summary>
        public static int _contadorLicenca { get; set; } = 0;

        private static System.Timers.Timer tmConexaoLicencas { get; set; }



        /// <summary>
        /// 300000 ms is five minutes. System.Timers.Timer raises Elapsed on a thread-pool thread,
        /// which is why the handler marshals its work onto the dispatcher. It is called from the
        /// license worker, so the monitor exists only when a license database is configured.
        /// </summary>
        public static void IniciarMonitoramentoDeConexaoComBancoDeLicencas()
        {
            tmConexaoLicencas = new System.Timers.Timer();
            tmConexaoLicencas.Interval = 300000;//5 minutos
            tmConexaoLicencas.Elapsed += async (sender, e) => await Timer_Elapsed();
            tmConexaoLicencas.Start();
        }

        /// <summary>
        /// Runs the whole check inside Dispatcher.Invoke, so the UI thread is blocked while
        /// TestarConexao runs. Example: a failure after 5 minutes warns, a success after 10 resets
        /// the counter, a failure after 15 warns again, and one after 20 shuts down. On success
        /// with a logged-in user, the dynamic license is re-read and written back. The returned
        /// Task.Delay is what the Elapsed lambda awaits.
        /// </summary>
        static Task Timer_Elapsed()
        {
            try
            {
                Current.Dispatcher.Invoke(() =>
                {
                    if (!ConexaoBO.TestarConexao(ConfiguracaoCaseboard.ConexaoServidorLicencas))
                    {
                        if (tentativasReconexao == 0)
                        {
                            CbMessageBox.Show(Lang.Message("A_conexao_com_o_banco_de_licencas_falhou_Caso_a_reconexao_falhe_novamente_em_5_minutos_o_Caseboard_sera_encerrado"), MessageBoxImagem.Aviso);
                            tentativasReconexao++;
                            tmConexaoLicencas.Start();
                        }
                        else
                        {
                            CbMessageBox.Show(Lang.Message("A_conexao_com_o_banco_de_licencas_falhou_O_Caseboard_sera_encerrado_agora"), MessageBoxImagem.Aviso);
                            Current.Shutdown();
                        }
                    }
                    else
                    {
                        tentativasReconexao = 0;

                        //Atualiza o usuario enquanto o Caseboard está aberto
                        if (UsuarioLogado != null)
                        {
                            var helper = new LicencaDinamicaHelper();
                            // Re-reads the current user's dynamic license and writes it back
                            // through AtualizarLicenca. If the helper returns null, the property
                            // getter hands AtualizarLicenca a new empty LicencaDinamica instead.
                            LicencaDinamica = helper.GetLicencaDinamica();
                            helper.AtualizarLicenca(LicencaDinamica);
                        }
                        _contadorLicenca++;
                        //Reinicia o contador
                        tmConexaoLicencas.Start();
                    }
                });

                return Task.Delay(10);
            }
            catch (Exception e)
            {
                CbMessageBox.Show(e.Message, MessageBoxImagem.Erro);
                throw;
            }
        }

        public static void IniciarControleLicencaDinamica()
        {
        }

        /// <summary>
        /// Decides at login whether the user gets a dynamic license. An offline license with no
        /// user returns true without touching the database. A user who already has a license keeps
        /// it unless the same login is registered on another machine code. Otherwise free seats are
        /// counted first in the user's license group and then across the whole license database.
        /// Each refusal requests shutdown and returns false; success returns true.
        /// </summary>
        public static bool IniciarProcessoDeResgateDeLicencaDinamica()
        {
            // With an offline license and nobody logged in, nothing needs to be reserved, so the
            // license database is not queried at all.
            if (ConfiguracaoCaseboard.LicencaOffline != null && UsuarioLogado == null)
                return true;

            var helper = new LicencaDinamicaHelper();
            var registros = helper.GetRegistros();
            var licencaAtual = helper.GetLicencaDinamica();

            //Se o usuario já tem uma licença 
            if (licencaAtual != null)
            {
                CodigoMaquina = licencaAtual.CodigoMaquina;

                //Verifica se usuario está logado em mais de uma maquina
                var usuarioLogadoEmOutraMaquina = registros.Where(x => x.Usuario == UsuarioLogado.Login && x.CodigoMaquina != CodigoMaquina).FirstOrDefault();
                if (usuarioLogadoEmOutraMaquina != null)
                {
                    CbMessageBox.Show(Lang.Message("O_usuario_ja_possui_uma_licenca_em_uso"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    // Clearing the user also switches the main window back to the login button
                    // before shutdown.
                    UsuarioLogado = null;
                    Current.Shutdown();
                    return false;
                }

                licencaAtual.Usuario = UsuarioLogado.Login;
                helper.AtualizarLicenca(licencaAtual);

                //Carrega no APP
                LicencaDinamica = licencaAtual;
                return true;
            }

            //Se não tem uma licença, procura uma de acordo com o grupo do usuario logado 
            {
                // Takes QuantidadeLicencas from the license database record. The overall check
                // below uses it as the total from which active offline licenses are subtracted.
                var quantidadeLicencasUtilizadas = LicencaHelper.GetLicencaBancoDeLicencas().QuantidadeLicencas;
                var licencasOfflineAtivas = LicencaHelper.GetLicencasOfflineAtivas().Count();
                var grupoDeLicencas = LicencaHelper.GetGrupoDeLicencasDoUsuario(UsuarioLogado.UsuarioID);
                var quantidadeMaximaPermitidaParaGrupoDoUsuario = 0;

                // Free seats equal the group quota minus the group's active offline licenses minus
                // its dynamic registrations. Example: quota 10, 2 offline and 8 registrations
                // gives 0, which leads to refusal. A user in several groups is measured only
                // against the group with the largest quota; with quotas 5 and 12, the 12-seat
                // group is used.
                if (grupoDeLicencas.Count() == 1) //Se está associado a 1 grupo apenas
                {
                    quantidadeMaximaPermitidaParaGrupoDoUsuario =
                       grupoDeLicencas.FirstOrDefault().QuantidadeLicencas      - LicencaHelper.GetLicencasOfflineAtivas().Count(x => x.GrupoDeLicencaID == grupoDeLicencas.FirstOrDefault().GrupoID)     -    registros.Count(x => x.GrupoDeLicencaID == grupoDeLicencas.FirstOrDefault().GrupoID)     ;
                }
                else //Se está associado a mais de 1 grupo, faz a logica do maior grupo primeiro 
                {
                    var maiorGrupoDeLicencas = grupoDeLicencas.OrderByDescending(x => x.QuantidadeLicencas).FirstOrDefault();
                    quantidadeMaximaPermitidaParaGrupoDoUsuario =
                       maiorGrupoDeLicencas.QuantidadeLicencas                  - LicencaHelper.GetLicencasOfflineAtivas().Count(x => x.GrupoDeLicencaID == maiorGrupoDeLicencas.GrupoID)   -    registros.Count(x => x.GrupoDeLicencaID == maiorGrupoDeLicencas.GrupoID)   ;
                }

                //faz calculo considerando o grupo de licenças que o usuario pertence
                //A quantidade de usuarios logados em licenças dinamicas + licenças offline ativas, é igual a quantidade de licenças que ele tem 
                if (quantidadeMaximaPermitidaParaGrupoDoUsuario == 0)
                {
                    if (UsuarioLogado.Administrador)
                    {
                        if (CbMessageBox.Show(Lang.Message("Todas_as_licencas_do_seu_grupo_de_licencas_estao_em_uso_Deseja_abrir_o_administrador_de_licencas_para_liberar_uma_licenca"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Sorry) == MessageBoxResult.Yes)
                        {
                            new AdministradorLicencas().ShowDialog();
                            CbMessageBox.Show(Lang.Message("O_Caseboard_sera_encerrado_Abra_novamente_para_acessar_uma_licenca"), MessageBoxImagem.Informacao);
                            UsuarioLogado = null;
                            Current.Shutdown();
                            return false;
                        }
                        else
                        {
                            Current.Shutdown();
                            return false;
                        }
                    }
                    else
                    {
                        CbMessageBox.Show(Lang.Message("Todas_as_licencas_do_seu_grupo_de_licencas_estao_em_uso_Entre_em_contato_com_o_administrador_para_recuperar_uma_licenca"), MessageBoxImagem.Sorry);
                        Current.Shutdown();
                        return false;
                    }
                }

                //Faz calculo considerando todo o banco de licenças, a diferença entre a quantidade máxima de licenças e as licenças dinamicas utilizadas, precisa ser maior que 1
                else if (quantidadeLicencasUtilizadas - licencasOfflineAtivas <= registros.Count)
                {
                    if (UsuarioLogado.Administrador)
                    {
                        // This prompt opens the administrator for any answer other than No, while
                        // the group prompt above requires Yes.
                        if (CbMessageBox.Show(Lang.Message("Desculpe_mas_todas_as_licencas_disponiveis_estao_sendo_utilizadas_Deseja_abrir_o_Administrador_de_Licencas_para_liberar_uma_licenca"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Sorry) != MessageBoxResult.No)
                        {
                            new AdministradorLicencas
                            {
                                TituloJanela = Lang.Label("Administrador_de_Licencas"),
                                IconeJanela = "pack://application:,,,/Caseboard8.1;component/Images/IconesConfiguracoes/AdministrarLicencas.png"
                            }.ShowDialog();
                            CbMessageBox.Show(Lang.Message("O_Caseboard_sera_encerrado_Abra_novamente_para_acessar_uma_licenca"), MessageBoxImagem.Informacao);
                            UsuarioLogado = null;
                            Current.Shutdown();
                            return false;
                        }
                        else
                        {
                            Current.Shutdown();
                            return false;
                        }
                    }
                    else
                    {
                        CbMessageBox.Show(Lang.Message("Desculpe_mas_todas_as_licencas_disponiveis_estao_sendo_utilizadas_Entre_em_contato_com_um_administrador_do_Caseboard_para_verificar_a_possibilidade_de_liberar_uma_licenca"), MessageBoxImagem.Sorry);
                        UsuarioLogado = null;
                        Current.Shutdown();
                        return false;
                    }
                }

                //utiliza a licença
                var licencaBDL = LicencaHelper.GetLicencaBancoDeLicencas();

                helper.UsarLicencaDisponivel(grupoDeLicencas, licencaBDL.Ferramentas);
            }
            // Copies the machine code from whatever LicencaDinamica now holds. If nothing was
            // stored, the getter supplies an empty license instead.
            CodigoMaquina = LicencaDinamica.CodigoMaquina;

            return true;
        }

        /// <summary>
        /// Offline editions are decided only by the offline license. Online, a super administrator
        /// is always refused. Otherwise the tools flag string comes from the dynamic license when
        /// it names a user, else from the license database when there is no offline license, else
        /// from the offline license. A '1' at the tool's index is then still subject to the
        /// per-user segmentation check.
        /// </summary>
        public static bool VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta ferramentaAberta, bool mostrarMensagemParaUsuario = true)
        {
            if (VerificaVersaoOfflineCaseboard())
                return ValidarAberturaDeFerramentaOffline(ferramentaAberta, mostrarMensagemParaUsuario);

            if (UsuarioLogado.ValidarSeUsuarioEhSuperAdministrador())
            {
                CbMessageBox.Show(Lang.Message("Administradores_de_Usuarios_nao_sao_permitidos_a_utilizar_as_ferramentas_Caseboard"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return false;
            }
                

            // A new helper is stored on every call, so LicencaHelper refers to this instance from
            // here on everywhere it is read.
            LicencaHelper = new RegistroServidorLicencaHelper();

            var licencaDinamica = LicencaDinamica;
            var licencaOffline = ConfiguracaoCaseboard.LicencaOffline;

            var ferramentasDisponiveis = !string.IsNullOrEmpty(licencaDinamica.Usuario)
                ? licencaDinamica.FerramentasDisponiveis
                : licencaOffline == null
                    ? LicencaHelper.GetLicencaBancoDeLicencas().Ferramentas
                    : licencaOffline.FerramentasDisponiveis;

            var permiteAcesso = false;

            // The tool's enum value indexes the flag string and must be inside it. Example: flags
            // "1101" and tool value 2 give '0', so access is refused. A character other than '0'
            // or '1' leaves access false without any message, and the segmentation check below
            // still runs.
            switch (ferramentasDisponiveis.ToCharArray()[Convert.ToInt32(ferramentaAberta)])
            {
                case '0':
                    //Mostra mensagem para o usuário de que ele não possui licença para abrir esta ferramenta
                    if (mostrarMensagemParaUsuario)
                    {
                        CbMessageBox.Show(Lang.Message("Sua_licenca_nao_permite_o_uso_desta_ferramenta_Contate_seu_administrador_para_ter_acesso"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    }
                    return permiteAcesso;
                case '1':
                    permiteAcesso = true;
                    break;
                default:
                    break;
            }

            // Segmentation can only take access away; it never grants access the license flags
            // refused.
            if (!ValidarAcessoDoUsuarioAFerramenta(ferramentaAberta, LicencaHelper))
                permiteAcesso = false;

            return permiteAcesso;
        }

        /// <summary>
        /// No parameters record, or a record that does not list the logged-in user, allows the
        /// tool. A listed user needs '1' at the tool's index in the segmentation string. The
        /// refusal message is shown even when the caller asked for no messages.
        /// </summary>
        private static bool ValidarAcessoDoUsuarioAFerramenta(Ferramenta ferramentaAberta, RegistroServidorLicencaHelper registro)
        {
            var parametros = registro.GetParametrosFerramentas();
            
            
            if (parametros == null)
                return true;

            if (!parametros.Parametros.Any(x => x.UsuarioID == UsuarioLogado.UsuarioID))
                return true;

            if (FerramentaHelper.GetSegmentacaoDoUsuarioLogado(parametros)[Convert.ToInt32(ferramentaAberta)] == '1')
                return true;

            CbMessageBox.Show(Lang.Message("Voce_nao_possui_permissao_para_utilizar_esta_ferramenta_Contate_um_administrador_Caseboard_para_alterar_a_segmentacao_do_seu_usuario"), MessageBoxImagem.Sorry);
            return false;
        }

        /// <summary>
        /// Builds an offline license for group 0 from the machine activation key, a newly generated
        /// machine code and a 10-character ShortID. It expires six months after creation and takes
        /// its tool flags from the configured edition. AddMonths clamps the day, so a creation on
        /// day 31 whose sixth month has 30 days expires on day 30.
        /// </summary>
        internal static LicencaOffline GerarLicencaOffline()
        {
            var licencaOffline = new LicencaOffline
            {
                GrupoDeLicencaID = 0,
                CodigoAtivacao = ConfiguracaoCaseboard.ChaveAtivacaoMaquina.CodigoAtivacao,
                CodigoMaquina = Licenca.GeraCodigoAtivacao(),
                LicencaID = ShortID.Generate(10, false, false),
                DataCriacao = DateTime.Now,
                DataExpiracao = GetDataExpiracaoLicencaLiteEducational(),
                FerramentasDisponiveis = GetFerramentasDisponiveisLiteEducational(),
                VersaoCaseboard = (VersaoCaseboard)ConfiguracaoCaseboard.VersaoCaseboard,
            };
            return licencaOffline;
        }

        /// <summary>
        /// Returns a fixed flag string per edition, read by position with '1' meaning allowed.
        /// Academico and Educacional each have their own string; every other edition, Light
        /// included, gets the last one.
        /// </summary>
        private static string GetFerramentasDisponiveisLiteEducational()
        {
            //Caso Acadêmico
            if (ConfiguracaoCaseboard.VersaoCaseboard == VersaoCaseboard.Academico)
                return "11111101111111111111111101111111100011111111111111";

            //Caso Educacional
            if (ConfiguracaoCaseboard.VersaoCaseboard == VersaoCaseboard.Educacional)
                return "11011101010100011001000000001100000001111111111111";

            return "11011101010100000000000000001100000001111111111111";
        }

        private static DateTime GetDataExpiracaoLicencaLiteEducational()
        {
            return DateTime.Now.AddMonths(6);
        }

        /// <summary>
        /// Indexes the offline license's flag string by the tool's enum value. Only '0' refuses,
        /// optionally showing CbAvisoVersao. Any other character allows, whereas the online path
        /// denies on an unexpected character.
        /// </summary>
        private static bool ValidarAberturaDeFerramentaOffline(Ferramenta ferramentaAberta, bool mostrarMensagemParaUsuario)
        {
            switch (ConfiguracaoCaseboard.LicencaOffline.FerramentasDisponiveis[Convert.ToInt32(ferramentaAberta)])
            {
                case '0':
                    //Mostra mensagem para o usuário de que ele não possui licença para abrir esta ferramenta
                    if (mostrarMensagemParaUsuario)
                        new CbAvisoVersao().ShowDialog();
                    return false;
                case '1':
                default:
                    return true;
            }
        }

        /// <summary>
        /// Educacional, Light and Academico count as offline editions. For these, tool checks use
        /// only the offline license, and Application_Exit does not release a dynamic license.
        /// </summary>
        internal static bool VerificaVersaoOfflineCaseboard()
        {
            switch (ConfiguracaoCaseboard.VersaoCaseboard)
            {
                case VersaoCaseboard.Educacional:
                case VersaoCaseboard.Light:
                case VersaoCaseboard.Academico:
                    return true;
                default:
                    return false;
            }
        }

        //Método será chamado quando receber mensagem avisando que foi revogado
        private static void RevalidarLicencaDinamica(LicencaDinamica licencaAtual)
        {
            // A revoked license starts the ten-second shutdown timer before showing the modal
            // message, so the shutdown does not wait for the user to close it. A valid license
            // resets the warning counter and is written back. A null license escalates: the first
            // and second times only warn, and the third closes the main window. NotificaLicenca
            // calls this only when revogada is true.
            var helper = new LicencaDinamicaHelper();

            //Se ainda está validando a licença Dinâmica do usuário atual
            if (licencaAtual != null)
            {
                if (licencaAtual.revogada)
                {
                    ContarTempoEncerramento();
                    CbMessageBox.Show(Lang.Message("Sua_licenca_dinamica_foi_revogada_por_um_administrador_O_Caseboard_sera_encerrado_agora"), MessageBoxImagem.Sorry);
                    if (Application.Current != null)
                    {
                        helper.FinalizarUsoLicenca();
                        Application.Current.MainWindow.Close();
                    }
                }
                else
                {
                    avisosLicencaDinamicaRevogada = 0;
                    helper.AtualizarLicenca(licencaAtual);
                }
            }
            else
            {
                if (avisosLicencaDinamicaRevogada == 0)
                {
                    CbMessageBox.Show(Lang.Message("Nao_foi_possivel_validar_sua_licenca_dinamica_O_Caseboard_sera_encerrado_depois_de_mais_duas_tentativas_Por_favor_salve_os_seus_trabalhos_e_reinicie_o_Caseboard"), MessageBoxImagem.Sorry);
                    avisosLicencaDinamicaRevogada++;
                }
                else if (avisosLicencaDinamicaRevogada == 1)
                {
                    CbMessageBox.Show(Lang.Message("Nao_foi_possivel_validar_sua_licenca_dinamica_O_Caseboard_sera_encerrado_depois_de_mais_uma_tentativa_Por_favor_salve_os_seus_trabalhos_e_reinicie_o_Caseboard"), MessageBoxImagem.Sorry);
                    avisosLicencaDinamicaRevogada++;
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Foram_realizadas_duas_tentativas_de_obtencao_de_licenca_dinamica_sem_sucesso_O_Caseboard_sera_encerrado_agora"), MessageBoxImagem.Sorry);
                    Application.Current.MainWindow.Close();
                }

            }
        }

        /// <summary>
        /// 10000 ms is ten seconds. The timer keeps its default AutoReset, so if the process is
        /// still alive after a tick, the next tick repeats the release and shutdown.
        /// </summary>
        private static void ContarTempoEncerramento()
        {
            var timer = new System.Timers.Timer();
            timer.Interval = 10000;
            timer.Elapsed += async (sender, e) => await Tempo_Encerramento();
            timer.Start();
        }

        /// <summary>
        /// Releases the dynamic license and shuts down on the UI thread. When Application.Current
        /// is null, nothing is dispatched and only the completed delay is returned.
        /// </summary>
        private static Task Tempo_Encerramento()
        {
            try
            {
                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var helper = new LicencaDinamicaHelper();
                        helper.FinalizarUsoLicenca();
                        Current.Shutdown();
                    });
                }
                return Task.Delay(10);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }


        }

        public static bool Elapsed { get; set; }
        private static System.Threading.Tasks.Task HandlerTimer()
        {
            try
            {
                Elapsed = true;
                while (true)
                {
                    if (Application.Current != null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            CbMessageBox.Show(Lang.Message("Sua_licenca_dinamica_foi_revogada_por_um_administrador_O_Caseboard_sera_encerrado_agora"), MessageBoxImagem.Sorry);
                            var helper = new LicencaDinamicaHelper();
                            helper.FinalizarUsoLicenca();
                            Application.Current.MainWindow.Close();

                        });
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        #endregion

        #region Definição de Endereçamentos de Arquivo
        /// <summary>
        /// Builds "&lt;ApplicationData&gt;\solrezo\Caseboard" and creates the folder on every read
        /// when it is missing. Every path property here builds on it, so reading any of them
        /// ensures the folder exists.
        /// </summary>
        public static string DefaultAppPath
        {
            get
            {
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ApplicationFolderName);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        /// <summary>
        /// Subfolder that holds modelo.cb8, also created on demand.
        /// </summary>
        public static string DefaultSchemaPath
        {
            get
            {
                var path = Path.Combine(DefaultAppPath, "Schema");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        /// <summary>
        /// Configuration, startup parameters and explode conditions live directly in the
        /// application folder, while the model file lives in the Schema subfolder.
        /// </summary>
        public static string CaminhoDefaultArquivoConfiguracao => Path.Combine(DefaultAppPath, "conf.cb8");

        public static string CaminhoDefaultArquivoDeEntrada => Path.Combine(DefaultAppPath, "Params.json");

        public static string CaminhoDefaultArquivoCondicoesExplodir => Path.Combine(DefaultAppPath, "condExp.cb8");

        public static string CaminhoDefaultArquivoModelo => Path.Combine(DefaultSchemaPath, "modelo.cb8");

        public static string CaminhoDefaultArquivoRedesSociais => Path.Combine(DefaultAppPath, "RedesSociais.sqlite");

        /// <summary>
        /// The DadosLocais subfolder is created on demand. This property and the four after it are
        /// the destinations used by CriarArquivoDeBaseLocal and CriarArquivoDeModeloDeDadosPadrao.
        /// CarregarConexoesLocais uses the analysis and history data files as its LocalDB
        /// databases.
        /// </summary>
        public static string CaminhoDefaultModeloPadrao
        {
            get
            {
                var path = Path.Combine(DefaultAppPath, "DadosLocais");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return Path.Combine(path, "cbmodelo.mcbx");
            }
        }

        public static string CaminhoDefaultBaseLocal
        {
            get
            {
                var path = Path.Combine(DefaultAppPath, "DadosLocais");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return Path.Combine(path, "caseboard.mdf");
            }
        }

        public static string CaminhoDefaultHistoricoLocal
        {
            get
            {
                var path = Path.Combine(DefaultAppPath, "DadosLocais");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return Path.Combine(path, "caseboard_h.mdf");
            }
        }

        public static string CaminhoDefaultBaseLocalLog
        {
            get
            {
                var path = Path.Combine(DefaultAppPath, "DadosLocais");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return Path.Combine(path, "caseboard_log.ldf");
            }
        }

        public static string CaminhoDefaultHistoricoLocalLog
        {
            get
            {
                var path = Path.Combine(DefaultAppPath, "DadosLocais");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return Path.Combine(path, "caseboard_h_Log.ldf");
            }
        }

        /// <summary>
        /// Computed once by AtributoHelper with both flags false and cached in Properties. With no
        /// setter, every caller shares the same list.
        /// </summary>
        public static List<AtributoModelo> AtributosPadraoEntidade
        {
            get
            {

                if (Application.Current.Properties["AtributosPadraoEntidade"] == null)
                {
                    Application.Current.Properties["AtributosPadraoEntidade"] = AtributoHelper.GetAtributosPadraoEntidade(false, false);
                }
                return Application.Current.Properties["AtributosPadraoEntidade"] as List<AtributoModelo>;
            }
        }

        public static List<AtributoModelo> AtributosPadraoLigacao
        {
            get
            {

                if (Application.Current.Properties["AtributosPadraoLigacao"] == null)
                {
                    Application.Current.Properties["AtributosPadraoLigacao"] = AtributoHelper.GetAtributosPadraoLigacao(false, false);
                }
                return Application.Current.Properties["AtributosPadraoLigacao"] as List<AtributoModelo>;
            }
        }
        #endregion

        #region Atualização do Modelo

        /// <summary>
        /// Compares the server's latest model version with the one recorded in the configuration
        /// and reloads the model on any difference, lower as well as higher. Example: local 3 and
        /// server 4 update, and so do local 3 and server 2. The model file is saved before the
        /// configuration, so a failure between the two leaves the old version number and the next
        /// run downloads again.
        /// </summary>
        public static void AtualizarModelo()
        {

            // Without an analysis connection there is no server to query, so the local model is
            // kept.
            if (ConfiguracaoCaseboard.ConexaoServidorAnalise == null) return;

            int versao;
            try
            {
                versao = ModeloBO.RecuperaUltimaVersao(ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    Lang.Message("Erro_ao_checar_a_versao_do_schema.") + "\n" + ex.Message,
                    Lang.Label("Caseboard"));
                return;
            }

            if (versao != ConfiguracaoCaseboard.VersaoModelo)
            {
                CbMessageBox.Show(Lang.Message("Foi_encontrado_um_novo_modelo_no_servidor_de_dados_e_ele_sera_atualizado_agora"));

                try
                {

                    // Returns the encrypted model bytes and its GUID; the second tuple value is
                    // discarded.
                    var (modelo, _, guid) = ModeloBO.RetornaModeloAtual(ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise);

                    if (modelo == null)
                    {
                        CbMessageBox.Show(Lang.Message("Modelo_nao_encontrado"));
                        return;
                    }

                    // The local connection settings are captured before decryption overwrites the
                    // model. They are restored afterwards only when their analysis server name is
                    // filled. Example: a local model pointing at server X still points at X after
                    // the update, while an empty server name keeps the downloaded connection.
                    ConexaoCaseboard conexaoCaseboard = null;

                    if (!string.IsNullOrEmpty(Modelo.ConexaoCaseboard.ConexaoServidorAnalise.Servidor))
                    {
                        conexaoCaseboard = Modelo.ConexaoCaseboard;
                    }

                    Serializador.DescriptografarModelo(Encoding.UTF8.GetString(modelo), true);

                    Modelo.Versao = versao;
                    Modelo.GuID = guid;

                    if (conexaoCaseboard != null)
                    {
                        Modelo.ConexaoCaseboard = conexaoCaseboard;
                    }

                    SalvarArquivoModelo();

                    // Recording the new version only after the model file is saved keeps the
                    // configuration from claiming a version whose model was never written.
                    ConfiguracaoCaseboard.VersaoModelo = versao;

                    SalvarArquivoConfiguracao();

                    if (Modelo.Ligacoes != null)
                    {
                        Modelo.Ligacoes.Add(Modelo.LigacaoGenerica);
                    }
                    CbMessageBox.Show(Lang.Message("Modelo_atualizado_com_sucesso."));
                }
                catch (Exception ex)
                {
                    CbMessageBox.Show(ex.Message);
                }
            }
        }

        #endregion

        #region Overrides Application

        /// <summary>
        /// Runs only with a logged-in user on an online edition. It releases the dynamic license,
        /// then stops the license listener for Oracle or SQL Server. When the analysis database is
        /// SQL Server, it also stops the three case-manager table dependencies. Offline editions
        /// return before releasing anything.
        /// </summary>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            if (UsuarioLogado != null)
            {
                if (VerificaVersaoOfflineCaseboard())
                    return;

                //Desativa a licença Dinâmica do usuário
                var helper = new LicencaDinamicaHelper();
                helper.FinalizarUsoLicenca();

                switch (ConfiguracaoCaseboard.ConexaoServidorLicencas.Tipo)
                {
                    case BancoDeDados.Oracle:
                        OracleLicencas = null;
                        break;
                    case BancoDeDados.SqlServer:
                        dependencyLicencas.Stop();
                        break;
                }

                if (ConfiguracaoCaseboard.ConexaoServidorAnalise.Tipo == BancoDeDados.SqlServer)
                {
                    DependencyMensagem.Stop();
                    DependencyNotificacao.Stop();
                    DependencySolicitacao.Stop();
                }
            }
        }

        /// <summary>
        /// Closes every ChromelessWindow except the main window; windows of other types stay open.
        /// </summary>
        public static void FecharTodasAsFerramentasCaseboard()
        {
            foreach (var w in Current.Windows)
            {
                if (w != Current.MainWindow && w is ChromelessWindow)
                {
                    (w as ChromelessWindow).Close();
                }
            }
        }

        #endregion

        /// <summary>
        /// Turns the executing assembly's path into the manifest path by replacing ".dll" with
        /// ".exe" and appending ".manifest"; for example "App.dll" becomes "App.exe.manifest". It
        /// returns the version attribute of the first assemblyIdentity in the asm.v1 namespace, or
        /// null when that attribute is absent. Any failure, including the explicit throw for a
        /// missing element, falls back to the assembly version.
        /// </summary>
        internal static string GetVersaoDaAplicacao()
        {
            var caminho = Assembly.GetExecutingAssembly().Location;

            // Defina o caminho do arquivo XML que contém o número da versão => Caseboard.app.manifest
            string manifestFilePath = caminho.Replace(".dll", ".exe") + ".manifest";     

            try
            {
                // Carregue o conteúdo do manifesto como um documento XML
                XDocument xdoc = XDocument.Parse(System.IO.File.ReadAllText(manifestFilePath), LoadOptions.None);

                // Defina o namespace (se houver) para os elementos XML
                XNamespace asmv1 = "urn:schemas-microsoft-com:asm.v1";

                // Encontre o elemento assemblyIdentity
                XElement assemblyIdentity = xdoc.Descendants(asmv1 + "assemblyIdentity").FirstOrDefault();

                if (assemblyIdentity == null)
                {
                    throw new Exception(Lang.Message("Nao_foi_possivel_localizar_as_informacoes_de_versao"));
                }

                // Obtenha o valor do atributo "version"
                return assemblyIdentity.Attribute("version")?.Value;
            }
            catch
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Returns true when the stored machine key validates, or when the Ativacao dialog returns
        /// true. A false or null dialog result, or any exception, requests shutdown and returns
        /// false. StartCaseboard shows the main window only after this returns true.
        /// </summary>
        private bool ValidarChaveMaquina()
        {
            try
            {
                if (!Licenca.ValidarChaveMaquina(ConfiguracaoCaseboard.ChaveAtivacaoMaquina))
                {
                    if (!(new Ativacao().ShowDialog() ?? false))
                    {
                        Current.Shutdown();
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(Lang.Message("Ocorreu_um_erro:_P0") + " " + ex.Message);
                Current.Shutdown();
                return false;
            }
        }

        /// <summary>
        /// Shows a message when no usage license is available but does not stop the application.
        /// Only an exception shuts it down.
        /// </summary>
        private void ValidarLicencasDeUso()
        {
            try
            {
                if (!Licenca.ValidarLicencasDeUso())
                {
                    CbMessageBox.Show(Lang.Message("Nao_ha_licenca_disponivel"));
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(Lang.Message("Ocorreu_um_erro:_P0") + " " + ex.Message);
                Current.Shutdown();
            }
        }

        /// <summary>
        /// Shows CaseboardSplash and blocks the UI thread for one second before closing it; nothing
        /// else happens here.
        /// </summary>
        private void BuscarAtualizacao()
        {
            try
            {
                var f = new CaseboardSplash();
                f.Show();
                Thread.Sleep(1000);
                f.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(Lang.Message("Ocorreu_um_erro:_P0") + " " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the entry assembly's version. If reading it throws, for instance because there
        /// is no entry assembly, it returns "not installed".
        /// </summary>
        private string GetVersaoCaseboard()
        {
            try
            {
                return Assembly.GetEntryAssembly().GetName().Version.ToString();
            }
            catch (Exception)
            {
                return "not installed";
            }
        }

        private void MostrarWhatsNew()
        {
            if (ConfiguracaoCaseboard.MostrarWhatsNew) { }
        }

        /// <summary>
        /// Resolves the local host name and returns the first IPv4 address, matched by the enum
        /// name "InterNetwork". Example: a list holding an IPv6 address and then an IPv4 address
        /// returns the IPv4 one; a list without IPv4 returns an empty string.
        /// </summary>
        private string ResgatarIPDaMaquina()
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily.ToString() == "InterNetwork")
                {
                    return ip.ToString();
                }
            }

            return "";
        }

        /// <summary>
        /// Creates Params.json with an empty "args" when the file is missing. A non-empty value
        /// becomes CaminhoArquivoAbertura and is blanked in the file, so the next start finds an
        /// empty value and does not reopen the same file.
        /// </summary>
        private void CarregarArgumentosDeEntrada()
        {
            if (!System.IO.File.Exists(CaminhoDefaultArquivoDeEntrada))
            {
                CriarArquivoDeEntradaDeParametros();
            }

            var json = System.IO.File.ReadAllText(CaminhoDefaultArquivoDeEntrada);
            var jsonObject = JObject.Parse(json);

            if (!string.IsNullOrEmpty(jsonObject["args"].ToString()))
            {
                CaminhoArquivoAbertura = jsonObject["args"].ToString();
                jsonObject["args"] = string.Empty;
                json = jsonObject.ToString();
                System.IO.File.WriteAllText(CaminhoDefaultArquivoDeEntrada, json);
            }
        }

        /// <summary>
        /// Does nothing without a license database record. When no ParametrosFerramentas record
        /// exists yet, it builds one from every user and the license's tools string and commits it.
        /// An existing record is never overwritten.
        /// </summary>
        internal static void CarregarParametrosFerramentas()
        {
            var licenca = LicencaHelper.GetLicencaBancoDeLicencas();

            if (licenca == null)
                return;

            if (LicencaHelper.GetParametrosFerramentas() == null)
            {
                //criar registro de ParametrosFerramenta

                var parametrosFerramentas = new ParametrosFerramentas();
                
                FerramentaHelper.CarregarParametros(parametrosFerramentas, LicencaHelper.GetUsuarios(), licenca.Ferramentas);
                LicencaHelper.Add(parametrosFerramentas);
                LicencaHelper.EfetivarAlteracoes();
            }
        }

        /// <summary>
        /// Writes a JSON object whose only property is an empty "args", the shape
        /// CarregarArgumentosDeEntrada expects.
        /// </summary>
        private void CriarArquivoDeEntradaDeParametros()
        {
            var jsonObject = new JObject
            {
                ["args"] = string.Empty,
            };

            var json = jsonObject.ToString();
            System.IO.File.WriteAllText(CaminhoDefaultArquivoDeEntrada, json);
        }

        /// <summary>
        /// The order matters. The pending path and bundled files come first; the configuration must
        /// be loaded before the locale, which reads its language; the model and explode conditions
        /// load after the locale so their errors appear localized; the main window is created last.
        /// The first command-line argument is only displayed, because the file to open comes from
        /// Params.json.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (e.Args.Length > 0)
            {
                MessageBox.Show(e.Args[0]);
            }
            CarregarArgumentosDeEntrada();
            Graphics.PageUnit = GraphicsUnit.Pixel;//GMap.NET determina tamanho dos rótulos assim

            // DNS failures here are not caught and end startup.
            IPMaquina = ResgatarIPDaMaquina();
            CriarArquivoDeModeloDeDadosPadrao();
            CriarArquivoDeBaseLocal();
            CarregarArquivoConfiguracao();
            Lang.SetLocale(IdiomaCaseboard.GetCultureInfo(ConfiguracaoCaseboard.Idioma));
            CarregarArquivoModelo();
            CarregarArquivoCondicoesExplodir();
            CarregarGuidBancodeDadosNoModelo();
            StartCaseboard();
        }

        /// <summary>
        /// The configuration returns its application code together with a flag. When the flag is
        /// set, the configuration is saved to disk before the code is returned.
        /// </summary>
        internal static string GetCodigoAplicacao()
        {
            var (codigoSalvo, salvar) = ConfiguracaoCaseboard.GetCodigoAplicacao();
            if (salvar)
                SalvarArquivoConfiguracao();

            return codigoSalvo;
        }

        /// <summary>
        /// Returns true while the stored validity is on or after now. A missing validity, a
        /// declined renewal or a failed activation switches the machine to Lite and returns false.
        /// The messages announce closing, but this method itself never calls Shutdown, so the
        /// caller has to act on false.
        /// </summary>
        internal static bool VerificarValidadeDaVersaoEducadional()
        {
            if (ConfiguracaoCaseboard.ValidadeVersao == null)
            {
                CbMessageBox.Show(Lang.Message("Renovacao_da_versao_Educacional_nao_efetuada_Uma_versao_Lite_sera_ativada_para_uso_nesta_maquina_O_Caseboard_encerrara_agora"));

                AtivarVersaoLite();
                return false;
            }

            if (ConfiguracaoCaseboard.ValidadeVersao >= DateTime.Now)
                return true;

            if (CbMessageBox.Show(Lang.Message("A_versao_Educacional_ativa_nesta_maquina_nao_e_mais_valida_Deseja_renovar_a_versao_atual"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
            {
                if (new Ativacao().ShowDialog() ?? false)
                    return true;
            }

            CbMessageBox.Show(Lang.Message("Renovacao_da_versao_Educacional_nao_efetuada_Uma_versao_Lite_sera_ativada_para_uso_nesta_maquina_O_Caseboard_encerrara_agora"));
            AtivarVersaoLite();
            return false;
        }

        /// <summary>
        /// Clears the key's expiry, stamps the Light edition string on the machine key and saves
        /// the configuration so the change survives a restart.
        /// </summary>
        private static void AtivarVersaoLite()
        {
            ConfiguracaoCaseboard.ChaveAtivacaoMaquina.DataValidade = null;
            ConfiguracaoCaseboard.ChaveAtivacaoMaquina.VersaoCaseboard = LicencaBancoDeLicencas.GetStringVersaoCaseboard(VersaoCaseboard.Light);
            SalvarArquivoConfiguracao();
        }

        /// <summary>
        /// Replaces the user's connections with a single default one that points at two LocalDB
        /// files for analysis and history, using integrated security, and rebuilds the matching
        /// helpers. If LocalDB is not registered, it downloads and runs its installer and waits
        /// three seconds; cancelling the download shuts down. It then runs SqlLocalDB, saves the
        /// configuration and checks the model version.
        /// </summary>
        internal static void CarregarConexoesLocais()
        {
            var conexao = new ConexaoCaseboard();

            conexao.NomeConexao = "Caseboard";
            conexao.Default = true;
            conexao.ConexaoServidorAnalise = new Conexao
            {
                BancoDeDados = CaminhoDefaultBaseLocal,
                Servidor = @"(LocalDB)\MSSQLLocalDB",
                Tipo = BancoDeDados.LocalDB,
                UsarSegurancaIntegrada = true
            };
            conexao.ConexaoServidorHistorico = new Conexao
            {
                BancoDeDados = CaminhoDefaultHistoricoLocal,
                Servidor = @"(LocalDB)\MSSQLLocalDB",
                Tipo = BancoDeDados.LocalDB,
                UsarSegurancaIntegrada = true
            };

            DBHelpers[TipoConexao.Analise] = new DBHelper(conexao.ConexaoServidorAnalise);
            DBHelpers[TipoConexao.Historico] = new DBHelper(conexao.ConexaoServidorHistorico);

            ConfiguracaoCaseboard.MinhasConexoesCaseboard.Clear();
            ConfiguracaoCaseboard.MinhasConexoesCaseboard.Add(conexao);

            if (!VerificaInstalacaocaDB())
            {
                if (!(new CbDownload("https://downloads.example/SqlLocalDB.msi", Path.Combine(Environment.CurrentDirectory, "SqlLocalDB.msi")).ShowDialog() ?? false))
                {
                    Current.Shutdown();
                    return;
                }

                var caminhoArquivo = Path.Combine(Environment.CurrentDirectory, "SqlLocalDB.msi");
                Process.Start(new ProcessStartInfo(caminhoArquivo) { UseShellExecute = true }).WaitForExit();

                if (System.IO.File.Exists(caminhoArquivo))
                    System.IO.File.Delete(caminhoArquivo);

                Thread.Sleep(3000);
            }

            // A fixed Program Files location is tried first; otherwise the bare executable name is
            // resolved through the search path. The i, c and s arguments are SqlLocalDB's info,
            // create and start commands. The three processes are started without waiting, so they
            // may run at the same time.
            if (System.IO.File.Exists(@"C:\Program Files\Microsoft SQL Server\150\Tools\Binn\Sqllocaldb.exe"))
            {
                var proc = Process.Start(@"C:\Program Files\Microsoft SQL Server\150\Tools\Binn\Sqllocaldb.exe", "i");
                var proc2 = Process.Start(@"C:\Program Files\Microsoft SQL Server\150\Tools\Binn\Sqllocaldb.exe", "c");
                var proc3 = Process.Start(@"C:\Program Files\Microsoft SQL Server\150\Tools\Binn\Sqllocaldb.exe", "s");
            }
            else
            {
                var proc = Process.Start(@"Sqllocaldb.exe", "i");
                var proc2 = Process.Start(@"Sqllocaldb.exe", "c");
                var proc3 = Process.Start(@"Sqllocaldb.exe", "s");
            }

            SalvarArquivoConfiguracao();
            AtualizarModelo();
        }

        /// <summary>
        /// LocalDB counts as installed when its "Installed Versions" registry key exists, whatever
        /// it contains.
        /// </summary>
        private static bool VerificaInstalacaocaDB()
        {
            RegistryKey registrokey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server Local DB\Installed Versions", false);

            if (registrokey == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies bundled data and log files from the application's DadosLocais folder into the
        /// user folder, but only when the destination is missing, so existing user data is never
        /// overwritten. The chain stops at the first missing bundled file: without the bundled
        /// analysis log file, the history files are not copied either.
        /// </summary>
        private void CriarArquivoDeBaseLocal()
        {
            var pathArquivoMdfBaseCaseboard = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"DadosLocais\caseboard.mdf");
            var pathArquivoLdfBaseCaseboard = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"DadosLocais\caseboard_log.ldf");
            // Se a base de dados não existe, copia o arquivo mdf
            if (!System.IO.File.Exists(pathArquivoMdfBaseCaseboard))
                return;

            if (!System.IO.File.Exists(CaminhoDefaultBaseLocal))
            {
                System.IO.File.Copy(pathArquivoMdfBaseCaseboard, CaminhoDefaultBaseLocal);
            }

            if (!System.IO.File.Exists(pathArquivoLdfBaseCaseboard))
                return;

            if (!System.IO.File.Exists(CaminhoDefaultBaseLocalLog))
            {
                System.IO.File.Copy(pathArquivoLdfBaseCaseboard, CaminhoDefaultBaseLocalLog);
            }

            var pathH = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"DadosLocais\caseboard_h.mdf");
            var pathHLog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"DadosLocais\caseboard_h_log.ldf");
            if (!System.IO.File.Exists(pathH))
                return;

            if (!System.IO.File.Exists(CaminhoDefaultHistoricoLocal))
            {
                System.IO.File.Copy(pathH, CaminhoDefaultHistoricoLocal);
            }

            if (!System.IO.File.Exists(pathHLog))
                return;

            if (!System.IO.File.Exists(CaminhoDefaultHistoricoLocalLog))
            {
                System.IO.File.Copy(pathHLog, CaminhoDefaultHistoricoLocalLog);
            }
        }

        /// <summary>
        /// Installs a built-in administrator with ID 0 belonging to group 0. Assigning it through
        /// UsuarioLogado also switches the main window to the logout button showing "A".
        /// </summary>
        internal static void InicializarUsuarioPadrao()
        {
            UsuarioLogado = new Usuario()
            {
                UsuarioID = 0,
                Administrador = true,
                Login = "Admin",
                NomeCompleto = "Administrador",
                GruposUsuarioPertence = new ObservableCollection<int>() { 0 }
            };
        }

        /// <summary>
        /// Copies the bundled default model once; an existing user copy is kept.
        /// </summary>
        private void CriarArquivoDeModeloDeDadosPadrao()
        {
            var modeloPadrao = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"DadosLocais\cbmodelo.mcbx");
            if (System.IO.File.Exists(modeloPadrao))
            {
                if (!System.IO.File.Exists(CaminhoDefaultModeloPadrao))
                {
                    System.IO.File.Copy(modeloPadrao, CaminhoDefaultModeloPadrao);
                }
            }
        }

        /// <summary>
        /// MainWindow is assigned before validation, so code that runs during validation and reads
        /// Current.MainWindow, such as the UsuarioLogado setter, already finds this window. The
        /// window is shown only after the key check passes and the splash has closed.
        /// </summary>
        protected void StartCaseboard()
        {
            var mainWindow = new CellphoneExplorer();
            MainWindow = mainWindow;
            if (!ValidarChaveMaquina())
                return;
            BuscarAtualizacao();
            mainWindow.Show();
        }

        protected void StartCellphoneExplorer()
        {
            var mainWindow = new CellphoneExplorer();
            MainWindow = mainWindow;
            mainWindow.Show();
        }

        /// <summary>
        /// Static worker whose handlers are attached in the constructor and which
        /// CarregarArquivoConfiguracao starts.
        /// </summary>
        public static readonly System.ComponentModel.BackgroundWorker WorkerColab  = new System.ComponentModel.BackgroundWorker();

        private void WorkerColab_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// TaskColab is called without awaiting. DoWork therefore returns at TaskColab's first
        /// await and the worker reports completion while listening continues elsewhere. This try
        /// block only sees exceptions thrown before that first await.
        /// </summary>
        private void WorkerColab_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                TaskColab(ConfiguracaoCaseboard.ConexaoColab.ConnectionString);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// The Notification handler is attached before LISTEN runs, so no message on either channel
        /// reaches an unsubscribed connection. LISTEN failures are ignored. The endless Wait loop
        /// blocks its thread, and each Wait delivers pending notifications to the handler. The
        /// connection is never closed.
        /// </summary>
        static async Task TaskColab(string conexaoColab)
        {
            var conn = new NpgsqlConnection(conexaoColab);
            await conn.OpenAsync();

            conn.Notification += (o, e) =>
            {
                NotificaColab(e.Payload);
            };

            using (var listenCmd = new NpgsqlCommand("LISTEN atualizarequisicao;", conn))
            {
                try
                {
                    listenCmd.ExecuteNonQuery();
                }
                catch (Exception)
                {
                }
            }

            using (var listenCmd2 = new NpgsqlCommand("LISTEN atualizaresposta;", conn))
            {
                try
                {
                    listenCmd2.ExecuteNonQuery();
                }
                catch (Exception)
                {
                }
            }

            while (true)
            {
                conn.Wait();
            }
        }

        /// <summary>
        /// Runs on the UI thread. A payload whose "cbrequisicoes" value equals "cbrequisicoes"
        /// carries a request id in "data", for example
        /// {"cbrequisicoes":"cbrequisicoes","action":"INSERT","data":42}. For each open
        /// CaseboardColab window, an action other than UPDATE refreshes the window only if its
        /// active user is among the request's senders, while UPDATE changes that request's status
        /// in place. A payload without the key refreshes every RequisicaoVisualizar window. The
        /// main window's notification count is refreshed in both cases.
        /// </summary>
        private static void NotificaColab(string payload)
        {
            try
            {
                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        //Atualizar requisições
                        var objetoAux = JObject.Parse(payload);
                        if (objetoAux["cbrequisicoes"] != null)
                        {
                            if (Convert.ToString(objetoAux["cbrequisicoes"]) == "cbrequisicoes")
                            {
                                List<CaseboardColab> cts = Application.Current.Windows.OfType<CaseboardColab>().ToList();
                                var idrequisicao = Convert.ToInt32(objetoAux["data"]);
                                foreach (var wc in cts)
                                {
                                    if (Convert.ToString(objetoAux["action"]) != "UPDATE")
                                    {
                                        // The senders are queried once per open window, since the
                                        // check depends on each window's active user.
                                        var teste = ColabBO.GetRemetentesRequisicao(idrequisicao,
                                            ConfiguracaoCaseboard.ConexaoColab);
                                        var remetentes = teste;
                                        if (remetentes.Contains(wc.UsuarioColabAtivo.ID))
                                        {
                                            wc.AtualizarTelaRequisicoes();
                                        }
                                    }
                                    else
                                    {
                                        StatusRequisicaoColab status = ColabBO.GetStatusRequisicaoColab(idrequisicao, ConfiguracaoCaseboard.ConexaoColab);
                                        wc.AlterarStatusDaRequisicaoNaTela(idrequisicao, status);
                                    }
                                }
                            }
                        }
                        else
                        {
                            var wr = Application.Current.Windows.OfType<RequisicaoVisualizar>().ToList();
                            foreach (var wrequisicoes in wr)
                            {
                                wrequisicoes.AtualizarTela();
                            }
                        }
                         (Application.Current.MainWindow as CellphoneExplorer).CarregarQuantidadeDeNotificacoesColab();
                    });

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Static worker for the license listener, started by CarregarArquivoConfiguracao when a
        /// license database name is set.
        /// </summary>
        public static readonly System.ComponentModel.BackgroundWorker _backgroundLicencas = new System.ComponentModel.BackgroundWorker();

        public static System.Timers.Timer TimerLicencaRevogada { get; set; }
        public static SqlTableDependency<LicencaDin> dependencyLicencas { get; set; }
        public static OracleDependency OracleLicencas { get; set; }
        public static MySqlDependency MySqlLicencas { get; set; }

        private void _backgroundLicencas_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Starts the five-minute connection monitor, then a change listener that matches the
        /// license database type. For types not listed, only the monitor runs. The PostgreSQL
        /// listener is not awaited, so DoWork returns while it keeps running.
        /// </summary>
        private void _backgroundLicencas_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                IniciarMonitoramentoDeConexaoComBancoDeLicencas();


                var connection = ConfiguracaoCaseboard.ConexaoServidorLicencas.ConnectionString;
                var schema = ConfiguracaoCaseboard.ConexaoServidorLicencas.GetSchema();
                switch (ConfiguracaoCaseboard.ConexaoServidorLicencas.Tipo)
                {
                    case BancoDeDados.MySQL:
                        IniciarEscutaMySqlLicencas();
                        break;
                    case BancoDeDados.Oracle:
                        IniciarEscutaOracleLicencas(ConfiguracaoCaseboard.ConexaoServidorLicencas, OracleLicencas_OnChange);
                        break;
                    case BancoDeDados.SqlServer:
                        IniciarEscutaSQLServer(connection);
                        break;
                    case BancoDeDados.Postgre:
                        ThreadLicenca(connection);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception exep)
            {
                Console.WriteLine(exep.Message);
                throw;
            }
        }


        /// <summary>
        /// MySQL gets no change subscription. Instead, NotificaLicenca runs every 60000 ms, one
        /// minute, whether or not anything changed.
        /// </summary>
        private void IniciarEscutaMySqlLicencas()
        {
            tmMySQLConexaoLicencas = new System.Timers.Timer();
            tmMySQLConexaoLicencas.Interval = 60000;//1 minuto
            tmMySQLConexaoLicencas.Elapsed += async (sender, e) => await TimerMySQL_Elapsed();
            tmMySQLConexaoLicencas.Start();

        }

        private Task TimerMySQL_Elapsed()
        {
            try
            {
                NotificaLicenca();
                return Task.Delay(10);

            }
            catch (Exception e)
            {
                CbMessageBox.Show(e.Message);
                throw;
            }
        }

        private static System.Timers.Timer tmMySQLConexaoLicencas { get; set; }
        private void MySqlLicencas_OnChange(object sender, MySqlTableChangeEventArgs e)
        {
        }

        /// <summary>
        /// Registers a persistent Oracle change notification on the VALIDATION table. GetSchema's
        /// result is placed directly before the table name, so it has to carry its own separator.
        /// The dependency is created only once, but the handler is added on every call. Executing
        /// the command is what registers the query with the server.
        /// </summary>
        private void IniciarEscutaOracleLicencas(Conexao conexao, OnChangeEventHandler evento)
        {
            var con = new OracleConnection(conexao.ConnectionString);

            var cmd = new Oracle.ManagedDataAccess.Client.OracleCommand("SELECT * FROM " + conexao.GetSchema() + "VALIDATION", con);
            cmd.Connection?.Open();

            // Subscribe for notification on Change Event
            if (OracleLicencas == null)
            {
                OracleLicencas = new OracleDependency(cmd);
            }

            cmd.Notification.IsNotifiedOnce = false;
            cmd.Notification.IsPersistent = true;

            OracleLicencas.OnChange += evento.Invoke;
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts and updates re-check the license; deletes are ignored.
        /// </summary>
        private void OracleLicencas_OnChange(object sender, Oracle.ManagedDataAccess.Client.OracleNotificationEventArgs eventArgs)
        {
            try
            {
                switch (eventArgs.Info)
                {
                    case OracleNotificationInfo.Update:
                    case OracleNotificationInfo.Insert:
                        NotificaLicenca();
                        break;
                    case OracleNotificationInfo.Delete:
                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// SqlTableDependency.Start takes a timeout and a watchdog timeout in seconds, here 120 and
        /// 180.
        /// </summary>
        private void IniciarEscutaSQLServer(string conexaoLicencas)
        {
            try
            {
                AtualizarSQL(conexaoLicencas);
                //Inicia escuta
                dependencyLicencas.Start(120, 180);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Watches the "validation" table with the Update trigger type; each change is routed to
        /// DependencyLicencas_OnChanged.
        /// </summary>
        void AtualizarSQL(string conexaoLicencas)
        {
            dependencyLicencas = new SqlTableDependency<LicencaDin>(conexaoLicencas, "validation", null, null, null, null, DmlTriggerType.Update, true);
            dependencyLicencas.OnChanged += DependencyLicencas_OnChanged;
        }

        /// <summary>
        /// Inserts and updates re-check the license. After every event, including ignored ones,
        /// Start is called again with the same timeouts.
        /// </summary>
        private void DependencyLicencas_OnChanged(object sender, RecordChangedEventArgs<LicencaDin> e)
        {
            try
            {
                switch (e.ChangeType)
                {
                    case ChangeType.None:
                        break;
                    case ChangeType.Delete:
                        break;
                    case ChangeType.Insert:
                    case ChangeType.Update:
                        NotificaLicenca();
                        break;
                    default:
                        break;
                }

                dependencyLicencas.Start(120, 180);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Listens on the "datachange" channel and re-checks the license on every notification,
        /// ignoring the payload. The case-manager listener in Main uses the same channel name on
        /// its own connection.
        /// </summary>
        static async Task ThreadLicenca(string connectionString)
        {
            var conn = new NpgsqlConnection(connectionString);
            await conn.OpenAsync();


            conn.Notification += (o, e) =>
            {
                NotificaLicenca();

            };
            conn.StateChange += ConnLin_StateChange;
            using (var listenCmd = new NpgsqlCommand("LISTEN datachange;", conn))
            {
                try
                {
                    listenCmd.ExecuteNonQuery();
                }
                catch (Exception)
                {
                }
            }
            while (true)
            {
                conn.Wait();
            }
        }

        private static void ConnLin_StateChange(object sender, StateChangeEventArgs e)
        {
        }

        /// <summary>
        /// Runs on the UI thread and only with a logged-in user. It refreshes the dashboard of the
        /// first open AdministradorLicencas window, re-reads the dynamic license and calls
        /// RevalidarLicencaDinamica only when that license is revoked.
        /// </summary>
        private static void NotificaLicenca()
        {
            try
            {
                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (UsuarioLogado != null)
                        {
                            // Atualização do Administrador de Licenças (aba Dashboard)
                            if (Application.Current.Windows.OfType<AdministradorLicencas>().Count() != 0)
                            {
                                Application.Current.Windows.OfType<AdministradorLicencas>().FirstOrDefault().AtualizarDashboard();
                            }

                            var helper = new LicencaDinamicaHelper();

                            //Se ainda está validando a licença Dinâmica do usuário atual
                            if (LicencaDinamica != null)
                            {
                                LicencaDinamica = helper.GetLicencaDinamica();
                                if (LicencaDinamica.revogada)
                                {
                                    RevalidarLicencaDinamica(LicencaDinamica);
                                }
                            }
                        }
                    });
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Refreshes the integrated-base lists of every search or link-analysis window except the
        /// one that caused the change, compared by reference. The type tests run in order, so each
        /// window is refreshed at most once.
        /// </summary>
        public static void AtualizarVisualizacaoBasesIntegradasNasJanelas(object janelaChamadora)
        {
            foreach (var window in Application.Current.Windows)
            {
                if (window is PesquisaVisual pvString)
                {
                    if (window != janelaChamadora)
                        pvString.AtualizarBasesIntegradasConectadas();
                }
                else if (window is PesquisaVisualPontuada pvPontuada)
                {                   
                    if (window != janelaChamadora)
                        pvPontuada.AtualizarBasesIntegradasConectadas();
                }
                else if (window is AnaliseDeVinculos analVinculo)
                {                    
                    if (window != janelaChamadora)
                        analVinculo.AtualizarBasesIntegradasConectadasSBBuscarSemelhantes();
                }
            }
        }

        /// <summary>
        /// Same walk for temporary databases; AnaliseDeVinculos windows are matched but left
        /// unchanged.
        /// </summary>
        public static void AtualizarVisualizacaoBancosTemporariosNasJanelas(object janelaChamadora)
        {
            foreach (var window in Application.Current.Windows)
            {
                if (window is PesquisaVisual pvString)
                {
                    if (window != janelaChamadora)
                        pvString.AtualizarBancosTemporariosConectados();
                }
                else if (window is PesquisaVisualPontuada pvPontuada)
                {              
                    if (window != janelaChamadora)
                        pvPontuada.AtualizarBancosTemporariosConectados();
                }
                else if (window is AnaliseDeVinculos)
                {
                }
            }
        }

        /// <summary>
        /// Refreshes the connected sources of every EnriquecimentoDeDados window except the caller.
        /// </summary>
        public static void AtualizarVisualizacaoEnriquecimentoDeDadosNasJanelas(object janelaChamadora)
        {
            foreach (var window in Application.Current.Windows)
            {
                if (window is EnriquecimentoDeDados ed)
                {
                    if (window != janelaChamadora)
                        ed.AtualizarFontesConectadas();
                }
            }
        }
        #region Gestor de Casos

        /// <summary>
        /// Static worker for the case-manager listener, started only when the analysis connection
        /// names a database.
        /// </summary>
        public static readonly System.ComponentModel.BackgroundWorker _backgroundWorker = new System.ComponentModel.BackgroundWorker();

        public static SqlTableDependency<CasosNotificacao> DependencyNotificacao { get; set; }
        public static SqlTableDependency<CasosSolicitacao> DependencySolicitacao { get; set; }
        public static SqlTableDependency<CasosMensagem> DependencyMensagem { get; set; }
        public static OracleDependency OracleGestorDeCasos { get; set; }
        public static MySqlDependency MySQLGestorDeCasos { get; set; }

        /// <summary>
        /// Chooses the change listener by analysis database type; MySQL and unlisted types get
        /// none. The PostgreSQL listener is not awaited. Errors are shown through the dispatcher
        /// because DoWork runs on a thread-pool thread.
        /// </summary>
        private void _backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var connectionString = ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise.ConnectionString;
                switch (ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise.Tipo)
                {
                    case BancoDeDados.Oracle:
                        IniciarEscutaDeCasosOracle();
                        break;
                    case BancoDeDados.SqlServer:
                        IniciarEscutaGestorDeCasosSQLServer(connectionString, ConfiguracaoCaseboard.ConexaoServidorAnalise.GetSchema());
                        break;
                    case BancoDeDados.Postgre:
                        Main(connectionString);
                        break;
                    case BancoDeDados.MySQL:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CbMessageBox.Show(ex.Message);
                });
            }
        }

        private void IniciarEscutaDeCasosOracle()
        {
            // Blocks the worker thread for two seconds before registering the Oracle listener.
            Thread.Sleep(2000);
            IniciarEscutaOracleGestorDeCasos(ConfiguracaoCaseboard.ConexaoServidorAnalise, OracleNotificacao_OnChange);
        }


        /// <summary>
        /// One OracleDependency covers the notification table through its command, and the message
        /// and request tables through AddCommandDependency. Including ROWIDs lets the handler fetch
        /// the changed row. All three commands must be executed, because execution is what
        /// registers each query.
        /// </summary>
        void IniciarEscutaOracleGestorDeCasos(Conexao conexao, OnChangeEventHandler evento)
        {
            var con = new OracleConnection(conexao.ConnectionString);

            var cmd = new Oracle.ManagedDataAccess.Client.OracleCommand("SELECT * FROM " + conexao.GetSchema() + "CBWORKFLOW_NOTIFICACAO", con);
            cmd.Connection?.Open();

            // Subscribe for notification on Change Event
            if (OracleGestorDeCasos == null)
            {
                OracleGestorDeCasos = new OracleDependency(cmd);
            }

            OracleGestorDeCasos.RowidInfo = OracleRowidInfo.Include;

            cmd.Notification.IsNotifiedOnce = false;
            cmd.Notification.IsPersistent = true;

            var cmd2 = new Oracle.ManagedDataAccess.Client.OracleCommand("SELECT * FROM " + conexao.GetSchema() + "CBWORKFLOW_MENSAGEM", con);
            var cmd3 = new Oracle.ManagedDataAccess.Client.OracleCommand("SELECT * FROM " + conexao.GetSchema() + "CBWORKFLOW_SOLICITACOES", con);

            OracleGestorDeCasos.AddCommandDependency(cmd2);
            OracleGestorDeCasos.AddCommandDependency(cmd3);

            OracleGestorDeCasos.OnChange += evento.Invoke;
            cmd.ExecuteNonQuery();
            cmd2.ExecuteNonQuery();
            cmd3.ExecuteNonQuery();
        }

        private void OracleNotificacao_OnChange(object sender, Oracle.ManagedDataAccess.Client.OracleNotificationEventArgs eventArgs)
        {
            try
            {
                // The first resource name has the form SCHEMA.TABLE; for example
                // "APP.CBWORKFLOW_MENSAGEM" becomes "cbworkflow_mensagem". Only the first resource
                // and the first changed row are processed, and any exception is swallowed.
                var tabela = eventArgs.ResourceNames[0].Split('.')[1].ToLower();

                //Notificações de quando alterar uma tabela de casos gestor de casos
                var oracleRowResult = ConexaoBO.GetRowByRowIDOracle(eventArgs.Details.Rows[0]["ROWID"].ToString(), tabela, ConfiguracaoCaseboard.ConexaoServidorAnalise);

                // The fetched row's text is passed on as the JSON payload that NotificaMudanca
                // parses.
                NotificaMudanca(oracleRowResult.ToString());

            }
            catch (Exception)
            {

            }
        }

        private void IniciarEscutaGestorDeCasosSQLServer(string connectionString, string schema)
        {
            // Removes every dot, so a schema such as "dbo." becomes "dbo" for the table dependency
            // constructor.
            schema = schema.Replace(".", "");
            DependencyMensagem = new SqlTableDependency<CasosMensagem>(connectionString, "cbworkflow_mensagem", schema);
            DependencyNotificacao = new SqlTableDependency<CasosNotificacao>(connectionString, "cbworkflow_notificacao", schema);
            DependencySolicitacao = new SqlTableDependency<CasosSolicitacao>(connectionString, "cbworkflow_solicitacoes", schema);
            DependencyMensagem.OnChanged += DependencyMensagem_OnChanged;
            DependencyNotificacao.OnChanged += DependencyNotificacao_OnChanged;
            DependencySolicitacao.OnChanged += DependencySolicitacao_OnChanged;

            // Each dependency starts with a 120-second timeout and a 180-second watchdog timeout.
            DependencyMensagem.Start(120, 180);
            DependencyNotificacao.Start(120, 180);
            DependencySolicitacao.Start(120, 180);
        }

        private void DependencySolicitacao_OnChanged(object sender, RecordChangedEventArgs<CasosSolicitacao> e)
        {
            try
            {
                switch (e.ChangeType)
                {
                    case ChangeType.None:
                        break;
                    case ChangeType.Delete:
                        break;
                    case ChangeType.Insert:
                        break;
                    case ChangeType.Update:
                        // Only updates are forwarded. The payload puts "tabela" first because
                        // NotificaMudanca reads the first property to pick the table. The entity
                        // is serialized and parsed again so that "data" nests as a JSON object.
                        var cs = e.Entity;
                        var objeto = new JObject();
                        objeto["tabela"] = "cbworkflow_solicitacoes";

                        var dataObject = JObject.Parse(JsonConvert.SerializeObject(cs));
                        objeto["data"] = dataObject;

                        NotificaMudanca(objeto.ToString());
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void DependencyNotificacao_OnChanged(object sender, RecordChangedEventArgs<CasosNotificacao> e)
        {
            try
            {
                switch (e.ChangeType)
                {
                    case ChangeType.None:
                        break;
                    case ChangeType.Delete:
                        break;
                    case ChangeType.Insert:

                        break;
                    case ChangeType.Update:
                        var cs = e.Entity;
                        var objeto = new JObject();
                        objeto["tabela"] = "cbworkflow_notificacao";

                        var dataObject = JObject.Parse(JsonConvert.SerializeObject(cs));
                        objeto["data"] = dataObject;

                        NotificaMudanca(objeto.ToString());

                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void DependencyMensagem_OnChanged(object sender, RecordChangedEventArgs<CasosMensagem> e)
        {
            try
            {

                switch (e.ChangeType)
                {
                    case ChangeType.None:
                        break;
                    case ChangeType.Delete:
                        break;
                    case ChangeType.Insert:

                        break;
                    case ChangeType.Update:
                        var cs = e.Entity;
                        var objeto = new JObject();
                        objeto["tabela"] = "cbworkflow_mensagem";

                        var dataObject = JObject.Parse(JsonConvert.SerializeObject(cs));
                        objeto["data"] = dataObject;

                        NotificaMudanca(objeto.ToString());
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// PostgreSQL listener for the case manager on three channels. Each payload is passed to
        /// NotificaMudanca unchanged, so database-side payloads need the same shape: the table name
        /// as the first property and the row under "data". The Wait loop blocks its thread forever.
        /// </summary>
        static async Task Main(string connString)
        {
            var conn = new NpgsqlConnection(connString);
            await conn.OpenAsync();

            conn.Notification += (o, e) =>
            {
                NotificaMudanca(e.Payload);
            };

            using (var listenCmd = new NpgsqlCommand("LISTEN datachange;", conn))
            {
                try
                {
                    listenCmd.ExecuteNonQuery();
                }
                catch (Exception)
                {
                }
            }

            using (var listenCmd2 = new NpgsqlCommand("LISTEN datasolicitacao;", conn))
            {
                try
                {
                    listenCmd2.ExecuteNonQuery();
                }
                catch (Exception)
                {
                }
            }

            using (var listenCmd3 = new NpgsqlCommand("LISTEN datanotificacao;", conn))
            {
                try
                {
                    listenCmd3.ExecuteNonQuery();
                }
                catch (Exception)
                {
                }
            }

            while (true)
            {
                conn.Wait();
            }
        }

        /// <summary>
        /// Parses the payload, takes its first property and switches on that property's value.
        /// Example: {"tabela":"cbworkflow_mensagem","data":{...}} selects the message case. The
        /// "data" object becomes a dictionary. Each case acts only while a UsuarioWorkFlow window
        /// is open, using the first one, and unknown tables are ignored.
        /// </summary>
        private static void NotificaMudanca(string payload)
        {
            try
            {
                var objeto = JObject.Parse(payload);
                var tabelaAcionada = objeto.First;
                IDictionary<string, object> valoresInsert = objeto["data"].ToObject<IDictionary<string, object>>();
                switch (tabelaAcionada.First.ToString())
                {
                    case "cbworkflow_notificacao":
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (Application.Current.Windows.OfType<UsuarioWorkFlow>().Count() != 0)
                            {
                                var window = Application.Current.Windows.OfType<UsuarioWorkFlow>().FirstOrDefault();

                                // Only notifications addressed to the logged-in user are shown.
                                // IdBanco comes from the first dictionary entry, so the id column
                                // has to be first in "data".
                                if (Convert.ToInt32(valoresInsert.FirstOrDefault(x => x.Key == "usuarioid").Value) == UsuarioLogado.UsuarioID)//Se for para o Usuário logado
                                {
                                    var notificacaoWF = new NotificacaoWorkFlow()
                                    {
                                        IdBanco = Convert.ToInt32(valoresInsert.FirstOrDefault().Value),
                                        IdTarefa = Convert.ToInt32(valoresInsert.FirstOrDefault(x => x.Key == "idtarefa").Value),
                                        IdCaso = Convert.ToInt32(valoresInsert.FirstOrDefault(x => x.Key == "idcaso").Value),
                                        Notificacao = valoresInsert.FirstOrDefault(x => x.Key == "descricao").Value.ToString(),
                                        Tipo = (TipoNotificacao)Convert.ToInt32(valoresInsert.FirstOrDefault(x => x.Key == "tipo").Value),
                                        UsuarioIDNotificado = Convert.ToInt32(valoresInsert.FirstOrDefault(x => x.Key == "usuarioid").Value),
                                        Leitura = false,
                                        DataHora = DateTime.Parse(valoresInsert.FirstOrDefault(x => x.Key == "datahora").Value.ToString()),
                                    };

                                    // The new item goes to the top of the collection kept in the
                                    // notifications node's Tag. If that node is selected, setting
                                    // ItemsSource to null and back makes tvItens rebuild from the
                                    // collection. The main window's badge text is then parsed and
                                    // incremented, for example "3" becomes "4".
                                    var tviChecksQtde = new TreeViewItem()
                                    {
                                        Header = new UCItemNotificacao(notificacaoWF, 0, "Notificacoes_WorkFlow", notificacaoWF.DataHora),
                                        Tag = notificacaoWF
                                    };
                                    tviChecksQtde.MouseLeftButtonUp += window.TviNotificacao_MouseLeftButtonUp;
                                    tviChecksQtde.MouseLeave += window.TviNotificacao_MouseLeave;
                                    tviChecksQtde.MouseDoubleClick += window.TviNotificacao_MouseDoubleClick;

                                    var tviNot = ObjetoVisualHelper.FindChild(window.tvNotificacoes, "tviNotificacoes", typeof(TreeViewItem)) as TreeViewItem;
                                    (tviNot.Tag as ObservableCollection<TreeViewItem>).Insert(0, tviChecksQtde);

                                    if (tviNot.IsSelected)
                                    {
                                        window.tvItens.ItemsSource = null;
                                        window.tvItens.ItemsSource = tviNot.Tag as ObservableCollection<TreeViewItem>;
                                    }

                                    //Adiciona uma notificação no WorkFlow por logica de quando é verdadeiro a treeView do Workflow
                                    ((Application.Current.MainWindow as CellphoneExplorer).btnGestorDeCasos.brdNotificacao).Visibility = Visibility.Visible;
                                    (Application.Current.MainWindow as CellphoneExplorer).btnGestorDeCasos.tbQuantidade.Text = (Convert.ToInt32((Application.Current.MainWindow as CellphoneExplorer).btnGestorDeCasos.tbQuantidade.Text) + 1).ToString();
                                }
                            }
                        });
                        break;
                    case "cbworkflow_mensagem":
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (Application.Current.Windows.OfType<UsuarioWorkFlow>().Count() != 0)
                            {
                                var window = Application.Current.Windows.OfType<UsuarioWorkFlow>().FirstOrDefault();

                                // Only messages addressed to the logged-in user are processed.
                                // Empty case or recipient values become null, and the message text
                                // is decrypted with Crypto4sec and a fixed key.
                                var ehDestinatario = Convert.ToInt32(valoresInsert.FirstOrDefault(x => x.Key == "usuarioiddestinatario").Value);
                                if (ehDestinatario == UsuarioLogado.UsuarioID)
                                {
                                    var mensagem = new MensagemWorkFlow()
                                    {
                                        idBanco = Convert.ToInt32(valoresInsert.FirstOrDefault(x => x.Key == "id").Value),
                                        IdCaso = !string.IsNullOrEmpty(valoresInsert.FirstOrDefault(x => x.Key == "idcaso").Value?.ToString()) ? (int?)Convert.ToInt32(valoresInsert.FirstOrDefault(x => x.Key == "idcaso").Value) : null,
                                        UsuarioID = Convert.ToInt32(valoresInsert.FirstOrDefault(x => x.Key == "usuarioid").Value),
                                        UsuarioDestinatario = !string.IsNullOrEmpty(valoresInsert.FirstOrDefault(x => x.Key == "usuarioiddestinatario").Value?.ToString()) ? (int?)Convert.ToInt32(valoresInsert.FirstOrDefault(x => x.Key == "usuarioiddestinatario").Value) : null,
                                        Mensagem = Crypto4sec.Decifrar(valoresInsert.FirstOrDefault(x => x.Key == "mensagem").Value.ToString(), "<CHAVE_DE_CRIPTOGRAFIA>"),
                                        DataHora = DateTime.Parse(valoresInsert.FirstOrDefault(x => x.Key == "datahora").Value.ToString())
                                    };

                                    var tviChecksQtde = ObjetoVisualHelper.FindChild(window.tvNotificacoes, "tviMensagens", typeof(TreeViewItem)) as TreeViewItem;
                                    // If the messages node is selected, the list header's counter
                                    // is incremented and the sender's conversation is searched in
                                    // tvItens. A new conversation item is inserted at the top and
                                    // the list is rebound. Otherwise the node's own header counter
                                    // is incremented and the conversation is searched in its Tag
                                    // collection. In both paths the conversation's own badge is
                                    // incremented afterwards.
                                    if (tviChecksQtde.IsSelected)
                                    {
                                        (window.grbItens.Header as UCTreeViewItemBotao).tbQuantidade.Text = (Convert.ToInt32((window.grbItens.Header as UCTreeViewItemBotao).tbQuantidade.Text) + 1).ToString();
                                        (window.grbItens.Header as UCTreeViewItemBotao).brdFundo.Visibility = Visibility.Visible;

                                        TreeViewItem tvisntMensagem = null;
                                        if (window.tvItens.Items.OfType<TreeViewItem>().FirstOrDefault(x => (x.Tag as Usuario).UsuarioID == mensagem.UsuarioID) != null)//Caso exista um item na treeView mensagens é devido a ter uma conversa com o usuario existente
                                        {
                                            tvisntMensagem = window.tvItens.Items.OfType<TreeViewItem>().FirstOrDefault(x => (x.Tag as Usuario).UsuarioID == mensagem.UsuarioID);
                                        }
                                        else//Se ainda não existir, monta uma nova treeviewItem com o usuario que mandou a mensagem
                                        {
                                            // A sender with no open conversation is looked up
                                            // through LicencaHelper to build a new conversation
                                            // item.
                                            var remetenteNovo = LicencaHelper.GetUsuario(mensagem.UsuarioID);
                                            var tviNovaMensagem = new TreeViewItem()
                                            {
                                                Header = new UCItemMensagemUsuario(remetenteNovo, 0),
                                                Tag = remetenteNovo
                                            };
                                            tvisntMensagem = tviNovaMensagem;
                                            tvisntMensagem.MouseDoubleClick += window.TviUsuario_MouseDoubleClick;


                                            (tviChecksQtde.Tag as ObservableCollection<TreeViewItem>).Insert(0, tvisntMensagem);

                                            window.tvItens.ItemsSource = null;
                                            window.tvItens.ItemsSource = tviChecksQtde.Tag as ObservableCollection<TreeViewItem>;
                                        }

                                        (tvisntMensagem.Header as UCItemMensagemUsuario).tbQuantidade.Text = (Convert.ToInt32((tvisntMensagem.Header as UCItemMensagemUsuario).tbQuantidade.Text) + 1).ToString();
                                        (tvisntMensagem.Header as UCItemMensagemUsuario).brdFundo.Visibility = Visibility.Visible;
                                    }
                                    else
                                    {
                                        (tviChecksQtde.Header as UCTreeViewItemBotao).tbQuantidade.Text = (Convert.ToInt32((tviChecksQtde.Header as UCTreeViewItemBotao).tbQuantidade.Text) + 1).ToString();
                                        (tviChecksQtde.Header as UCTreeViewItemBotao).Visibility = Visibility.Visible;

                                        TreeViewItem tvisntMensagem = null;
                                        if ((tviChecksQtde.Tag as ObservableCollection<TreeViewItem>).Where(x => x.Tag is Usuario).Where(x => (x.Tag as Usuario).UsuarioID == mensagem.UsuarioID).Count() != 0) //Caso exista um item na treeView mensagens é devido a ter uma conversa com o usuario existente
                                        {
                                            tvisntMensagem = (tviChecksQtde.Tag as ObservableCollection<TreeViewItem>).Where(x => (x.Tag as Usuario).UsuarioID == mensagem.UsuarioID).FirstOrDefault();
                                        }
                                        else//Se ainda não existir, monta uma nova treeviewItem com o usuario que mandou a mensagem
                                        {
                                            var remetenteNovo = LicencaHelper.GetUsuario(mensagem.UsuarioID);
                                            var tviNovaMensagem = new TreeViewItem()
                                            {
                                                Header = new UCItemMensagemUsuario(remetenteNovo, 0),
                                                Tag = remetenteNovo
                                            };
                                            tvisntMensagem = tviNovaMensagem;
                                            tvisntMensagem.MouseDoubleClick += window.TviUsuario_MouseDoubleClick;

                                            (tviChecksQtde.Tag as ObservableCollection<TreeViewItem>).Insert(0, tvisntMensagem);
                                        }

                                        (tvisntMensagem.Header as UCItemMensagemUsuario).tbQuantidade.Text = (Convert.ToInt32((tvisntMensagem.Header as UCItemMensagemUsuario).tbQuantidade.Text) + 1).ToString();
                                        (tvisntMensagem.Header as UCItemMensagemUsuario).brdFundo.Visibility = Visibility.Visible;
                                    }

                                    //Adiciona uma notificação no WorkFlow por logica de quando é verdadeiro a treeView do Workflow
                                    ((Application.Current.MainWindow as CellphoneExplorer).btnGestorDeCasos.brdNotificacao).Visibility = Visibility.Visible;
                                    (Application.Current.MainWindow as CellphoneExplorer).btnGestorDeCasos.tbQuantidade.Text = (Convert.ToInt32((Application.Current.MainWindow as CellphoneExplorer).btnGestorDeCasos.tbQuantidade.Text) + 1).ToString();
                                }
                            }
                        });
                        break;
                    case "cbworkflow_solicitacoes":
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (Application.Current.Windows.OfType<UsuarioWorkFlow>().Count() != 0)
                            {
                                var window = Application.Current.Windows.OfType<UsuarioWorkFlow>().FirstOrDefault();

                                // Requests are shown only to administrators. Missing "prazo" or
                                // "periodo" values become null. As with notifications, IdBanco is
                                // taken from the first entry of "data", and the item is inserted
                                // at the top of the requests node and rebound when that node is
                                // selected.
                                if (UsuarioLogado.Administrador)
                                {
                                    var solicitacao = new SolicitacaoWorkFlow()
                                    {
                                        IdBanco = Convert.ToInt32(valoresInsert.FirstOrDefault().Value),
                                        IdTarefa = Convert.ToInt32(valoresInsert.FirstOrDefault(x => x.Key == "idtarefa").Value),
                                        IdCaso = Convert.ToInt32(valoresInsert.FirstOrDefault(x => x.Key == "idcaso").Value),
                                        Executado = false,
                                        Solicitacao = valoresInsert.FirstOrDefault(x => x.Key == "solicitacao").Value.ToString(),
                                        TipoSolicitacao = (TipoSolicitacao)Convert.ToInt32(valoresInsert.FirstOrDefault(x => x.Key == "tipo").Value),
                                        UsuarioIDSolicitacao = Convert.ToInt32(valoresInsert.FirstOrDefault(x => x.Key == "usuarioid").Value),
                                        DataCriacao = DateTime.Parse(valoresInsert.FirstOrDefault(x => x.Key == "datacriacao").Value.ToString()),
                                        Prazo = valoresInsert.FirstOrDefault(x => x.Key == "prazo").Value != null ? (double?)Convert.ToInt32(valoresInsert.FirstOrDefault(x => x.Key == "prazo").Value) : null,
                                        TipoPeriodo = valoresInsert.FirstOrDefault(x => x.Key == "periodo").Value != null ? (TipoPeriodo?)Convert.ToInt32(valoresInsert.FirstOrDefault(x => x.Key == "periodo").Value) : null,
                                    };

                                    //Montagem da notificação solicitação
                                    var tviChecksQtde = new TreeViewItem()
                                    {
                                        Header = new UCItemNotificacao(solicitacao, 0, "Informacao", solicitacao.DataCriacao),
                                        Tag = solicitacao
                                    };
                                    tviChecksQtde.MouseDoubleClick += window.TviNotificacao_MouseDoubleClick;

                                    var t = ObjetoVisualHelper.FindChild(window.tvNotificacoes, "tviSolicitacoes", typeof(TreeViewItem)) as TreeViewItem;
                                    (t.Tag as ObservableCollection<TreeViewItem>).Insert(0, tviChecksQtde);
                                    if (t.IsSelected)
                                    {
                                        window.tvItens.ItemsSource = null;
                                        window.tvItens.ItemsSource = t.Tag as ObservableCollection<TreeViewItem>;
                                    }

                                    //Adiciona uma notificação no WorkFlow por logica de quando é verdadeiro a treeView do Workflow
                                    ((Application.Current.MainWindow as CellphoneExplorer).btnGestorDeCasos.brdNotificacao).Visibility = Visibility.Visible;
                                    (Application.Current.MainWindow as CellphoneExplorer).btnGestorDeCasos.tbQuantidade.Text = (Convert.ToInt32((Application.Current.MainWindow as CellphoneExplorer).btnGestorDeCasos.tbQuantidade.Text) + 1).ToString();
                                }
                            }
                        });
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                CbMessageBox.Show(e.Message);
            }
        }
        #endregion
    }
}
