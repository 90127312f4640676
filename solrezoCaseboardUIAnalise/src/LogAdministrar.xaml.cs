using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class LogAdministrar
    {
        // Titulo da janela
        public string TituloJanela { get => Title; set => Title = value; }

        // Icone de identificação no background
        public string IconeJanela { get; set; }

        // Background do Logotopo
        public string Topo { get; set; }

        // Cor de fundo da janela
        public Brush CorJanela { get; set; }

        // Cor de fundo escura
        public Brush _corJanelaEscura
        {
            // The darker shade is computed again from CorJanela on every read.
            get => ImagemHelper.EscurecerCor(CorJanela);
        }

        // Lista temporária dos registros Log
        private List<Log> RegistrosLog { get; set; }

        private RegistroServidorLicencaHelper RegistrosLicenca { get; set; }

        // Lista com todas as ações do Banco
        private List<string> Acoes { get; set; }

        // Lista com todos os tipos de Objetos
        private List<string> ObjetoTipos { get; set; }

        // Lista com os tipos Sucesso e Erro
        private List<string> SucessoErro { get; set; }

        // Lista de enum Ambiente de registros
        private AmbienteRegistros Ambiente { get; set; }

        // Lista de enum das Ferramentas
        private static List<ComboBoxItem> EnumFerramenta => GetListaComboBoxDeFerramentas();

        List<Aba> abas = new();
        public LogAdministrar()
        {
            InitializeComponent();

            // Recupera os registros de LOG do banco de dados Analise
            CarregarTodosOsRegistrosLog();

            // Formatar a coluna Data do DataGrid para dd/MM/yyyy HH:mm:ss
            var binding = (DataGridTextColumn)dtTabelaLog.Columns[0];
            // A Binding cannot be changed once it is in use, so this format must be set before the
            // grid renders any row.
            binding.Binding.StringFormat = "dd/MM/yyyy HH:mm:ss";

            // Carregar o combobox de ferramentas, navteam, remoto ...
            cbFerramentas.ItemsSource = EnumFerramenta;

            // Resgata a lista de todos os usuários
            CarregarListaDeUsuarios();

            // Resgata a lista de todas as acoes do banco
            CarregarListaDeAcoesBanco();

            // Resgata a lista de todos os tipos de objetos do banco
            CarregarTiposDeObjeto();

            // Resgata a lista dos tipos de Sucesso e Erro do banco
            CarregarSucessoErro();

            // Carrega ComBoBox de Ambiente de Registros
            Ambiente = AmbienteRegistros.Todos;

            // Define o título da janela Log
            TituloJanela = Lang.Label("Registros_de_Log");

            // Define o ícone da janela
            IconeJanela = "Log";

            // Define a imagem do tópico da janela
            Topo = "Topo_Log";

            // Define a cor de background da janela e do Topo da janela Log
            CorJanela = Application.Current.Resources["CorLog"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
        }

        private void CarregarListaDeUsuarios()
        {
            // lista todos os usuários para resgatar as informações de documentadores e analistas
            RegistrosLicenca = new RegistroServidorLicencaHelper();

            // Lista de documentadores em ordem alfabetica
            List<Usuario> ListaDocumentadores = new(RegistrosLicenca.GetUsuarios().OrderBy(x => x.NomeCompleto));

            cbUsuarios.ItemsSource = ListaDocumentadores;
        }

        private void CarregarTodosOsRegistrosLog()
        {
            // Limpar o DataGrid de Registros Log
            RegistrosLog = null;

            RegistrosLog = LogHelper.GetRegistros(AmbienteRegistros.Todos);

            // Newest entries come first, and the sorted sequence is what the grid shows, not
            // RegistrosLog itself.
            dtTabelaLog.ItemsSource = RegistrosLog.OrderByDescending(x => x.Data);

            // Posiciona o grid Log no primeiro registro do grid
            if (RegistrosLog.Any())
            {
                // With an empty log, First would throw, so the scroll happens only when there is
                // at least one entry.
                dtTabelaLog.ScrollIntoView(dtTabelaLog.Items.OfType<Log>().First());
            }

            // Registro de linhas do Log
            tbContagemRegistros.Text = Lang.Label("p0_linhas", RegistrosLog.Count);

            // The dashboard is refreshed with every full reload, including the one after the last
            // filter is removed.
            ucDashboard.CarregarRegistros(false);
        }

        private void CarregarListaDeAcoesBanco()
        {
            // Lista todas as ações distintas no banco
            List<string> acoes = LogBO.RecuperarAcoesDoBanco(App.ConfiguracaoCaseboard.ConexaoServidorAnalise);

            Acoes = acoes;

            // Ordenação alfabetica
            cbNomeDaAcao.ItemsSource = Acoes.OrderBy(x => x.ToString());
        }

        private void CarregarTiposDeObjeto()
        {
            // Lista todas os tipos de objetos distintos no banco
            List<string> tiposDeObjetos = LogBO.RecuperarTiposDeObjeto(App.ConfiguracaoCaseboard.ConexaoServidorAnalise);

            ObjetoTipos = tiposDeObjetos;

            // Ordenação alfabetica
            cbTipoObjeto.ItemsSource = ObjetoTipos.OrderBy(x => x.ToString());
        }

        private void CarregarSucessoErro()
        {
            // Lista todos os tipos Sucesso e Erro definidos no DAL
            List<string> tiposSucessoErro = LogBO.RecuperaSucessoErroLog(App.ConfiguracaoCaseboard.ConexaoServidorAnalise);

            SucessoErro = tiposSucessoErro;

            // Ordenação alfabetica
            cbSucessoErro.ItemsSource = SucessoErro.OrderBy(x => x.ToString());
        }

        // Resgata todos os tipos de ferramentas definidas no enum das ferramentas
        private static List<ComboBoxItem> GetListaComboBoxDeFerramentas()
        {
            List<ComboBoxItem> comboBox = new();

            // There is one item per enum value. Tag keeps the enum so filters can be reselected
            // and read back by value.
            foreach (Ferramenta ferramenta in Enum.GetValues(typeof(Ferramenta)))
            {
                ComboBoxItem item = new()
                {
                    Content = EnumsTransform.RetornaStringFerramenta(ferramenta),
                    Tag     = ferramenta
                };

                comboBox.Add(item);
            }

            return comboBox;
        }

        // Função para limpar os campos da configuração de filtro
        private void LimparCamposConfiguracaoFiltro()
        {
            // A SelectedIndex of -1 clears the selection without removing the combo's items.
            cbUsuarios.SelectedIndex         = -1;
            cbOperacoes.SelectedIndex        = -1;
            cbFerramentas.SelectedIndex      = -1;
            cbNomeDaAcao.SelectedIndex       = -1;
            cbTipoObjeto.SelectedIndex       = -1;
            cbAmbienteDeRegistro.SelectedIndex = -1;
            cbSucessoErro.SelectedIndex      = -1;

            // Data e hora inicial e final
            tbDataInicio.Text                = string.Empty;
            tbDataFinal.Text                 = string.Empty;
            tbHoraInicio.Text                = string.Empty;
            tbHoraFinal.Text                 = string.Empty;

            // Valores do filtro
            tbValorParametro1.Text           = string.Empty;
            tbValorParametro2.Text           = string.Empty;
        }

        // Esconde todos os campos da configuração do filtro
        private void EsconderCamposConfiguracao()
        {
            // Campos combobox
            cbUsuarios.Visibility           = Visibility.Collapsed;
            cbTipoObjeto.Visibility         = Visibility.Collapsed;
            cbFerramentas.Visibility        = Visibility.Collapsed;
            cbNomeDaAcao.Visibility         = Visibility.Collapsed;
            cbOperacoes.Visibility          = Visibility.Collapsed;
            cbSucessoErro.Visibility        = Visibility.Collapsed;
            cbAmbienteDeRegistro.Visibility = Visibility.Collapsed;

            // Campos textbox
            tbValorParametro1.Visibility    = Visibility.Collapsed;
            tbValorParametro2.Visibility    = Visibility.Collapsed;
            tbDataInicio.Visibility         = Visibility.Collapsed;
            tbDataFinal.Visibility          = Visibility.Collapsed;
            tbHoraInicio.Visibility         = Visibility.Collapsed;
            tbHoraFinal.Visibility          = Visibility.Collapsed;
        }

        // Habilitando campo para configurar usuário selecionado na lista de filtro
        private void ExibeCamposConfiguracaoUsuario()
        {
            cbUsuarios.Visibility           = Visibility.Visible;

            // Desativando os demais campos da configuração do filtro
            cbFerramentas.Visibility        = Visibility.Collapsed;
            cbNomeDaAcao.Visibility         = Visibility.Collapsed;
            cbTipoObjeto.Visibility         = Visibility.Collapsed;
            cbOperacoes.Visibility          = Visibility.Collapsed;
            cbAmbienteDeRegistro.Visibility = Visibility.Collapsed;
            cbSucessoErro.Visibility        = Visibility.Collapsed;
            tbValorParametro1.Visibility    = Visibility.Collapsed;
            tbDataInicio.Visibility         = Visibility.Collapsed;
            tbDataFinal.Visibility          = Visibility.Collapsed;
            tbHoraInicio.Visibility         = Visibility.Collapsed;
            tbHoraFinal.Visibility          = Visibility.Collapsed;
        }

        // Habilitando campo para configurar Ferramenta selecionada na lista de filtro
        private void ExibeCampoConfiguracaoFerramentas()
        {
            cbFerramentas.Visibility        = Visibility.Visible;

            // Desativando os demais campos da configuração do filtro
            cbUsuarios.Visibility           = Visibility.Collapsed;
            cbTipoObjeto.Visibility         = Visibility.Collapsed;
            cbNomeDaAcao.Visibility         = Visibility.Collapsed;
            cbOperacoes.Visibility          = Visibility.Collapsed;
            cbAmbienteDeRegistro.Visibility = Visibility.Collapsed;
            cbSucessoErro.Visibility        = Visibility.Collapsed;
            tbValorParametro1.Visibility    = Visibility.Collapsed;
            tbValorParametro2.Visibility    = Visibility.Collapsed;
            tbDataInicio.Visibility         = Visibility.Collapsed;
            tbDataFinal.Visibility          = Visibility.Collapsed;
            tbHoraInicio.Visibility         = Visibility.Collapsed;
            tbHoraFinal.Visibility          = Visibility.Collapsed;
        }

        private void ExibeCampoConfiguracaoDataHora()
        {
            cbOperacoes.Visibility = Visibility.Visible;
            // Items are rebuilt each time, so this list and the IP list never mix.
            cbOperacoes.Items.Clear();

            // Filtros com seleção de 01 calendário e 01 hora
            cbOperacoes.Items.Add(new ComboBoxItem { Content = Lang.Label("Igual_a"), Tag                 = OperadorPesquisa.IgualA });
            cbOperacoes.Items.Add(new ComboBoxItem { Content = Lang.Label("Diferente_de"), Tag            = OperadorPesquisa.DiferenteDe });
            cbOperacoes.Items.Add(new ComboBoxItem { Content = Lang.Label("Maior_que"), Tag               = OperadorPesquisa.MaiorQue });
            cbOperacoes.Items.Add(new ComboBoxItem { Content = Lang.Label("Menor_que"), Tag               = OperadorPesquisa.MenorQue });
            cbOperacoes.Items.Add(new ComboBoxItem { Content = Lang.Label("Maior_ou_igual_a"), Tag        = OperadorPesquisa.MaiorOuIgualA });
            cbOperacoes.Items.Add(new ComboBoxItem { Content = Lang.Label("Menor_ou_igual_a"), Tag        = OperadorPesquisa.MenorOuIgualA });
            // Filtros com seleção de dois calendários e duas horas
            cbOperacoes.Items.Add(new ComboBoxItem { Content = Lang.Label("Entre"), Tag                   = OperadorPesquisa.Entre });

            // Desativando campos da configuração que não serão utilizados
            cbUsuarios.Visibility           = Visibility.Collapsed;
            cbTipoObjeto.Visibility         = Visibility.Collapsed;
            cbFerramentas.Visibility        = Visibility.Collapsed;
            cbNomeDaAcao.Visibility         = Visibility.Collapsed;
            cbAmbienteDeRegistro.Visibility = Visibility.Collapsed;
            cbSucessoErro.Visibility        = Visibility.Collapsed;
            tbValorParametro1.Visibility    = Visibility.Collapsed;
            tbValorParametro2.Visibility    = Visibility.Collapsed;
            tbDataInicio.Visibility         = Visibility.Collapsed;
            tbDataFinal.Visibility          = Visibility.Collapsed;
            tbHoraInicio.Visibility         = Visibility.Collapsed;
            tbHoraFinal.Visibility          = Visibility.Collapsed;
        }

        private void ExibeCampoConfiguracaoTipoObjeto()
        {
            cbTipoObjeto.Visibility         = Visibility.Visible;

            // Desativando os demais campos da configuração do filtro
            cbUsuarios.Visibility           = Visibility.Collapsed;
            cbFerramentas.Visibility        = Visibility.Collapsed;
            cbNomeDaAcao.Visibility         = Visibility.Collapsed;
            cbOperacoes.Visibility          = Visibility.Collapsed;
            cbAmbienteDeRegistro.Visibility = Visibility.Collapsed;
            cbSucessoErro.Visibility        = Visibility.Collapsed;
            tbValorParametro1.Visibility    = Visibility.Collapsed;
            tbValorParametro2.Visibility    = Visibility.Collapsed;
            tbDataInicio.Visibility         = Visibility.Collapsed;
            tbDataFinal.Visibility          = Visibility.Collapsed;
            tbHoraInicio.Visibility         = Visibility.Collapsed;
            tbHoraFinal.Visibility          = Visibility.Collapsed;
        }

        // Habilitando campo para configurar Nome da ação selecionada na lista de filtro
        private void ExibeCampoConfiguracaoNomeDaAcao()
        {
            cbNomeDaAcao.Visibility = Visibility.Visible;

            // Desativando os demais campos da configuração do filtro
            cbUsuarios.Visibility = Visibility.Collapsed;
            cbFerramentas.Visibility = Visibility.Collapsed;
            cbOperacoes.Visibility = Visibility.Collapsed;
            cbTipoObjeto.Visibility = Visibility.Collapsed;
            cbAmbienteDeRegistro.Visibility = Visibility.Collapsed;
            cbSucessoErro.Visibility = Visibility.Collapsed;
            tbValorParametro1.Visibility = Visibility.Collapsed;
            tbValorParametro2.Visibility = Visibility.Collapsed;
            tbDataInicio.Visibility = Visibility.Collapsed;
            tbDataFinal.Visibility = Visibility.Collapsed;
            tbHoraInicio.Visibility = Visibility.Collapsed;
            tbHoraFinal.Visibility = Visibility.Collapsed;
        }

        // Habilitando campo para configurar Sucesso e Erro selecionado na lista de filtro
        private void ExibeCampoConfiguracaoSucessoErro()
        {
            cbSucessoErro.Visibility = Visibility.Visible;

            // Desativando os demais campos da configuração do filtro
            cbUsuarios.Visibility = Visibility.Collapsed;
            cbAmbienteDeRegistro.Visibility = Visibility.Collapsed;
            cbTipoObjeto.Visibility = Visibility.Collapsed;
            cbNomeDaAcao.Visibility = Visibility.Collapsed;
            cbFerramentas.Visibility = Visibility.Collapsed;
            cbOperacoes.Visibility = Visibility.Collapsed;
            tbValorParametro1.Visibility = Visibility.Collapsed;
            tbValorParametro2.Visibility = Visibility.Collapsed;
            tbDataInicio.Visibility = Visibility.Collapsed;
            tbDataFinal.Visibility = Visibility.Collapsed;
            tbHoraInicio.Visibility = Visibility.Collapsed;
            tbHoraFinal.Visibility = Visibility.Collapsed;
        }

        // Exibindo campos da operação Igual
        private void ExibeCamposConfiguracaoOperacoesDataSimples()
        {
            cbOperacoes.Visibility = Visibility.Visible;
            tbDataInicio.Visibility = Visibility.Visible;

            // Desativando os demais campos da configuração do filtro
            cbUsuarios.Visibility = Visibility.Collapsed;
            cbTipoObjeto.Visibility = Visibility.Collapsed;
            cbFerramentas.Visibility = Visibility.Collapsed;
            cbNomeDaAcao.Visibility = Visibility.Collapsed;
            cbAmbienteDeRegistro.Visibility = Visibility.Collapsed;
            cbSucessoErro.Visibility = Visibility.Collapsed;
            tbValorParametro1.Visibility = Visibility.Collapsed;
            tbValorParametro2.Visibility = Visibility.Collapsed;
            tbDataFinal.Visibility = Visibility.Collapsed;
            tbHoraInicio.Visibility = Visibility.Collapsed;
            tbHoraFinal.Visibility = Visibility.Collapsed;
        }
        // Exibindo campos da operação Hora Simples
        private void ExibeCamposConfiguracaoOperacoesHoraSimples()
        {
            cbOperacoes.Visibility = Visibility.Visible;
            tbHoraInicio.Visibility = Visibility.Visible;

            // Desativando os demais campos da configuração do filtro
            cbUsuarios.Visibility = Visibility.Collapsed;
            cbTipoObjeto.Visibility = Visibility.Collapsed;
            cbFerramentas.Visibility = Visibility.Collapsed;
            cbNomeDaAcao.Visibility = Visibility.Collapsed;
            cbAmbienteDeRegistro.Visibility = Visibility.Collapsed;
            cbSucessoErro.Visibility = Visibility.Collapsed;
            tbValorParametro1.Visibility = Visibility.Collapsed;
            tbValorParametro2.Visibility = Visibility.Collapsed;
            tbDataInicio.Visibility = Visibility.Collapsed;
            tbDataFinal.Visibility = Visibility.Collapsed;
            tbHoraFinal.Visibility = Visibility.Collapsed;
        }

        // Exibindo campos da operação que envolvem datas entre dois valores
        private void ExibeCamposConfiguracaoOperacoesDataComDoisCampos()
        {
            cbOperacoes.Visibility = Visibility.Visible;
            tbDataInicio.Visibility = Visibility.Visible;
            tbDataFinal.Visibility = Visibility.Visible;

            // Desativando os demais campos da configuração do filtro
            cbUsuarios.Visibility = Visibility.Collapsed;
            cbTipoObjeto.Visibility = Visibility.Collapsed;
            cbNomeDaAcao.Visibility = Visibility.Collapsed;
            cbFerramentas.Visibility = Visibility.Collapsed;
            cbAmbienteDeRegistro.Visibility = Visibility.Collapsed;
            cbSucessoErro.Visibility = Visibility.Collapsed;
            tbValorParametro1.Visibility = Visibility.Collapsed;
            tbValorParametro2.Visibility = Visibility.Collapsed;
            tbHoraInicio.Visibility = Visibility.Collapsed;
            tbHoraFinal.Visibility = Visibility.Collapsed;
        }
        // Exibindo campos da operação que envolvem hora entre dois valores
        private void ExibeCamposConfiguracaoOperacoesHoraComDoisCampos()
        {
            cbOperacoes.Visibility = Visibility.Visible;
            tbHoraInicio.Visibility = Visibility.Visible;
            tbHoraFinal.Visibility = Visibility.Visible;

            // Desativando os demais campos da configuração do filtro
            cbUsuarios.Visibility = Visibility.Collapsed;
            cbTipoObjeto.Visibility = Visibility.Collapsed;
            cbNomeDaAcao.Visibility = Visibility.Collapsed;
            cbFerramentas.Visibility = Visibility.Collapsed;
            cbAmbienteDeRegistro.Visibility = Visibility.Collapsed;
            cbSucessoErro.Visibility = Visibility.Collapsed;
            tbValorParametro1.Visibility = Visibility.Collapsed;
            tbValorParametro2.Visibility = Visibility.Collapsed;
            tbDataInicio.Visibility = Visibility.Collapsed;
            tbDataFinal.Visibility = Visibility.Collapsed;
        }

        // Exibindo campos da operação que envolvem um valor simples
        private void ExibeCamposConfiguracaoOperacoesSimples()
        {
            cbOperacoes.Visibility = Visibility.Visible;
            tbValorParametro1.Visibility = Visibility.Visible;

            // Desativando os demais campos da configuração do filtro
            cbUsuarios.Visibility = Visibility.Collapsed;
            cbTipoObjeto.Visibility = Visibility.Collapsed;
            cbFerramentas.Visibility = Visibility.Collapsed;
            cbNomeDaAcao.Visibility = Visibility.Collapsed;
            cbAmbienteDeRegistro.Visibility = Visibility.Collapsed;
            cbSucessoErro.Visibility = Visibility.Collapsed;
            tbValorParametro2.Visibility = Visibility.Collapsed;
            tbDataInicio.Visibility = Visibility.Collapsed;
            tbDataFinal.Visibility = Visibility.Collapsed;
            tbHoraInicio.Visibility = Visibility.Collapsed;
            tbHoraFinal.Visibility = Visibility.Collapsed;
        }

        private void ExibeCamposConfiguracaoOperacoes()
        {
            cbOperacoes.Visibility = Visibility.Visible;
            // This is the text operator list used by IP. It replaces whatever items were there
            // before.
            cbOperacoes.Items.Clear();

            // Filtros com seleção de 01 calendário e 01 hora
            cbOperacoes.Items.Add(new ComboBoxItem { Content = Lang.Label("Igual_a"), Tag            = OperadorPesquisa.IgualA });
            cbOperacoes.Items.Add(new ComboBoxItem { Content = Lang.Label("Diferente_de"), Tag       = OperadorPesquisa.DiferenteDe });
            cbOperacoes.Items.Add(new ComboBoxItem { Content = Lang.Label("Contem"), Tag             = OperadorPesquisa.Contem });
            cbOperacoes.Items.Add(new ComboBoxItem { Content = Lang.Label("Termina_com"), Tag        = OperadorPesquisa.TerminaCom });
            cbOperacoes.Items.Add(new ComboBoxItem { Content = Lang.Label("Comeca_com"), Tag          = OperadorPesquisa.ComecaCom });

            // Desativando campos da configuração que não serão utilizados
            cbUsuarios.Visibility             = Visibility.Collapsed;
            cbTipoObjeto.Visibility           = Visibility.Collapsed;
            cbNomeDaAcao.Visibility           = Visibility.Collapsed;
            cbFerramentas.Visibility          = Visibility.Collapsed;
            cbAmbienteDeRegistro.Visibility   = Visibility.Collapsed;
            cbSucessoErro.Visibility          = Visibility.Collapsed;
            tbValorParametro1.Visibility      = Visibility.Collapsed;
            tbValorParametro2.Visibility      = Visibility.Collapsed;
            tbDataInicio.Visibility           = Visibility.Collapsed;
            tbDataFinal.Visibility            = Visibility.Collapsed;
            tbHoraInicio.Visibility           = Visibility.Collapsed;
            tbHoraFinal.Visibility            = Visibility.Collapsed;
        }

        private void ExibeCamposConfiguracaoAmbienteDeRegistros()
        {
            cbAmbienteDeRegistro.Visibility = Visibility.Visible;
            // Items are rebuilt each time, so their tags always match the three enum values.
            cbAmbienteDeRegistro.Items.Clear();

            // Opções de ambiente de registros
            cbAmbienteDeRegistro.Items.Add(new ComboBoxItem { Content = Lang.Label("Todos"), Tag                     = AmbienteRegistros.Todos });
            cbAmbienteDeRegistro.Items.Add(new ComboBoxItem { Content = Lang.Label("Servidor_de_Analise"), Tag        = AmbienteRegistros.Analise });
            cbAmbienteDeRegistro.Items.Add(new ComboBoxItem { Content = Lang.Label("Servidor_de_Licencas"), Tag       = AmbienteRegistros.Licencas });

            // Desativando campos da configuração que não serão utilizados
            cbUsuarios.Visibility            = Visibility.Collapsed;
            cbTipoObjeto.Visibility          = Visibility.Collapsed;
            cbNomeDaAcao.Visibility          = Visibility.Collapsed;
            cbFerramentas.Visibility         = Visibility.Collapsed;
            cbOperacoes.Visibility           = Visibility.Collapsed;
            cbSucessoErro.Visibility         = Visibility.Collapsed;
            tbValorParametro1.Visibility     = Visibility.Collapsed;
            tbValorParametro2.Visibility     = Visibility.Collapsed;
            tbDataInicio.Visibility          = Visibility.Collapsed;
            tbDataFinal.Visibility           = Visibility.Collapsed;
            tbHoraInicio.Visibility          = Visibility.Collapsed;
            tbHoraFinal.Visibility           = Visibility.Collapsed;
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                # region Topo
                UCRibbonAreaAbas ribbonAreaAbas = new(abas)
                {
                    CorJanela       = CorJanela,
                    // Caregando os icones do topo do Caseboard pela chave armazenada nos Resourses da janela
                    ImagemIcone     = Application.Current.Resources[IconeJanela] as ImageSource,
                    ImagemBackground= Application.Current.Resources[Topo] as ImageSource
                };

                borderTopo.Child                    = ribbonAreaAbas;
                // Only the header image and icon are shown. The ribbon and tab areas of the shared
                // control are hidden.
                ribbonAreaAbas.gridRibbon.Visibility= Visibility.Collapsed;
                ribbonAreaAbas.gridAbas.Visibility  = Visibility.Collapsed;
                #endregion
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        // Evento que detecta quando o usuario seleciona um dos filtros para serem incluidos na grid de filtros utilizados
        private void lvFiltros_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The add button works only while a filter type is selected.
                if (lvFiltros.SelectedItem is not null)
                {
                    // Habilita o botão de inclusão de filtro
                    btnIncluirFiltro.IsEnabled = true;
                }
                else
                {
                    // Desabilita o botão de inclusão do filtro
                    btnIncluirFiltro.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #region Lista de Filtros Utilizados
        // Evento que detecta quando o usuario clica no botão de inclusão de filtros para serem incluidos na grid de filtros utilizados
        private void btnIncluirFiltro_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The button is enabled only with a selection, so the cast gets a ListViewItem.
                var lviFiltroSelecionado    = lvFiltros.SelectedItem as ListViewItem;
                var logFiltro               = new LogFiltro();

                // Cria um novo ListViewItem copiando a propriedade Content do lviFiltroSelecionado e atribuindo ao item novo
                // assim a ordem do Ambiente de Registros na grid sempre vai corresponder a ordem da nomenclatura dos demais filtros 
                var lviFiltro               = new ListViewItem
                {
                    Content = lviFiltroSelecionado.Content,
                    Tag     = logFiltro
                };

                // Primeiramente validamos se existe algum filtro incompleto na grid de itens utilizados
                // para que possamos prosseguir nos demais tipos de validações
                if (!ValidarInclusaoDeFiltro())
                {
                    return;
                }

                // Confere se o filtro já se encontra incluido na lista de utilizados
                if (ValidarInclusaoDeFiltroIgual(lviFiltro))
                {
                    return;
                }

                // Limpando campos de configuração de filtro
                LimparCamposConfiguracaoFiltro();

                // Incluindo o filtro na lista
                IncluirFiltroNaLista(lviFiltro);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        ///     Inclui o filtro selecionado na listview de Filtros Utilizadas
        /// </summary>
        /// <param name="lviFiltro">
        ///     listviewitem de filtro
        /// </param>
        private void IncluirFiltroNaLista(ListViewItem lviFiltro)
        {
            // Habilitando a grid de filtros utilizados
            grbFiltrosUtilizados.IsEnabled = true;

            // Adicionado na propriedade itens da lista Filtros utilizados
            lvFiltrosUtilizados.Items.Insert(0, lviFiltro);

            // Atualiza o item selecionado na lista
            lvFiltrosUtilizados.SelectedItem = lviFiltro;
        }

        // Primeira validação que deve ser feita caso alguns dos filtro não esteja aplicado
        private bool ValidarAplicacaoDeFiltros()
        {
            // Não deve-se ser possivel incluir outros filtros até que seja aplicado os filtros existentes
            foreach (var filtro in lvFiltrosUtilizados.Items)
            {
                // Every item in lvFiltrosUtilizados must carry a LogFiltro in its Tag, or this
                // cast throws.
                if (!((LogFiltro)((ListViewItem)filtro).Tag).FiltroAplicado)
                {
                    CbMessageBox.Show(Lang.Message("Existe_um_filtro_utilizado_que_ainda_não_foi_configurado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);

                    lvFiltrosUtilizados.SelectedItem = filtro;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        ///     Validação para a inclusão de novo filtro
        /// </summary>
        private bool ValidarInclusaoDeFiltro()
        {

            // An empty list has nothing pending, so a new filter may always be added.
            if (lvFiltrosUtilizados.Items.Count == 0)
            {
                return true;
            }
            if (!ValidarAplicacaoDeFiltros())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Validação que confere se filtro já foi incluido
        /// </summary>
        /// <param name="lviFiltro">
        ///     filtro selecionado
        /// </param>
        /// <returns></returns>
        private bool ValidarInclusaoDeFiltroIgual(ListViewItem lviFiltro)
        {
            foreach (ListViewItem? filtro in lvFiltrosUtilizados.Items)
            {
                // Caso o filtro já esteja na lista o novo é incluido junto ao existente e selecionado
                if (filtro.Content == lviFiltro.Content)
                {
                    int i = lvFiltrosUtilizados.Items.IndexOf(filtro);

                    // The new filter is inserted at the index of the existing one, so it lands
                    // just above it. Filters of the same type stay grouped and more than one of a
                    // type can exist.
                    lvFiltrosUtilizados.Items.Insert(i, lviFiltro);

                    // Atualiza o item selecionado na lista
                    lvFiltrosUtilizados.SelectedItem = lviFiltro;

                    // Limpando campos de configuração de filtro
                    LimparCamposConfiguracaoFiltro();

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        ///     Validação que confere se item pode ser desmarcado da lista de filtros utilizados
        /// </summary>
        /// <param name="lviFiltro">
        ///     filtro selecionado
        /// </param>
        /// <returns></returns>
        private bool ValidarExclusaoDeFiltro(ListViewItem lviFiltro)
        {
            // Caso seja o único filtro pode desmarcar ele apenas
            if (lvFiltrosUtilizados.Items.Count == 1)
            {
                return true;
            }

            // Verifica se o filtroaplicado esta venddadeiro, precisa passar pelo processo de validação antes de desmarcar o item
            if (((LogFiltro)lviFiltro.Tag).FiltroAplicado)
            {
                if (!ValidarAplicacaoDeFiltros())
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        // Metodo que pesquisa os registros do banco a partir das opções dos filtros selecionados
        private void PreencherRegistrosNaLista()
        {
            List<Log> registros = RecuperarRegistrosFiltrados();

            // The same list instance is kept and refilled. Other code holding RegistrosLog
            // therefore sees the filtered rows.
            RegistrosLog.Clear();
            RegistrosLog.AddRange(registros);

            // List<Log> raises no change events. Resetting ItemsSource to null and back is what
            // makes the grid show the new contents.
            dtTabelaLog.ItemsSource = null;
            // Filtered rows keep the order LogHelper returns. Only the full load in
            // CarregarTodosOsRegistrosLog sorts by date descending.
            dtTabelaLog.ItemsSource = RegistrosLog;

            // Posiciona o grid Log no primeiro registro do grid
            if (dtTabelaLog.Items.Count != 0)

            {
                dtTabelaLog.ScrollIntoView(dtTabelaLog.Items.OfType<Log>().First());
            }

            // Registro de linhas do Log
            tbContagemRegistros.Text = Lang.Label("p0_linhas", RegistrosLog.Count);
        }

        private List<Log> RecuperarRegistrosFiltrados()
        {
            List<LogFiltro> logFiltros = new();

            foreach (ListViewItem filtro in lvFiltrosUtilizados.Items)
            {
                // Exclui o ambiente de registro da listagem de filtros, porque os registros de log do servidor licenças estão gravados no
                // mesmo banco do servidor analise, não cria loop de requisições utilizando esse campo no banco de registro Licenças,
                // ignorando o ambiente de todos os registros foi necessário utilizar dois combo boxs
                // mantive a opção de todos porque podem existir registros antigos gravados nesse campo
                if (filtro.Content.ToString() == Lang.Label("Ambiente_de_Registros"))
                {
                    continue;
                }

                LogFiltro logFiltro = (LogFiltro)filtro.Tag;
                logFiltros.Add(logFiltro);
            }

            return LogHelper.GetRegistrosComFiltros(logFiltros, Ambiente);
        }

        // Alterna campos de acordo com o item selecionado na lista de filtro
        private void lvFiltrosUtilizadas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lvFiltrosUtilizados.SelectedItem != null)
                {
                    ListViewItem lviFiltrosUtilizados = lvFiltrosUtilizados.SelectedItem as ListViewItem;

                    LogFiltro logFiltro = (LogFiltro)lviFiltrosUtilizados.Tag;
                    string rotulo = string.Empty;

                    if (logFiltro.FiltroAplicado)
                    {
                        if (lviFiltrosUtilizados.Content.ToString() == Lang.Label("Data"))
                        {
                            ExibeCampoConfiguracaoDataHora();

                            // Selecionando a operação do filtro utilizado
                            cbOperacoes.SelectedItem = cbOperacoes.Items.OfType<ComboBoxItem>().First(x => (OperadorPesquisa)x.Tag == logFiltro.Operacao);

                            tbDataInicio.Text = logFiltro.DataInicio;
                            tbDataFinal.Text = logFiltro.DataFinal;
                        }
                        else if (lviFiltrosUtilizados.Content.ToString() == Lang.Label("Hora"))
                        {
                            ExibeCampoConfiguracaoDataHora();

                            // Selecionando a operação do filtro utilizado
                            cbOperacoes.SelectedItem = cbOperacoes.Items.OfType<ComboBoxItem>().First(x => (OperadorPesquisa)x.Tag == logFiltro.Operacao);

                            tbHoraInicio.Text = logFiltro.HoraInicio;
                            tbHoraFinal.Text = logFiltro.HoraFinal;
                        }
                        else if (lviFiltrosUtilizados.Content.ToString() == Lang.Label("Ferramentas"))
                        {
                            ExibeCampoConfiguracaoFerramentas();

                            // Selecionando a ferramenta do filtro utilizado
                            cbFerramentas.SelectedItem = cbFerramentas.Items.OfType<ComboBoxItem>().First(x => (Ferramenta)x.Tag == logFiltro.Ferramenta);
                        }
                        else if (lviFiltrosUtilizados.Content.ToString() == Lang.Label("Tipo_do_Objeto"))
                        {
                            ExibeCampoConfiguracaoTipoObjeto();

                            // Selecionando o tipo de objeto do filtro utilizado
                            cbTipoObjeto.SelectedItem = logFiltro.ObjetoTipo;
                        }
                        else if (lviFiltrosUtilizados.Content.ToString() == Lang.Label("Ambiente_de_Registros"))
                        {
                            ExibeCamposConfiguracaoAmbienteDeRegistros();

                            // Selecionando o ambiente de registros do filtro utilizado
                            cbAmbienteDeRegistro.SelectedItem = cbAmbienteDeRegistro.Items.OfType<ComboBoxItem>().First(x => (AmbienteRegistros)x.Tag == Ambiente);
                        }
                        else if (lviFiltrosUtilizados.Content.ToString() == Lang.Label("Sucesso_Erro"))
                        {
                            ExibeCampoConfiguracaoSucessoErro();

                            // Selecionando o combo sucesso e erro do filtro utilizado
                            cbSucessoErro.SelectedItem = logFiltro.SucessoErro;
                        }
                        else if (lviFiltrosUtilizados.Content.ToString() == Lang.Label("Usuario"))
                        {
                            ExibeCamposConfiguracaoUsuario();

                            // Selecionando o usuario do filtro utilizado
                            cbUsuarios.SelectedItem = logFiltro.Usuario;
                        }
                        else if (lviFiltrosUtilizados.Content.ToString() == Lang.Label("Nome_da_Acao"))
                        {
                            ExibeCampoConfiguracaoNomeDaAcao();

                            // Selecionando o combo nome da ação do filtro utilizado
                            cbNomeDaAcao.SelectedItem = logFiltro.NomeAcao;
                        }
                        else if (lviFiltrosUtilizados.Content.ToString() == Lang.Label("IP"))
                        {
                            ExibeCamposConfiguracaoOperacoes();

                            // Selecionando a operação do filtro utilizado
                            cbOperacoes.SelectedItem = cbOperacoes.Items.OfType<ComboBoxItem>().First(x => (OperadorPesquisa)x.Tag == logFiltro.Operacao);

                            // Resgatar o rótulo da funcionalidade de acordo com a opção selecionada na lista de filtro
                            rotulo = Lang.Label("IP");

                            // Alterando o hintAssist do textbox valor parametro 1
                            HintAssist.SetHint(tbValorParametro1, rotulo);
                            // The saved value is put back so the applied filter can be edited.
                            tbValorParametro1.Text = logFiltro.ValorParametro1;
                        }

                        // Ativando o botão de excluir filtro e campos de configuração do filtro
                        grbConfigurarFiltro.IsEnabled = true;
                        btnExcluirFiltro.IsEnabled = true;
                    }
                    else
                    {
                        // Desativando os filtros operação ao ativar a exibição do novo campo para evitar erro
                        LimparCamposConfiguracaoFiltro();

                        // An unapplied filter has no saved values. Only the fields for its type
                        // are shown, and they are left empty by the call above.
                        if (lviFiltrosUtilizados.Content.ToString() == Lang.Label("Data"))
                        {
                            ExibeCampoConfiguracaoDataHora();
                        }
                        else if (lviFiltrosUtilizados.Content.ToString() == Lang.Label("Hora"))
                        {
                            ExibeCampoConfiguracaoDataHora();
                        }
                        else if (lviFiltrosUtilizados.Content.ToString() == Lang.Label("Ferramentas"))
                        {
                            ExibeCampoConfiguracaoFerramentas();
                        }
                        else if (lviFiltrosUtilizados.Content.ToString() == Lang.Label("Tipo_do_Objeto"))
                        {
                            ExibeCampoConfiguracaoTipoObjeto();
                        }
                        else if (lviFiltrosUtilizados.Content.ToString() == Lang.Label("Ambiente_de_Registros"))
                        {
                            ExibeCamposConfiguracaoAmbienteDeRegistros();
                        }
                        else if (lviFiltrosUtilizados.Content.ToString() == Lang.Label("Sucesso_Erro"))
                        {
                            ExibeCampoConfiguracaoSucessoErro();
                        }
                        else if (lviFiltrosUtilizados.Content.ToString() == Lang.Label("Usuario"))
                        {
                            ExibeCamposConfiguracaoUsuario();
                        }
                        else if (lviFiltrosUtilizados.Content.ToString() == Lang.Label("Nome_da_Acao"))
                        {
                            ExibeCampoConfiguracaoNomeDaAcao();
                        }
                        else if (lviFiltrosUtilizados.Content.ToString() == Lang.Label("IP"))
                        {
                            ExibeCamposConfiguracaoOperacoes();

                            // Resgatar o rótulo da funcionalidade de acordo com a opção selecionada na lista de filtro
                            rotulo = Lang.Label("IP");

                            // Alterando o hintAssist do textbox valor parametro 1
                            HintAssist.SetHint(tbValorParametro1, rotulo);
                            // For a new filter this value is empty.
                            tbValorParametro1.Text = logFiltro.ValorParametro1;
                        }

                        // Ativando o botão de excluir filtro e campos de configuração do filtro
                        grbConfigurarFiltro.IsEnabled = true;
                        btnExcluirFiltro.IsEnabled = true;
                    }
                }
                else
                {
                    // Desativando os campos de configuração do filtro selecionado
                    EsconderCamposConfiguracao();

                    // Desativando o botão de excluir filtro e campos de configuração do filtro
                    grbConfigurarFiltro.IsEnabled = false;
                    btnExcluirFiltro.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        // Altera o combobox operações de acordo com o tipo de filtro marcado
        private void cbOperacoes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var lviFiltrosUtilizado = lvFiltrosUtilizados.SelectedItem as ListViewItem;

                if (lviFiltrosUtilizado == null)
                {
                    return;
                }

                var cboSelecionado = cbOperacoes.SelectedItem as ComboBoxItem;

                if (cboSelecionado == null)
                {
                    return;
                }

                string rotulo = string.Empty;

                if (lviFiltrosUtilizado.Content.ToString() == Lang.Label("Data"))
                {
                    // Tag is a boxed object, so these case labels are constant patterns. A case
                    // matches only when the Tag holds that exact OperadorPesquisa value.
                    switch (cboSelecionado.Tag)
                    {
                        case OperadorPesquisa.ComecaCom:          // Começa com
                        case OperadorPesquisa.Contem:                   // Contem
                        case OperadorPesquisa.DiferenteDe:                // Diferente de
                        case OperadorPesquisa.IgualA:     // Igual a
                        case OperadorPesquisa.MaiorQue:                    // Maior que
                        case OperadorPesquisa.MenorQue:                    // Menor que
                        case OperadorPesquisa.MaiorOuIgualA:             // Maior ou igual a
                        case OperadorPesquisa.MenorOuIgualA:             // Menor ou igual a
                        case OperadorPesquisa.TerminaCom:               // Termina com
                            rotulo = Lang.Label("Data");
                            HintAssist.SetHint(tbDataInicio, rotulo);
                            ExibeCamposConfiguracaoOperacoesDataSimples();
                            break;
                        // Only Entre needs a second box, and tbDataInicio's hint then reads as the
                        // start of the range.
                        case OperadorPesquisa.Entre:                    // Entre
                            rotulo = Lang.Label("Inicio_em");
                            HintAssist.SetHint(tbDataInicio, rotulo);
                            ExibeCamposConfiguracaoOperacoesDataComDoisCampos();
                            break;
                    }
                }
                else if (lviFiltrosUtilizado.Content.ToString() == "Hora")
                {
                    switch (cboSelecionado.Tag)
                    {
                        case OperadorPesquisa.ComecaCom:          // Começa com
                        case OperadorPesquisa.Contem:                   // Contem
                        case OperadorPesquisa.DiferenteDe:                // Diferente de
                        case OperadorPesquisa.IgualA:     // Igual a
                        case OperadorPesquisa.MaiorQue:                    // Maior que
                        case OperadorPesquisa.MenorQue:                    // Menor que
                        case OperadorPesquisa.MaiorOuIgualA:             // Maior ou igual a
                        case OperadorPesquisa.MenorOuIgualA:             // Menor ou igual a
                        case OperadorPesquisa.TerminaCom:               // Termina com
                            rotulo = Lang.Label("Hora");
                            HintAssist.SetHint(tbHoraInicio, rotulo);
                            ExibeCamposConfiguracaoOperacoesHoraSimples();
                            break;
                        case OperadorPesquisa.Entre:                    // Entre
                            rotulo = Lang.Label("Inicio_em");
                            HintAssist.SetHint(tbHoraInicio, rotulo);
                            ExibeCamposConfiguracaoOperacoesHoraComDoisCampos();
                            break;
                    }
                }
                else if (lviFiltrosUtilizado.Content.ToString() == "IP")
                {
                    switch (cboSelecionado.Tag)
                    {
                        case OperadorPesquisa.ComecaCom:          // Começa com
                        case OperadorPesquisa.Contem:                   // Contem
                        case OperadorPesquisa.DiferenteDe:                // Diferente de
                        case OperadorPesquisa.IgualA:     // Igual a
                        case OperadorPesquisa.TerminaCom:               // Termina com
                            // Every IP operator needs just the one value box.
                            ExibeCamposConfiguracaoOperacoesSimples();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        
        private void tbHora_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            const string _mascaraNumericaManualTB = "[^0-9:]+";

            // Any typed text with a character other than a digit or ':' is rejected. MaxLength 8
            // fits HH:mm:ss.
            e.Handled = Regex.IsMatch(e.Text, _mascaraNumericaManualTB);
        }

        private void tbData_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            const string _mascaraNumericaManual = "[^0-9/]+";

            // Any typed text with a character other than a digit or '/' is rejected. MaxLength 10
            // fits dd/MM/yyyy.
            e.Handled = Regex.IsMatch(e.Text, _mascaraNumericaManual);
        }

        // Evento que aplica os filtros setados na lista de filtros
        private void btnAplicarFiltro_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The Aplicar button sits inside grbConfigurarFiltro, which is enabled only while
                // a used filter is selected. So SelectedItem is set when this runs.
                var lviFiltrosUtilizado = lvFiltrosUtilizados.SelectedItem as ListViewItem;
                var logFiltro = (LogFiltro)lviFiltrosUtilizado.Tag;

                // IsVisible is true only for the fields the current filter type showed. Only those
                // fields are validated and copied into the LogFiltro.
                if (cbUsuarios.IsVisible)
                {
                    // Validação que garante que o usuario não aplique o filtro sem selecionar nenhum usuário da lista
                    if (cbUsuarios.SelectedItem == null)
                    {
                        CbMessageBox.Show(Lang.Message("Selecione_um_usuario_do_campo_Usuarios"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        cbUsuarios.Focus();

                        return;
                    }
                    logFiltro.Usuario = (Usuario)cbUsuarios.SelectedItem;
                }

                if (cbOperacoes.IsVisible)
                {
                    // Validação que garante que o usuario não aplique o filtro sem selecionar nenhuma operação na lista
                    if (cbOperacoes.SelectedItem == null)
                    {
                        CbMessageBox.Show(Lang.Message("Selecione_uma_operacao_do_campo_Operacoes"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        cbOperacoes.Focus();

                        return;
                    }
                    // The operator is kept as the tag enum, not as the visible text.
                    logFiltro.Operacao = (OperadorPesquisa)((ComboBoxItem)cbOperacoes.SelectedItem).Tag;
                }

                if (cbFerramentas.IsVisible)
                {
                    // Validação que garante que o usuario não aplique o filtro sem selecionar nenhuma ferramenta na lista
                    if (cbFerramentas.SelectedItem == null)
                    {
                        CbMessageBox.Show(Lang.Message("Selecione_uma_ferramenta_do_campo_Ferramentas"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        cbFerramentas.Focus();

                        return;
                    }
                    // The boxed Ferramenta tag goes through int and back to the enum type.
                    logFiltro.Ferramenta = (Ferramenta)Convert.ToInt32((cbFerramentas.SelectedItem as ComboBoxItem).Tag);
                }

                if (cbTipoObjeto.IsVisible)
                {
                    // Validação que garante que o usuario não aplique o filtro sem selecionar nenhum tipo de objeto na lista
                    if (cbTipoObjeto.SelectedItem == null)
                    {
                        CbMessageBox.Show(Lang.Message("Selecione_um_tipo_de_objeto_do_campo_Tipos_do_Objeto"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        cbTipoObjeto.Focus();

                        return;
                    }
                    logFiltro.ObjetoTipo = cbTipoObjeto.SelectedItem;
                }

                if (cbNomeDaAcao.IsVisible)
                {
                    // Validação que garante que o usuario não aplique o filtro sem selecionar nenhuma ação no combobox
                    if (cbNomeDaAcao.SelectedItem == null)
                    {
                        CbMessageBox.Show(Lang.Message("Selecione_uma_acao_no_campo_Nome_da_Acao"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        cbNomeDaAcao.Focus();

                        return;
                    }
                    // The action name is stored as the selected string.
                    logFiltro.NomeAcao = cbNomeDaAcao.SelectedItem;
                }

                if (cbAmbienteDeRegistro.IsVisible)
                {
                    // Validação que garante que o usuario não aplique o filtro sem selecionar nenhuma opção no combobox
                    if (cbAmbienteDeRegistro.SelectedItem == null)
                    {
                        CbMessageBox.Show(Lang.Message("Selecione_uma_opcao_no_campo_Ambiente_de_Registro"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        cbAmbienteDeRegistro.Focus();

                        return;
                    }
                    // The environment choice is kept on the window, not in the filter's LogFiltro.
                    // Because of that, btnExcluirFiltro_Click must reset it when this filter is
                    // removed.
                    Ambiente = (AmbienteRegistros)((ComboBoxItem)cbAmbienteDeRegistro.SelectedItem).Tag;
                }

                if (cbSucessoErro.IsVisible)
                {
                    // Validação que garante que o usuario não aplique o filtro sem selecionar nenhum opção no combobox
                    if (cbSucessoErro.SelectedItem == null)
                    {
                        CbMessageBox.Show(Lang.Message("Selecione_uma_opcao_no_campo_Sucesso_Erro"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        cbSucessoErro.Focus();

                        return;
                    }
                    // The success or error value is stored as the selected string.
                    logFiltro.SucessoErro = cbSucessoErro.SelectedItem;
                }

                if (tbDataInicio.IsVisible)
                {
                    // Validação que verifica se o usuario colocou algum valor dentro da data inicio
                    if (string.IsNullOrEmpty(tbDataInicio.Text))
                    {
                        CbMessageBox.Show(Lang.Message("O_campo_nao_pode_ser_vazio"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        tbDataInicio.Focus();

                        return;
                    }

                    // Conferindo se a data inserida no filtro esta conforme o modelo dd/MM/aaaa
                    DateTime dataFiltro = DateTime.Now;
                    // TryParse uses the current culture, so the order of day and month in the text
                    // depends on it. The raw text, not the parsed value, is what gets stored.
                    bool resultado = DateTime.TryParse(tbDataInicio.Text, out dataFiltro);

                    if (!resultado)
                    {
                        CbMessageBox.Show(Lang.Message("Formato_de_data_invalido_Digite_a_data_no_formato_dd_mm_aaaa"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        tbDataInicio.Focus();

                        return;
                    }

                    logFiltro.DataInicio = tbDataInicio.Text;
                }

                if (tbDataFinal.IsVisible)
                {
                    // Validação que verifica se o usuario colocou algum valor dentro da data final
                    if (string.IsNullOrEmpty(tbDataFinal.Text))
                    {
                        CbMessageBox.Show(Lang.Message("O_campo_nao_pode_ser_vazio"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        tbDataFinal.Focus();

                        return;
                    }

                    // Conferindo se a data inserida no filtro esta conforme o modelo dd/MM/aaaa
                    DateTime dataFiltro = DateTime.Now;
                    bool resultado = DateTime.TryParse(tbDataFinal.Text, out dataFiltro);

                    if (!resultado)
                    {
                        CbMessageBox.Show(Lang.Message("Formato_de_data_invalido_Digite_a_data_no_formato_dd_mm_aaaa"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        tbDataFinal.Focus();

                        return;
                    }

                    // Both boxes are visible only for Entre, and both parsed above, so these
                    // conversions succeed. Equal dates are accepted and only an end before the
                    // start is rejected.
                    if (Convert.ToDateTime(tbDataFinal.Text) < Convert.ToDateTime(tbDataInicio.Text))
                    {
                        CbMessageBox.Show(Lang.Message("Data_final_nao_pode_ser_menor_que_a_data_inicial"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        tbDataFinal.Focus();

                        return;
                    }

                    logFiltro.DataFinal = tbDataFinal.Text;
                }

                if (tbHoraInicio.IsVisible)
                {
                    // Validação que verifica se o usuario colocou algum valor dentro da hora inicial
                    if (string.IsNullOrEmpty(tbHoraInicio.Text))
                    {
                        CbMessageBox.Show(Lang.Message("O_campo_nao_pode_ser_vazio"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        tbHoraInicio.Focus();

                        return;
                    }

                    // Conferindo se a hora inserida no filtro esta conforme o modelo HH:mm ou HH:mm:ss
                    DateTime dataFiltro = default;
                    // Text such as "08:30" or "08:30:15" parses as a time of today. The value is
                    // used only to check the format.
                    bool resultado = DateTime.TryParse(tbHoraInicio.Text, out dataFiltro);

                    if (!resultado)
                    {
                        CbMessageBox.Show(Lang.Message("Formato_de_hora_invalido_Digite_no_formato_HH_mm_ou_HH_mm_ss"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        tbHoraInicio.Focus();

                        return;
                    }

                    logFiltro.HoraInicio = tbHoraInicio.Text;
                }

                if (tbHoraFinal.IsVisible)
                {
                    // Validação que verifica se o usuario colocou algum valor dentro da hora final
                    if (string.IsNullOrEmpty(tbHoraFinal.Text))
                    {
                        CbMessageBox.Show(Lang.Message("O_campo_nao_pode_ser_vazio"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        tbHoraFinal.Focus();

                        return;
                    }

                    // Conferindo se a hora inserida no filtro esta conforme o modelo HH:mm ou HH:mm:ss
                    DateTime dataFiltro = default;
                    bool resultado = DateTime.TryParse(tbHoraFinal.Text, out dataFiltro);

                    if (!resultado)
                    {
                        CbMessageBox.Show(Lang.Message("Formato_de_hora_invalido_Digite_no_formato_HH_mm_ou_HH_mm_ss"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        tbHoraFinal.Focus();

                        return;
                    }

                    // For example, start "08:30" and end "08:15" is rejected, while equal times
                    // pass.
                    if (TimeSpan.Parse(tbHoraFinal.Text) < TimeSpan.Parse(tbHoraInicio.Text))
                    {
                        CbMessageBox.Show(Lang.Message("Hora_final_nao_pode_ser_menor_que_hora_inicio"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        tbHoraFinal.Focus();

                        return;
                    }

                    logFiltro.HoraFinal = tbHoraFinal.Text;
                }

                if (tbValorParametro1.IsVisible)
                {
                    // Validação que verifica se o usuario colocou algum valor no campo valor do parametro 1
                    if (string.IsNullOrEmpty(tbValorParametro1.Text))
                    {
                        CbMessageBox.Show(Lang.Message("O_campo_nao_pode_ser_vazio"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        tbValorParametro1.Focus();

                        return;
                    }

                    // Only emptiness is checked, and any text is accepted as the IP value.
                    logFiltro.ValorParametro1 = tbValorParametro1.Text;
                }

                if (tbValorParametro2.IsVisible)
                {
                    // Validação que verifica se o usuario colocou algum valor no campo valor do parametro 2
                    if (string.IsNullOrEmpty(tbValorParametro2.Text))
                    {
                        CbMessageBox.Show(Lang.Message("O_campo_nao_pode_ser_vazio"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        tbValorParametro2.Focus();

                        return;
                    }

                    logFiltro.ValorParametro2 = tbValorParametro2.Text;
                }

                // Atribuindo o nome do item filtro
                logFiltro.NomeFiltro    = lviFiltrosUtilizado.Content.ToString();
                // The filter is marked applied before the other filters are checked. Its values
                // stay saved even if the check below stops the search.
                logFiltro.FiltroAplicado= true;

                // Desmarca o filtro selecionado na lista de filtros utilizados
                lvFiltrosUtilizados.SelectedItem = null;

                // Validação que determina se algum filtro não foi aplicado ainda na lista
                if (!ValidarAplicacaoDeFiltros())
                {
                    return;
                }

                // Depois de aplicado os filtros, limpamos os campos de configuração
                LimparCamposConfiguracaoFiltro();

                // Desativar os campos mostrados para configurar o filtro
                EsconderCamposConfiguracao();

                // Conferir se existe algum registro de acordo com os filtros passados e preenche esses registros na grid de exibição dos Registros Log
                PreencherRegistrosNaLista();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        // Define os itens da grid na listview de filtro para que possa ser arrastado para a grid de filtros utilizados
        private void lvFiltros_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    var node = VisualTreeHelper.GetParent((DependencyObject)e.OriginalSource);

                    if (node is ListViewItem)
                    {
                        // The ListViewItem itself is the drag payload, and
                        // lvFiltrosUtilizadas_Drop reads it back by type. The drag starts only
                        // when the visual parent of the pointed element is the ListViewItem
                        // itself.
                        DragDrop.DoDragDrop(this, node, DragDropEffects.Move);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        // Evento de remoção de filtro da lista de filtros utilizados
        private void btnExcluirFiltro_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Corrigindo o foco do grid, para que o index não estoure no último item
                int indexFiltroUtilizadoSelecionada = lvFiltrosUtilizados.SelectedIndex;

                var lviFiltroSelecionado = lvFiltrosUtilizados.SelectedItem as ListViewItem;

                // The first step is to find out whether removal is allowed given unapplied
                // filters.
                if (!ValidarExclusaoDeFiltro(lviFiltroSelecionado))
                {
                    return;
                }

                // Remove o filtro selecionado na lista de filtros utilizados
                lvFiltrosUtilizados.Items.Remove(lviFiltroSelecionado);

                if (lviFiltroSelecionado.Content.ToString() == Lang.Label("Ambiente_de_Registros"))
                {
                    Ambiente = AmbienteRegistros.Todos;
                }

                // Recarregar todos os registros quando não tiver nenhum mais filtro selecionado
                if (lvFiltrosUtilizados.Items.Count == 0)
                {
                    // With no filter left, the full unfiltered log and the dashboard are reloaded,
                    // instead of running a filtered search with an empty list.
                    CarregarTodosOsRegistrosLog();

                    return;
                }

                // Se retirar algum filtro precisa recarregar novamente os registros
                PreencherRegistrosNaLista();

                // Limpando campos de configuração de filtro
                LimparCamposConfiguracaoFiltro();

                // Corrigindo o foco do grid, para que o index não estoure no último item
                if (indexFiltroUtilizadoSelecionada == lvFiltrosUtilizados.Items.Count)
                {
                    return;
                }

                // Atualiza o item selecionado na lista
                lvFiltrosUtilizados.SelectedItem = lvFiltrosUtilizados.Items.GetItemAt(indexFiltroUtilizadoSelecionada);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        // Evento de incluido de filtro utilizando drag drop
        private void lvFiltrosUtilizadas_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // The drag started in lvFiltros_MouseMove carries the ListViewItem of lvFiltros. A
                // null here means something else was dropped, and it is ignored.
                var lviFiltroSelecionado    = e.Data.GetData(typeof(ListViewItem)) as ListViewItem;

                if (lviFiltroSelecionado == null)
                {
                    return;
                }

                var LogFiltro               = new LogFiltro();

                // Cria um novo ListViewItem copiando a propriedade Content do lviFiltroSelecionado e atribuindo ao item novo
                // assim a ordem do Ambiente de Registros na grid sempre vai corresponder a ordem da nomenclatura dos demais filtros 
                var lviFiltro               = new ListViewItem
                {
                    Content = lviFiltroSelecionado.Content,
                    Tag     = LogFiltro
                };

                // Executa a validação de aplicar filtros anteriormente selecionados
                if (!ValidarInclusaoDeFiltro())
                {
                    return;
                }

                // Confere se o filtro já se encontra incluido na lista de utilizados
                if (ValidarInclusaoDeFiltroIgual(lviFiltro))
                {
                    return;
                }

                // Limpando campos de configuração de filtro
                LimparCamposConfiguracaoFiltro();

                // Incluindo o filtro na lista
                IncluirFiltroNaLista(lviFiltro);

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        // Chama a função para exportar os registros selecionados no datagrid
        private void btnExportar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the selected rows are exported.
                if (dtTabelaLog.SelectedItems.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_1_registro_Log_para_exportar"));

                    return;
                }

                var dtExportar = new DataTable();

                // Adicionando as colunas na datatable
                foreach (DataGridTextColumn item in dtTabelaLog.Columns)
                {
                    // Every column is typed as string, so all exported cells hold text.
                    dtExportar.Columns.Add(new DataColumn(item.Header.ToString(), typeof(string)));
                }

                /*Adicionando linhas do datatable - Observação:
                * Cada vez que tiver uma mudança quanto ao ordenamento a partir do cabeçalho
                * do grid, será necessário mudar aqui manualmente, pois ao passar o ".Rows.Add(...)
                * a variável "item" que é do tipo Log, não aceita receber o array de string do objeto na ordem
                *  certa corrigindo na hora de gravar no arquivo.
                */
                foreach (Log item in dtTabelaLog.SelectedItems.OfType<Log>().OrderByDescending(x => x.ID))
                {
                    object[] objs = {
                        item.Data.ToString(),
                        item.UsuarioLogin.ToString(),
                        item.Acao,
                        item.ObjetoID.ToString(),
                        item.ObjetoTipo,
                        item.Descricao,
                        item.Ferramenta.ToString(),
                        item.IP,
                        item.SucessoErro,
                        item.TextoLog
                    };

                    // Each array fills one row, and its values must stay in the order of the
                    // header columns.
                    dtExportar.Rows.Add(objs);
                }

                var save = new SaveFileDialog
                {
                    Title = Lang.Label("Exportar"),
                    Filter = Lang.Label("Arquivo_do_MS_Excel") + " (*.xlsx)|*.xlsx|" + Lang.Label("Arquivo_de_Texto") + " (*.txt)|*.txt|" + Lang.Label("Arquivo_CSV") + " (*.csv)|*.csv",
                    AddExtension = true
                };

                // Cancelling the dialog exports nothing.
                if (save.ShowDialog() != true)
                {
                    return;
                }

                var arquivo = new System.IO.FileInfo(save.FileName);

                // An existing file is deleted first, so the writers below always start from an
                // empty file.
                if (System.IO.File.Exists(save.FileName))
                {
                    System.IO.File.Delete(save.FileName);
                }

                // Podem ser adicionadas mais funções aqui, fazendo as extensões desejadas serem exportadas
                if (arquivo.Extension == ".xlsx")
                {
                    ExportarXLS(arquivo, dtExportar);
                }
                else if (arquivo.Extension == ".txt")
                {
                    ExportarTXT(arquivo, dtExportar);
                }
                else if (arquivo.Extension == ".csv")
                {
                    ExportarCSV(arquivo, dtExportar);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        ///     Função responsável por exportar a partir de uma datatable para o formato XLS
        /// </summary>
        /// <param name="arquivo">arquivo e diretório</param>
        /// <param name="dtExportar">datatable com os dados para exportação</param>
        private static void ExportarXLS(System.IO.FileInfo arquivo, DataTable dtExportar)
        {
            // The label doubles as the sheet name.
            string conteudoCabecalho = Lang.Label("Registros_de_Log");

            using (System.IO.FileStream fileStream = new(arquivo.FullName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                NPOI.SS.UserModel.IWorkbook workbook      = new XSSFWorkbook();
                NPOI.SS.UserModel.ISheet sheet1           = workbook.CreateSheet(conteudoCabecalho);

                NPOI.SS.UserModel.ICreationHelper cH      = workbook.GetCreationHelper();

                int totalQuantidadeDeColunas              = dtExportar.Columns.Count;

                // Criando o cabeçalho da planilha
                NPOI.SS.UserModel.IRow row1               = sheet1.CreateRow(0);

                for (int i = 0; i < totalQuantidadeDeColunas; ++i)
                {
                    System.Data.DataColumn column         = dtExportar.Columns[i];
                    NPOI.SS.UserModel.ICell cell1         = row1.CreateCell(i);

                    string nomeDaColuna                   = column.ColumnName;
                    cell1.SetCellValue(cH.CreateRichTextString(nomeDaColuna));
                }

                // Preenchendo as linhas da planilha
                for (int row = 1; row < dtExportar.Rows.Count + 1; row++)
                {
                    NPOI.SS.UserModel.IRow dtrow          = sheet1.CreateRow(row);

                    for (int i = 0; i < totalQuantidadeDeColunas; ++i)
                    {
                        System.Data.DataColumn column     = dtExportar.Columns[i];
                        NPOI.SS.UserModel.ICell cell1     = dtrow.CreateCell(i);
                        object item                       = dtExportar.Rows[row - 1].ItemArray[i];

                        string texto = item.ToString();

                        // Empty values still get a cell, written as empty text.
                        if (StringHelper.IsEmpty(texto))
                        {
                            cell1.SetCellValue(cH.CreateRichTextString(string.Empty));
                        }
                        else
                        {
                            // Numeric columns are written as text with two decimals, for example
                            // 3.5 becomes "3.50". For the table built in btnExportar_Click every
                            // column is a string.
                            if (column.DataType == typeof(decimal) || column.DataType == typeof(double))
                            {
                                texto = Convert.ToDecimal(item).ToString("#0.00");
                                cell1.SetCellValue(cH.CreateRichTextString(texto));
                            }
                            else
                            {
                                cell1.SetCellValue(cH.CreateRichTextString(texto));
                            }
                            // Column width is fitted to the content after each non-empty cell is
                            // written.
                            sheet1.AutoSizeColumn(i);
                        }
                    }
                }

                // The whole workbook is built in memory and written to the stream in one step.
                workbook.Write(fileStream);
            }

            // The success message is shown only after the stream is closed.
            CbMessageBox.Show(Lang.Message("Dados_exportados_com_sucesso"), MessageBoxImagem.Informacao);
        }

        /// <summary>
        ///     Função responsável por exportar a partir de uma datatable para o formato TXT
        /// </summary>
        /// <param name="arquivo">arquivo e diretório</param>
        /// <param name="dtExportar">datatable com os dados para exportação</param>
        private static void ExportarTXT(System.IO.FileInfo arquivo, DataTable dtExportar)
        {
            // Criando o cabeçalho e as informações do TXT
            var sw = new System.IO.StreamWriter(arquivo.FullName, false);

            // Cabeçalho
            int i;
            // The loop stops one column early, so the separator goes only between names. The last
            // name is written after the loop using the final value of i.
            for (i = 0; i < dtExportar.Columns.Count - 1; i++)
            {
                sw.Write(dtExportar.Columns[i].ColumnName + " | ");
            }

            sw.Write(dtExportar.Columns[i].ColumnName);
            sw.WriteLine();
            sw.WriteLine("-------------------------------------------------------");

            // Preenchendo os registros
            foreach (DataRow row in dtExportar.Rows)
            {
                object[]? arrayItens = row.ItemArray;

                // Values are written in the same way as the header. For example, a, b and c become
                // "a | b | c".
                for (i = 0; i < arrayItens.Length - 1; i++)
                {
                    sw.Write(arrayItens[i] + " | ");
                }

                sw.Write(arrayItens[i].ToString());
                sw.WriteLine();
            }

            // Closing the writer flushes the text to the file.
            sw.Close();

            CbMessageBox.Show(Lang.Message("Dados_exportados_com_sucesso"), MessageBoxImagem.Informacao);
        }

        /// <summary>
        ///     Função responsável por exportar a partir de uma datatable para o formato CSV
        /// </summary>
        /// <param name="arquivo">arquivo e diretório</param>
        /// <param name="dtExportar">datatable com os dados para exportação</param>
        private static void ExportarCSV(System.IO.FileInfo arquivo, DataTable dtExportar)
        {
            var sw = new System.IO.StreamWriter(arquivo.FullName, false);

            // Cabeçalho
            for (int i = 0; i < dtExportar.Columns.Count; i++)
            {
                // Writing the DataColumn uses its ToString, which gives the column name for these
                // plain columns.
                sw.Write(dtExportar.Columns[i]);

                if (i < dtExportar.Columns.Count - 1)
                {
                    sw.Write(",");
                }
            }

            // A newline is written and then WriteLine adds another. This leaves one blank line
            // between the header and the first record.
            sw.Write(sw.NewLine);
            sw.WriteLine();

            // Preenchendo os registros
            foreach (DataRow dr in dtExportar.Rows)
            {
                for (int i = 0; i < dtExportar.Columns.Count; i++)
                {
                    // A DBNull leaves the field empty, but the comma after it is still written, so
                    // every row has the same number of fields.
                    if (!Convert.IsDBNull(dr[i]))
                    {
                        string value = dr[i].ToString();

                        // Values that contain a comma are wrapped in double quotes so the comma
                        // does not split the field.
                        if (value.Contains(','))
                        {
                            value = string.Format("\"{0}\"", value);
                            sw.Write(value);
                        }
                        else
                        {
                            sw.Write(dr[i].ToString());
                        }
                    }

                    // No comma follows the last field of a row.
                    if (i < dtExportar.Columns.Count - 1)
                    {
                        sw.Write(",");
                    }
                }

                sw.Write(sw.NewLine);
            }

            // Closing the writer flushes the text to the file.
            sw.Close();

            CbMessageBox.Show(Lang.Message("Dados_exportados_com_sucesso"), MessageBoxImagem.Informacao);
        }
    }
}
