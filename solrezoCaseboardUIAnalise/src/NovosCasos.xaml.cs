/*
 * Runs a four-step wizard window that gathers the data for a new phone operation case and returns
 * it to its caller as an OperacaoTelefonica. The current step lives in _index (0 to 3), which the
 * back and next buttons and the menu click handler all share. Each move first validates the step
 * being left, then updates the selected menu entry, the button states and the panel shown in
 * ucDadosTelefonico, in that order. Start copies the panel's collected data into NovaOperacao and
 * closes the dialog with DialogResult true. Closing asks for confirmation while targets or
 * involved entries exist, unless a start is in progress.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


namespace _solrezo.Caseboard.UI.Analise
{
    public partial class NovosCasos : Syncfusion.Windows.Shared.ChromelessWindow
    {
        public ItemPadrao ItemPadrao;
        #region [ Propriedades ] 

        /// <summary>
        /// Zero-based wizard step, 0 through 3, and it starts at 0 by default. It matches the
        /// ListBox index, so step 0 is the menu entry with Numero 1.
        /// </summary>
        private int _index { get; set; }

        /// <summary>
        /// Filled only by btnIniciar_Click, and only after the panel accepts the case; callers
        /// should read it after DialogResult is true.
        /// </summary>
        public OperacaoTelefonica NovaOperacao { get; set; }
        /// <summary>
        /// Tells the Closing handler to skip its data-loss prompt, because the close comes from
        /// setting DialogResult during start.
        /// </summary>
        public bool IniciandoOperacao { get; set; }

        public string TituloJanela
        {
            get
            {
                return Title;
            }
            set
            {
                Title = value;
            }
        }

        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }

        /// <summary>
        /// Computed on every read from the current CorJanela, so a later change to CorJanela is
        /// reflected without extra notification.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get
            {
                return ImagemHelper.EscurecerCor(CorJanela);
            }
        }

        #endregion [ Propriedades ]

        #region [ Variaveis ]

        #endregion [ Variaveis ]

        #region [ Construtor  ]

        /// <summary>
        /// Passed empty to the ribbon control built on load.
        /// </summary>
        List<Aba> abas = new List<Aba>();

        public NovosCasos()
        {
            InitializeComponent();
            TituloJanela = Lang.Label("Assistente_de_Criacao_de_Novo_Caso_Telefonico");
            IconeJanela = "Operacoes_Telefonicas";
            Topo = "Operacoes_Telefonicas_FundoMenu";
            CorJanela = Application.Current.Resources["CorOperacoesTelefonicas"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
        }
        private void CarregarMenuDeItensDaJanela()
        {
            // Builds the four step entries in wizard order; their positions 0 to 3 are the indexes
            // that the switch statements below rely on.
            ObservableCollection<MenuItemNovoCaso> listaItens = new ObservableCollection<MenuItemNovoCaso>();

            CriarMenuItem(Lang.Label("Dados_da_Operacao"), "AtributoEspecifico", 1, listaItens);
            CriarMenuItem(Lang.Label("Alvos_e_Envolvidos"), "Usuario_WorkFlow", 2, listaItens);
            CriarMenuItem(Lang.Label("Vincular_Caso"), "WorkFlow_Cor", 3, listaItens);
            CriarMenuItem(Lang.Label("Segmentacao"), "Checkin_Segmentacao", 4, listaItens);
            lbItens.ItemsSource = listaItens;
            // Selects the entry for the current step, which is 0 when the window loads.
            lbItens.SelectedIndex = _index;
        }

        private void CriarMenuItem(string titulo, string icone, int numeroItem, ObservableCollection<MenuItemNovoCaso> listaItens)
        {
            // Every entry starts with CheckBlankCircle, the state that marks a step as not yet
            // completed until ValidarItem or InvalidarItem changes it.
            MenuItemNovoCaso m = new MenuItemNovoCaso()
            {
                Numero = numeroItem,
                Titulo = titulo,
                Icone = Application.Current.Resources[icone] as ImageSource,
                IconKind = PackIconKind.CheckBlankCircle
            };
            listaItens.Add(m);
        }

        /// <summary>
        /// Sets the navigation buttons for a step. For example, index 3 disables and hides next and
        /// shows start, while index 0 disables back. Any other index leaves the buttons unchanged.
        /// </summary>
        private void ValidarSelecaoDeItemNaLista(int index)
        {
            switch (index)
            {
                case 0:
                    btnVoltar.IsEnabled = false;
                    btnProximo.IsEnabled = true;
                    btnProximo.Visibility = Visibility.Visible;
                    btnIniciar.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                case 2:
                    btnVoltar.IsEnabled = true;
                    btnProximo.IsEnabled = true;
                    btnProximo.Visibility = Visibility.Visible;
                    btnIniciar.Visibility = Visibility.Collapsed;
                    break;

                case 3:
                    btnVoltar.IsEnabled = true;
                    btnProximo.IsEnabled = false;
                    btnProximo.Visibility = Visibility.Collapsed;
                    btnIniciar.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Switches the panel to the view for the given step. Cases 2 and 3 appear out of order,
        /// but each index still maps to one view, and an unknown index changes nothing.
        /// </summary>
        private void AlternarVisualizacaoNaTela(int index)
        {
            switch (index)
            {
                case 0:
                    ucDadosTelefonico.VisualizarDefinicaoDeModeloEPastas();
                    break;
                case 1:
                    ucDadosTelefonico.VisualizarDefinicaoDeCampos();
                    break;
                case 3:
                    ucDadosTelefonico.VisualizarSegmentacaoDoCaso();
                    break;
                case 2:
                    ucDadosTelefonico.VisualizarSelecaoDeUsuariosNoCaso();
                    break;
                default:
                    break;
            }
        }
        #endregion [ Construtor ]
        #region [ Eventos ]

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The ribbon is created and attached but then collapsed, so the window's top area
                // stays hidden.
                UCRibbonAreaAbas ucRibbon = new UCRibbonAreaAbas(abas)
                {
                    CorJanela = CorJanela,
                    ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                    ImagemBackground = Application.Current.Resources[Topo] as ImageSource
                };
                borderTopo.Child = ucRibbon;
                borderTopo.Visibility = Visibility.Collapsed;
                // These run in order inside one try block, so an exception in one step skips the
                // remaining loads and shows only the error message.
                CarregarMenuDeItensDaJanela();
                CarregarListaDeSegmentacao();
                CarregarListaDeCasosDoGestorDeCasos();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ChromelessWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (IniciandoOperacao) return;
                // The prompt appears only when the panel's target or involved lists have entries.
                // Answering No sets e.Cancel and keeps the window open, and any other answer lets
                // it close.
                if (ucDadosTelefonico.tviAlvos.Items.Count > 0 || ucDadosTelefonico.tviEnvolvidos.Items.Count > 0)
                {
                    MessageBoxResult mb = CbMessageBox.Show(Lang.Message("Todo_seu_progresso_sera_perdido_deseja_continuar"),
                        Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                    if (mb == MessageBoxResult.No)
                        e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void CarregarListaDeCasosDoGestorDeCasos()
        {
        }

        private void CarregarListaDeSegmentacao()
        {

            // Fetches user groups for the segmentation step. When there are none, the user is told
            // and the panel receives no list.
            RegistroServidorLicencaHelper rsl = new RegistroServidorLicencaHelper();
            ObservableCollection<Grupo> lstGrupoSegmentacao = new ObservableCollection<Grupo>();

            lstGrupoSegmentacao = new ObservableCollection<Grupo>(rsl.GetGruposDeUsuarios());
            if (lstGrupoSegmentacao.Count == 0)
            {
                CbMessageBox.Show(Lang.Message("Nao_ha_grupos_de_usuarios_para_segmentacao"));

                return;
            }
            foreach (Grupo grupo in lstGrupoSegmentacao)
            {
                // Null parent ids are replaced with 0 before the groups reach the panel.
                if (grupo.IDGrupoPai == null)
                    grupo.IDGrupoPai = 0;
            }
            ucDadosTelefonico.CarregarListaDeSegmentacao(lstGrupoSegmentacao);
        }

        private void btnVoltar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Step 0 has no previous step, so back does nothing there.
                if (_index == 0) return;
                // Validates the step being left, which is the current _index, before moving.
                if (!ValidarItensDoIndexAnterior(_index)) 
                    return;
                _index--;

                //validando visualizacao dos itens nas telas
                lbItens.SelectedIndex = _index;
                ValidarSelecaoDeItemNaLista(_index);
                AlternarVisualizacaoNaTela(_index);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Validates the menu entry at the given index through the panel. Step 0 is checked by its
        /// name field and the other steps by completion. Every branch returns true, so navigation
        /// always goes on after the validation calls.
        /// </summary>
        private bool ValidarItensDoIndexAnterior(int index)
        {
            MenuItemNovoCaso item = lbItens.Items.GetItemAt(index) as MenuItemNovoCaso;
            switch (index)
            {
                case 0:
                    ucDadosTelefonico.ValidarEntidadePeloCampoNome(item);
                    return true;
                case 1:
                    ucDadosTelefonico.ValidarConclusaoDeItem(item);
                    return true;
                case 2:
                    ucDadosTelefonico.ValidarConclusaoDeItem(item);
                    return true;
                case 3:
                    ucDadosTelefonico.ValidarConclusaoDeItem(item);
                    return true;
                default:
                    return true;
            }
        }

        private void btnProximo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Step 3 is the last one, so next does nothing there; start replaces it.
                if (_index == 3) return;
                if (!ValidarItensDoIndexAnterior(_index))
                    return;
                _index++;
                lbItens.SelectedIndex = _index;
                ValidarSelecaoDeItemNaLista(_index);
                AlternarVisualizacaoNaTela(_index);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }


        }

        private void btnIniciar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Set before anything else so that the close triggered by DialogResult below skips
                // the Closing prompt. The finally block resets it whether start succeeds, fails or
                // is refused.
                IniciandoOperacao = true;
                // Marks the last step (segmentation) as prepared before the panel is asked to
                // start the case.
                lbItens.Items.OfType<MenuItemNovoCaso>().Last().ValidarItem();
                // When the panel refuses to start, the method returns and the window stays open
                // with NovaOperacao left unset.
                if (!ucDadosTelefonico.IniciarNovoCaso()) return;
                NovaOperacao = new OperacaoTelefonica();
                NovaOperacao.EntidadeOperacao = ucDadosTelefonico.EntidadeOperacao;
                NovaOperacao.Alvos = ucDadosTelefonico.Alvos;
                NovaOperacao.Envolvidos = ucDadosTelefonico.Envolvidos;
                // Keyed by IdBanco. Two imported entities with the same IdBanco make ToDictionary
                // throw, and the catch below shows that message instead of closing.
                NovaOperacao.EntidadesImportadas = ucDadosTelefonico.EntidadesImportadas.ToDictionary(x => x.IdBanco, ent => ent);
                NovaOperacao.LigacoesImportadas = ucDadosTelefonico.LigacoesImportadas;
                OperacoesTelefonicasHelper.PreencherObjetoOperacaoTelefonica(NovaOperacao);
                // Setting DialogResult on a window shown as a dialog closes it, so this must be
                // the last step, after NovaOperacao is complete.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
            finally { IniciandoOperacao = false; }
        }

        private bool ValidarItensDeInicializacaoDoCaso()
        {
            IEnumerable<MenuItemNovoCaso> itens = lbItens.Items.OfType<MenuItemNovoCaso>();
            {
                if (itens.Any(x => x.IconKind == PackIconKind.CheckBlankCircle))
                {
                    IEnumerable<string> listaDeItensSemConfiguracao = itens
                        .Where(x => x.IconKind == PackIconKind.CheckBlankCircle)
                        .Select(x => x.Titulo);
                    CbMessageBox.Show(Lang.Message("Voce_nao_concluiu_todas_as_etapas_para_iniciar_o_caso_Conclua_as_seguintes_etapas_para_continuar_P0", string.Join("\n", listaDeItensSemConfiguracao)),
                        Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// By the time this runs, the click has already changed the ListBox selection, while _index
        /// still holds the old step. That step is validated first, and only then is the new
        /// selection adopted.
        /// </summary>
        private void Item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A click that leaves nothing selected is ignored.
                if (lbItens.SelectedItem == null) return;
                if (!ValidarItensDoIndexAnterior(_index))
                    return;
                _index = lbItens.SelectedIndex;
                ValidarSelecaoDeItemNaLista(_index);
                AlternarVisualizacaoNaTela(_index);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion [ Eventos ]

        /// <summary>
        /// Bindable state for one wizard menu entry. The icon, color and warning text change
        /// through ValidarItem and InvalidarItem, and the change notifications let the list redraw
        /// the entry.
        /// </summary>
        public class MenuItemNovoCaso : INotifyPropertyChanged
        {
            public int Numero { get; set; }
            public string Titulo { get; set; }
            public ImageSource Icone { get; set; }

            private PackIconKind _iconKind;
            public PackIconKind IconKind
            {
                get
                {
                    return _iconKind;
                }
                set
                {
                    _iconKind = value;
                    NotifyPropertyChanged("IconKind");
                }
            }

            private SolidColorBrush _foreground;
            /// <summary>
            /// The getter ignores the stored value and derives the color from IconKind: green for
            /// CheckCircle, and the Vermelho4Sec resource for any other icon. So the setter's main
            /// effect is raising the change notification that makes bindings read the color again.
            /// </summary>
            public SolidColorBrush Foreground
            {
                get
                {
                    if (IconKind == PackIconKind.CheckCircle)
                        _foreground = Brushes.Green;
                    else
                        _foreground = Application.Current.Resources["Vermelho4Sec"] as SolidColorBrush;
                    return _foreground;
                }
                set
                {
                    _foreground = value;
                    NotifyPropertyChanged("Foreground");
                }
            }

            private string _aviso;
            public string Aviso
            {
                get
                {
                    return _aviso;
                }
                set
                {
                    _aviso = value;
                    NotifyPropertyChanged("Aviso");
                }
            }

            private void NotifyPropertyChanged(string info)
            {
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(info));
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Marks the entry complete. IconKind does not notify Foreground, so the Foreground
            /// assignment is what refreshes the color in the UI.
            /// </summary>
            public void ValidarItem()
            {
                IconKind = PackIconKind.CheckCircle;
                Foreground = Brushes.Green;
                Aviso = Lang.Label("Preparado");
            }
            /// <summary>
            /// Marks the entry with an alert icon, the red color and the given warning text.
            /// </summary>
            public void InvalidarItem(string aviso)
            {
                IconKind = PackIconKind.AlertCircle;
                Foreground = Application.Current.Resources["Vermelho4Sec"] as SolidColorBrush;
                Aviso = aviso;
            }
        }
    }
}
