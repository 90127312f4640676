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

        public ConfiguracaoBaseIntegrada Configuracao { get; set; }
        private ObservableCollection<ProvedorCombobox> ListaProvedores { get; set; }
        private BancoDeDados BancoSelecionado { get; set; }
        public RoutedCommand comandoImportar = new RoutedCommand();
        public RoutedCommand comandoExportar = new RoutedCommand();

        /// <summary>
        /// Classe interna para os provedores no combobox
        /// </summary>
        private class ProvedorCombobox
        {
            public string Nome { get; set; }
            public ImageSource Icone { get; set; }
            public BancoDeDados Tipo { get; set; }
        }

        public ManterConexao()
        {
            InitializeComponent();
            CarregaProvedores();
            cbProviders.SelectedItem = ((ObservableCollection<ProvedorCombobox>)cbProviders.ItemsSource).First(p => p.Nome == "PostgreSQL");
            this.BancoSelecionado = BancoDeDados.POSTGRESQL;
            // vincular eventos de teclado
            comandoImportar.InputGestures.Add(new KeyGesture(Key.I, ModifierKeys.Control | ModifierKeys.Shift));
            this.CommandBindings.Add(new CommandBinding(comandoImportar, comandoImportar_Executed));

            comandoExportar.InputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Control | ModifierKeys.Shift));
            this.CommandBindings.Add(new CommandBinding(comandoExportar, comandoExportar_Executed));
        }

        public ManterConexao(ConfiguracaoBaseIntegrada _configuracao)
        {
            InitializeComponent();
            CarregaProvedores();
            this.Configuracao = _configuracao;
            this.BancoSelecionado = _configuracao.Conexao.Tipo;
            CarregaControlesComConexao(Configuracao.Conexao);
            if (BancoSelecionado != BancoDeDados.HIVE && BancoSelecionado != BancoDeDados.ACCESS && BancoSelecionado != BancoDeDados.IMPALA )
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
                ImportarConexao();
            }
            catch (Exception ex)
            {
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
            DialogResult = false;
            this.Close();
        }

        private void btnGravarConexao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var conexao = new Conexao();
                CarregaConexaoComControle(conexao);
                if (!TestarConexao(conexao))
                {
                    return;
                }
                if (Configuracao == null)
                {
                    Configuracao = new ConfiguracaoBaseIntegrada();
                }

                Configuracao.Conexao = conexao;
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
                var conexao = new Conexao();
                //o comportamento do teste depende do combobox de banco de dados
                if (!string.IsNullOrEmpty(this.cbNomeBanco.Text))
                {
                    CarregaConexaoComControle(conexao);
                    TestarConexao(conexao,true);
                }
                //se não tem base selecionada, o teste deve ir até listar as bases
                else
                {
                    //e deve ir até listar os schemas
                    CarregaConexaoComControleSemBancoDeDados(conexao);
                    if (TestarConexao(conexao, true) && conexao.Tipo != BancoDeDados.SQLITE && conexao.Tipo!= BancoDeDados.ACCESS)
                    {
                        CarregaConexoesNoCombobox(conexao);
                        if (conexao.Tipo != BancoDeDados.TERADATA)
                        {
                            this.cbSchema.ItemsSource = BasesIntegradasBO.GetSchemaBancos(conexao);
                        }
                    }
                }
            }
            catch 
            {
                CbMessageBox.Show(Lang.Message("Teste_de_conexao_falhou"));
            }
        }

        private void ckSegurancaIntegradaCaseboard_Changed(object sender, RoutedEventArgs e)
        {
            try
            {
                var usarSegurancaIntegradaCaseboard = this.ckSegurancaIntegradaCaseboard.IsChecked;
                if (usarSegurancaIntegradaCaseboard == true)
                {
                    this.tbUsuario.Text = string.Empty;
                    this.tbSenha.Password = string.Empty;
                    this.tbCaminhoHTTP.Visibility = Visibility.Collapsed;
                    if (BancoSelecionado == BancoDeDados.SPARK)
                    {
                        this.tbUsuario.IsEnabled = true;
                        this.tbSenha.IsEnabled = true;
                        this.tbPorta.IsEnabled = false;
                    }
                    else if (BancoSelecionado == BancoDeDados.IMPALA || BancoSelecionado == BancoDeDados.ATHENA)
                    {
                        this.tbUsuario.IsEnabled = false;
                        this.tbSenha.IsEnabled = false;
                        this.tbPorta.IsEnabled = false;
                    }
                    else
                    {
                        this.tbUsuario.IsEnabled = false;
                        this.tbSenha.IsEnabled = false;
                        this.tbPorta.IsEnabled = true;
                    }
                }
                else
                {
                    this.tbUsuario.IsEnabled = true;
                    this.tbSenha.IsEnabled = true;
                    this.tbPorta.IsEnabled = true;
                    if (BancoSelecionado == BancoDeDados.SPARK)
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
                if (this.cbProviders.SelectedIndex < 0)
                {
                    return;
                }
                LimparCampos();
                this.cbNomeBanco.SelectedIndex = -1;
                this.cbNomeBanco.ItemsSource = null;

                this.BancoSelecionado = ((ProvedorCombobox)this.cbProviders.SelectedItem).Tipo;
                if (this.BancoSelecionado == BancoDeDados.SQLITE || this.BancoSelecionado == BancoDeDados.ACCESS)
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
                else if (this.BancoSelecionado == BancoDeDados.SPARK)
                {
                    bool isSel = ckSegurancaIntegradaCaseboard.IsChecked.Value;
                    this.tbCaminhoHTTP.Visibility = (isSel ? Visibility.Collapsed : Visibility.Visible);
                    this.tbPorta.IsEnabled = !isSel;
                    this.tbUsuario.IsEnabled = true;
                    this.tbSenha.IsEnabled = true;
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

        private void cbNomeBanco_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var conexao = new Conexao();
                if (!string.IsNullOrEmpty(this.cbNomeBanco.Text))
                {
                    this.CarregaConexaoComControle(conexao);
                    if (conexao.Tipo != BancoDeDados.TERADATA && conexao.Tipo != BancoDeDados.ATHENA)
                    {
                        this.cbSchema.ItemsSource = BasesIntegradasBO.GetSchemaBancos(conexao);
                    }
                }
                else
                {
                    this.CarregaConexaoComControleSemBancoDeDados(conexao);
                    if (conexao.Tipo != BancoDeDados.SQLITE && conexao.Tipo != BancoDeDados.ACCESS)
                    {
                        CarregaConexoesNoCombobox(conexao);
                        if (conexao.Tipo != BancoDeDados.TERADATA && conexao.Tipo != BancoDeDados.ATHENA)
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
                if (BancoSelecionado == BancoDeDados.ACCESS)
                {
                    OpenFileDialog op = new OpenFileDialog
                    {
                        Filter = Lang.Label("Arquivo_de_Banco_de_Dados_Accesss"),
                        DefaultExt = ".accdb",
                        Multiselect = false
                    };

                    bool? result = op.ShowDialog();
                    if (!(result == true))
                    {
                        return;
                    }
                    arquivo = new FileInfo(op.FileName);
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
                    if (arquivo.Extension != ".db" && arquivo.Extension != ".db3" && arquivo.Extension != ".sqlite" && arquivo.Extension != ".sqlitedb" && arquivo.Extension != ".database" && arquivo.Extension != ".sql")
                    {
                        CbMessageBox.Show(Lang.Message("Arquivo_invalido."));
                        return;
                    }
                }
                this.tbServidor.Text = arquivo.FullName;

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private async void btnValidarConexao_Click(object sender, RoutedEventArgs e)
        {
            Conexao conexao;
            try
            {
                conexao = new Conexao();
                this.ucProgressBar.Visibility = Visibility.Visible;
                this.ucProgressBar.progressBar.IsIndeterminate = true;
                this.ucProgressBar.SetLabel(Lang.Label("Carregando_parametros_de_conexao_TP"));
                //o comportamento do teste depende do combobox de banco de dados
                if (!string.IsNullOrEmpty(this.cbNomeBanco.Text))
                {
                    CarregaConexaoComControle(conexao);
                    await Task.Run(() => TestarConexao(conexao,true));
                }
                //se não tem base selecionada, o teste deve ir até listar as bases
                else
                {
                    //e deve ir até listar os schemas
                    CarregaConexaoComControleSemBancoDeDados(conexao);
                    if (await Task.Run(()=>TestarConexao(conexao,true)) && conexao.Tipo != BancoDeDados.SQLITE && conexao.Tipo != BancoDeDados.ACCESS)
                    {
                       await Task.Run(() =>
                        {
                            CarregaConexoesNoCombobox(conexao);
                        });

                        if (conexao.Tipo != BancoDeDados.TERADATA && conexao.Tipo !=BancoDeDados.ATHENA)
                        {
                            this.cbSchema.ItemsSource = BasesIntegradasBO.GetSchemaBancos(conexao);
                        }
                    }
                }
            }
            catch 
            {
                CbMessageBox.Show(Lang.Message("Teste_de_conexao_falhou"));
            }
            finally
            {
                this.ucProgressBar.FinalizarProgresso();
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            tbServidor.Focus();
        }

        private void LimparCampos()
        {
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
            switch (BancoSelecionado)
            {
                case BancoDeDados.IMPALA:
                case BancoDeDados.ATHENA:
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
            ListaProvedores = new ObservableCollection<ProvedorCombobox>()
            {
                new ProvedorCombobox() { Nome = "Access", Icone = Application.Current.Resources["ico_Access"] as ImageSource, Tipo = BancoDeDados.ACCESS },
                new ProvedorCombobox() { Nome = "Athena", Icone = Application.Current.Resources["ico_Athena"] as ImageSource, Tipo = BancoDeDados.ATHENA },
                new ProvedorCombobox() { Nome = "DB2", Icone = Application.Current.Resources["ico_DB2"] as ImageSource, Tipo = BancoDeDados.DB2 },
                new ProvedorCombobox() { Nome = "Firebird", Icone = Application.Current.Resources["ico_Firebird"] as ImageSource, Tipo = BancoDeDados.FIREBIRD },
                new ProvedorCombobox() { Nome = "Hive", Icone = Application.Current.Resources["ico_Hive"] as ImageSource, Tipo = BancoDeDados.HIVE },
                new ProvedorCombobox() { Nome = "Impala", Icone = Application.Current.Resources["ico_Impala"] as ImageSource, Tipo = BancoDeDados.IMPALA },
                new ProvedorCombobox() { Nome = "MariaDB", Icone = Application.Current.Resources["ico_MariaDB"] as ImageSource, Tipo = BancoDeDados.MARIADB },
                new ProvedorCombobox() { Nome = "MySQL", Icone = Application.Current.Resources["ico_MySQL"] as ImageSource, Tipo = BancoDeDados.MYSQL },
                new ProvedorCombobox() { Nome = "Oracle", Icone = Application.Current.Resources["ico_Oracle"] as ImageSource, Tipo = BancoDeDados.ORACLE },
                new ProvedorCombobox() { Nome = "PostgreSQL", Icone = Application.Current.Resources["ico_PostgreSQL"] as ImageSource, Tipo = BancoDeDados.POSTGRESQL },
                new ProvedorCombobox() { Nome = "Spark", Icone = Application.Current.Resources["ico_Spark"] as ImageSource, Tipo = BancoDeDados.SPARK },
                new ProvedorCombobox() { Nome = "SQLite", Icone = Application.Current.Resources["ico_SQLite"] as ImageSource, Tipo = BancoDeDados.SQLITE },
                new ProvedorCombobox() { Nome = "SQL Server", Icone = Application.Current.Resources["ico_SQLServer"] as ImageSource, Tipo = BancoDeDados.SQLSERVER },
                new ProvedorCombobox() { Nome = "Sybase", Icone = Application.Current.Resources["ico_Sybase"] as ImageSource, Tipo = BancoDeDados.SYBASE },
                new ProvedorCombobox() { Nome = "Sybase IQ", Icone = Application.Current.Resources["ico_SybaseIQ"] as ImageSource, Tipo = BancoDeDados.SYBASE_IQ },
                new ProvedorCombobox() { Nome = "Teradata", Icone = Application.Current.Resources["ico_Teradata"] as ImageSource, Tipo = BancoDeDados.TERADATA }
            };

            this.cbProviders.ItemsSource = null;
            this.cbProviders.ItemsSource = ListaProvedores;
        }

        private bool ValidaControlesPreenchidos()
        {
            switch (BancoSelecionado)
            {
                case BancoDeDados.SQLITE:
                case BancoDeDados.ACCESS:
                    if (string.IsNullOrEmpty(this.tbServidor.Text))
                    {
                        CbMessageBox.Show(Lang.Message("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar."));
                        return false;
                    }
                    break;
                case BancoDeDados.TERADATA:
                    if (string.IsNullOrEmpty(this.tbServidor.Text) || string.IsNullOrEmpty(this.cbNomeBanco.Text) ||
                        (ckSegurancaIntegradaCaseboard.IsChecked == false && (string.IsNullOrEmpty(this.tbUsuario.Text) || string.IsNullOrEmpty(this.tbSenha.Password))))
                    {
                        CbMessageBox.Show(Lang.Message("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar."));
                        return false;
                    }
                    break;
                case BancoDeDados.SPARK:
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
                case BancoDeDados.IMPALA:
                case BancoDeDados.SYBASE_IQ:
                case BancoDeDados.ATHENA:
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
                case BancoDeDados.FIREBIRD:
                case BancoDeDados.ORACLE:
                case BancoDeDados.SQLSERVER:
                case BancoDeDados.MARIADB:
                case BancoDeDados.MYSQL:
                case BancoDeDados.POSTGRESQL:
                case BancoDeDados.SYBASE:
                case BancoDeDados.INFORMIX:
                case BancoDeDados.HIVE:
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
                case BancoDeDados.IMPALA:
                case BancoDeDados.SYBASE_IQ:
                case BancoDeDados.ATHENA:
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
                case BancoDeDados.SQLITE:
                case BancoDeDados.ACCESS:
                    if (string.IsNullOrEmpty(this.tbServidor.Text))
                    {
                        if (mostraMsg)
                        {
                            CbMessageBox.Show(Lang.Message("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar."));
                        }
                        return false;
                    }
                    break;
                case BancoDeDados.TERADATA:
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
                case BancoDeDados.SPARK:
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
            this.cbProviders.SelectedItem = ((ObservableCollection<ProvedorCombobox>)this.cbProviders.ItemsSource).First(p => p.Tipo == conexao.Tipo);
            this.tbServidor.Text = conexao.Servidor;
            this.tbPorta.Text = conexao.Porta;
            this.cbNomeBanco.Text = conexao.BancoDeDados;
            this.tbUsuario.Text = conexao.Usuario;
            this.tbSenha.Password = conexao.Senha;
            this.cbSchema.Text = conexao.Schema;
            this.ckSegurancaIntegradaCaseboard.IsChecked = conexao.UsarSegurancaIntegrada == true ? true : false;
        }

        private bool TestarConexao(Conexao conexao, bool mostrarMensagem = false)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.ucProgressBar.SetLabel(Lang.Label("Testando_conexao_TP"));
            }));
            if (ConexaoBO.TestarConexao(conexao))
            {
                if (mostrarMensagem)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        this.ucProgressBar.FinalizarProgresso();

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
            string sql = string.Empty;
            switch (conexao.Tipo)
            {
                case BancoDeDados.SQLSERVER:
                    sql = "SELECT name as base FROM sys.databases";
                    break;
                case BancoDeDados.POSTGRESQL:
                    sql = "SELECT datname as base FROM pg_database ORDER BY datname";
                    break;
                case BancoDeDados.MYSQL:
                case BancoDeDados.MARIADB:
                    sql = @"SELECT schema_name as base FROM information_schema.schemata WHERE (schema_name NOT LIKE 'world%' and schema_name NOT LIKE '%schema' and schema_name <> 'sys')ORDER BY schema_name; ";
                    break;
                case BancoDeDados.SYBASE:
                    sql = "SELECT name as base FROM dbo.sysdatabases ";
                    break;
                case BancoDeDados.SYBASE_IQ:
                    sql = "Select name as base from sysusers ";
                    break;
                case BancoDeDados.TERADATA:
                    sql = "SELECT DatabaseName as base FROM dbc.databases ORDER BY DatabaseName";
                    break;
                case BancoDeDados.IMPALA:
                case BancoDeDados.ATHENA:
                    sql = @"SHOW DATABASES";
                    break;
                case BancoDeDados.SQLITE:
                case BancoDeDados.DB2:
                case BancoDeDados.FIREBIRD:
                default:
                    break;
            }
            if (!string.IsNullOrEmpty(sql))
            {
                try
                {
                    var listaBancos = new ObservableCollection<string>();
                    using (var reader = new DAL.DBHelper(conexao).ExecuteReader(sql))
                    {
                        string campoBancoDados = conexao.Tipo == BancoDeDados.IMPALA ? "name" : (conexao.Tipo == BancoDeDados.ATHENA) ? "database_name" : "base";
                        while (reader.Read())
                        {
                            listaBancos.Add(Convert.ToString(reader[campoBancoDados]));
                        }
                    }

                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        this.cbNomeBanco.ItemsSource = listaBancos;
                    }));
                }
                catch (Exception ex)
                {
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
                case BancoDeDados.ORACLE:
                    return;
                case BancoDeDados.SYBASE:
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

            bool? result = op.ShowDialog();
            if (result != true)
            {
                return;
            }
            JObject json = JObject.Parse(Crypto4sec.Decifrar(File.ReadAllText(op.FileName), "<encryption-key>"));
            Conexao conexao = new Conexao();
            conexao = Serializador.DesserializarConexao(json);
            CarregaControlesComConexao(conexao);
        }

        private void ExportarConexao(Conexao conexao)
        {
            try
            {
                string arquivoJson = Serializador.SerializarConexao(conexao).ToString();

                SaveFileDialog sf = new SaveFileDialog
                {
                    Filter = Lang.Label("Arquivo_de_Banco_de_Dados_Caseboard") + "|*.cbc;",
                    AddExtension = true,
                    DefaultExt = ".cbc"
                };

                bool? result = sf.ShowDialog();
                if (result != true)
                {
                    return;
                }
                string arquivoCriptografado = Crypto4sec.Cifrar(arquivoJson, "<encryption-key>");
                File.WriteAllText(sf.FileName, arquivoCriptografado);
            }
            catch (Exception ex)
            {
                throw new Exception(Lang.Label("Arquivo_de_Banco_de_Dados_incorreto_ou_danificado") + " " + ex.Message);
            }
        }
        #endregion
    }
}
