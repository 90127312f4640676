/*
 * Runs a four-step wizard window for starting a new case, with the steps Modelo, Dados, Usuarios
 * and Segmentacao. Each step's editor lives in the ucDados control, and a side list of
 * MenuItemEtapa entries shows each step's status. The private _index is the shared cursor: Back,
 * Next and the Item_MouseLeftButtonUp handler each validate the step being left through
 * ValidarItensDoIndexAnterior, move _index, then update the buttons and swap the visible editor.
 * Confirm marks the last step ready, refuses to continue while any step is pending or not
 * prepared, and closes with DialogResult true only when ucDados.IniciarNovoCaso succeeds.
 * ConverterCheckBox turns a task list into a visibility, and SelecionarUsuarios is a dialog for
 * choosing tasks and their members that reports the outcome through Continuar.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI;
namespace _solrezo.Caseboard.UI.Analise
{
    using _solrezo.Languages;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using _solrezo.UTILS;
    using System.Windows.Input;
    using _solrezo.Caseboard.DAL;
    using System.ComponentModel;
    using MaterialDesignThemes.Wpf;
    using System.Data.SqlTypes;
    using System.Windows.Data;
    using System.Globalization;
    using Syncfusion.UI.Xaml.Grid;
    using Syncfusion.UI.Xaml.TreeGrid;

    /// <summary>
    /// Interação lógica para NovoCaso.xaml
    /// </summary>
    public partial class NovoCaso : Syncfusion.Windows.Shared.ChromelessWindow
    {

        #region Varíaveis
        #region BarraTítulo
        /// <summary>
        /// Forwards to the window's Title, so setting it in the constructor changes the title bar
        /// text directly.
        /// </summary>
        public string TituloJanela
        {
            get { return this.Title; }
            set { this.Title = value; }
        }
        /// <summary>
        /// Resource key looked up in the application resources when the window loads to get the
        /// ribbon icon; Topo is likewise the key for the ribbon background image.
        /// </summary>
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela through ImagemHelper.EscurecerCor on every read, so it follows
        /// any later change to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get
            {
                return ImagemHelper.EscurecerCor(CorJanela);
            }
        }
        #endregion
        #region RibbonWindow
        /// <summary>
        /// Handed to UCRibbonAreaAbas on load; nothing in this class adds tabs to it.
        /// </summary>
        private List<Aba> abas = new List<Aba>();
        #endregion
        #region Instancias
        public ItemPadrao ItemPadrao;
        /// <summary>
        /// Zero-based position of the current step, kept between 0 and 3 by the navigation
        /// handlers; it must match lbItens' selection and the four entries created in
        /// CarregarMenuDeItensDaJanela.
        /// </summary>
        private int _index { get; set; }
        #endregion
        #endregion

        public NovoCaso()
        {
            InitializeComponent();
            TituloJanela = Lang.Label("Assistente_de_Criacao_de_Novo_Caso");
            IconeJanela = "WorkFlow";
            Topo = "Topo_WorkFlow";
            // The as cast yields null when the CorWorkflow resource is missing or is not a
            // SolidColorBrush, and that null then flows into Background, the status bar and the
            // ribbon colour.
            CorJanela = System.Windows.Application.Current.Resources["CorWorkflow"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
        }

        /// <summary>
        /// Builds the four step entries in display order, so list positions 0 to 3 line up with the
        /// switch cases in the other methods while Numero runs from 1 to 4; selecting _index, which
        /// is 0 at load, puts the list on the first step.
        /// </summary>
        private void CarregarMenuDeItensDaJanela()
        {
            ObservableCollection<MenuItemEtapa> menuItens = new ObservableCollection<MenuItemEtapa>();
            CriarMenuItem(Lang.Label("Modelo"), "WorkFlow_Cor", 1, menuItens);
            CriarMenuItem(Lang.Label("Dados"), "AtributoEspecifico", 2, menuItens);
            CriarMenuItem(Lang.Label("Usuarios"), "Usuario_WorkFlow", 3, menuItens);
            CriarMenuItem(Lang.Label("Segmentacao"), "Checkin_Segmentacao", 4, menuItens);

            lbItens.ItemsSource = menuItens;
            lbItens.SelectedIndex = _index;
        }

        private void CriarMenuItem(string titulo, string icone, int numeroItem, ObservableCollection<MenuItemEtapa> listaItens)
        {
            // Every step starts with the AlertCircle icon, which ValidarItensDeInicializacaoDoCaso
            // treats as not yet done; a missing icon resource leaves Icone null.
            MenuItemEtapa menu = new MenuItemEtapa()
            {
                Numero = numeroItem,
                Titulo = titulo,
                Icone = System.Windows.Application.Current.Resources[icone] as ImageSource,
                IconKind = PackIconKind.AlertCircle
            };
            listaItens.Add(menu);
        }
        /// <summary>
        /// Sets the Back, Next and Confirm buttons for the step at index: Back is disabled only on
        /// step 0, and step 3 swaps Next for Confirm. An index outside 0 to 3 leaves the buttons as
        /// they were.
        /// </summary>
        private void ValidarSelecaoDeItemNaLista(int index)
        {
            switch (index)
            {
                case 0:
                    btnVoltar.IsEnabled = false;
                    btnProximo.IsEnabled = true;
                    btnProximo.Visibility = Visibility.Visible;
                    btnConfirmar.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    btnVoltar.IsEnabled = true;
                    btnProximo.IsEnabled = true;
                    btnProximo.Visibility = Visibility.Visible;
                    btnConfirmar.Visibility = Visibility.Collapsed;
                    break;
                case 2:
                    btnVoltar.IsEnabled = true;
                    btnProximo.IsEnabled = true;
                    btnProximo.Visibility = Visibility.Visible;
                    btnConfirmar.Visibility = Visibility.Collapsed;
                    break;
                case 3:
                    btnVoltar.IsEnabled = true;
                    btnProximo.IsEnabled = false;
                    btnProximo.Visibility = Visibility.Collapsed; //Quando chegar no final visível apenas o botão de iniciar o caso.
                    btnConfirmar.Visibility = Visibility.Visible;
                    break;
            }
        }
        /// <summary>
        /// Switches ucDados to the editor for the step and shows the matching legend: stkLegenda
        /// only for step 1 (data fields) and wpLegendaUsuarios only for step 2 (users); steps 0 and
        /// 3 hide both.
        /// </summary>
        private void AlternarVisualizacaoNaTela(int index)
        {
            switch (index)
            {
                case 0:
                    ucDados.VisualizarDefinicaoDeModeloEPastas();
                    stkLegenda.Visibility = Visibility.Collapsed;
                    wpLegendaUsuarios.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    ucDados.VisualizarDefinicaoDeCampos();
                    stkLegenda.Visibility = Visibility.Visible;
                    wpLegendaUsuarios.Visibility = Visibility.Collapsed;
                    break;
                case 2:
                    ucDados.VisualizarSelecaoDeUsuariosNoCaso();
                    stkLegenda.Visibility = Visibility.Collapsed;
                    wpLegendaUsuarios.Visibility = Visibility.Visible;
                    break;
                case 3:
                    ucDados.VisualizarSegmentacaoDoCaso();
                    stkLegenda.Visibility = Visibility.Collapsed;
                    wpLegendaUsuarios.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        #region Eventos

        #region Janela
        /// <summary>
        /// The ribbon header is built and attached but then collapsed, so it is not shown. The step
        /// menu is loaded before the segmentation list, and an exception from any of these steps is
        /// shown in a message box instead of escaping the Loaded event.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                UCRibbonAreaAbas UCRibbon = new UCRibbonAreaAbas(abas)
                {
                    CorJanela = CorJanela,
                    ImagemIcone = System.Windows.Application.Current.Resources[IconeJanela] as ImageSource,
                    ImagemBackground = System.Windows.Application.Current.Resources[Topo] as ImageSource,
                };
                borderTopo.Child = UCRibbon;
                borderTopo.Visibility = Visibility.Collapsed;
                CarregarMenuDeItensDaJanela();
                CarregarListaDeSegmentacao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"),MessageBoxBotao.OK,MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Groups without a parent get 0 as IDGrupoPai, and the groups are then handed to the
        /// segmentation list. When the server returns no groups, the user is told and the list
        /// stays empty.
        /// </summary>
        private void CarregarListaDeSegmentacao()
        {
            var ucLicenca = new RegistroServidorLicencaHelper();
            ObservableCollection<Grupo> source = new ObservableCollection<Grupo>();
            source = new ObservableCollection<Grupo>(ucLicenca.GetGruposDeUsuarios());
            if (source.Count == 0)
            {
                CbMessageBox.Show(Lang.Message("Nao_ha_grupos_de_usuarios_para_segmentacao"));
                return;
            }
            foreach (var item in source)
            {
                if (!item.IDGrupoPai.HasValue)
                    item.IDGrupoPai = 0;
            }
            // The segmentation control receives its own Parametros back, together with the groups
            // reshaped by SegmentacaoHelper.GetGruposDeSegmentacao.
            ucDados.ucSegmentacao.CarregarListaDeSegmentacao(ucDados.ucSegmentacao.Parametros, SegmentacaoHelper.GetGruposDeSegmentacao(source));
        }

        #endregion
        #region Itens

        /// <summary>
        /// Moves one step back. The step being left is validated before _index changes, so if its
        /// validator throws, the catch shows the message and _index, the selection and the buttons
        /// stay as they were. Example: from step 2, step 2 is validated, _index becomes 1, Back and
        /// Next both stay enabled, and the data-field editor appears with its legend.
        /// </summary>
        private void btnVoltar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_index == 0)
                    return;
                else
                {
                    ValidarItensDoIndexAnterior(_index);
                    _index -= 1;
                    lbItens.SelectedIndex = _index;
                    ValidarSelecaoDeItemNaLista(_index);
                    AlternarVisualizacaoNaTela(_index);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"),MessageBoxBotao.OK,MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Validates the step at index by passing its list entry to the ucDados validator for that
        /// step; callers run it before changing _index, so this is the step being left. Steps 2 and
        /// 3 share ValidarConclusaoDeItem. The entry is looked up by position, so index must be a
        /// valid list position.
        /// </summary>
        private void ValidarItensDoIndexAnterior(int index)
        {
            var novoItem = (lbItens.Items.GetItemAt(index) as MenuItemEtapa);
            switch (index)
            {
                case 0:
                    ucDados.ValidarItensDeModeloDeFLuxoEPasta(novoItem);
                    break;
                case 1:
                    ucDados.ValidarItensDeDadosDoCaso(novoItem);
                    break;
                case 2:
                    ucDados.ValidarConclusaoDeItem(novoItem);
                    break;
                case 3:
                    ucDados.ValidarConclusaoDeItem(novoItem);
                    break;
            }
        }

        /// <summary>
        /// Mirror of btnVoltar_Click in the forward direction; it does nothing on step 3, the last
        /// one. Example: from step 2, step 2 is validated, _index becomes 3, Next is hidden,
        /// Confirm is shown and the segmentation editor appears.
        /// </summary>
        private void btnProximo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //Se não estiver no último Item 
                if (_index == 3)
                    return;
                else
                {
                    ValidarItensDoIndexAnterior(_index);
                    _index += 1;
                    lbItens.SelectedIndex = _index;
                    ValidarSelecaoDeItemNaLista(_index);
                    AlternarVisualizacaoNaTela(_index);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"),MessageBoxBotao.OK,MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Order matters here. The last step is marked ready first, because the user confirms while
        /// still on it and only leaving a step triggers its validator. Then all steps are checked,
        /// and only if ucDados.IniciarNovoCaso returns true is DialogResult set to true and the
        /// window closed.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Last() throws on an empty list, and the catch then shows that message.
                var ultimoItem = lbItens.Items.OfType<MenuItemEtapa>().Last();
                ultimoItem.ValidarItem();

                if (!ValidarItensDeInicializacaoDoCaso())
                    return;

                if (!ucDados.IniciarNovoCaso())
                    return;

                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"),MessageBoxBotao.OK,MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Returns true only when no step still has the AlertCircle icon and every step's Aviso
        /// equals the localized Preparado label. The warning lists the pending steps by title, one
        /// per line. A step marked with InvalidarItem carries the Alert icon instead, so it passes
        /// the first check but is stopped by the second, because its Aviso holds a different text.
        /// </summary>
        private bool ValidarItensDeInicializacaoDoCaso()
        {
            var itensLista = lbItens.Items.OfType<MenuItemEtapa>();

            if (itensLista.Any(x => x.IconKind == PackIconKind.AlertCircle))
            {
                var etapaPendente = itensLista.Where(x => x.IconKind == PackIconKind.AlertCircle).Select(x => x.Titulo);
                CbMessageBox.Show(Lang.Message("Voce_nao_concluiu_todas_as_etapas_para_iniciar_o_caso_Conclua_as_seguintes_etapas_para_continuar_P0",
                    string.Join("\n", etapaPendente)), Lang.Label("Gestor_de_Casos"),MessageBoxBotao.OK,MessageBoxImagem.Aviso);
                return false;
            }

            else if (itensLista.Any(x => x.Aviso != Lang.Label("Preparado")))
            {
                CbMessageBox.Show(Lang.Message("Existem_itens_nao_preparados_a_serem_resolvidos"), Lang.Label("Gestor_de_Casos"),MessageBoxBotao.OK,MessageBoxImagem.Aviso);
                return false;
            }
            return true; 
        }
        /// <summary>
        /// Reads the new position from SelectedIndex while _index still holds the old step, so the
        /// old step is validated first and only then is _index replaced. Example: on step 0 the
        /// user picks Usuarios; step 0 is validated, _index becomes 2 and the user editor opens.
        /// With nothing selected it does nothing.
        /// </summary>
        private void Item_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (lbItens.SelectedItem == null)
                    return;
                ValidarItensDoIndexAnterior(_index);
                _index = lbItens.SelectedIndex;
                ValidarSelecaoDeItemNaLista(_index);
                AlternarVisualizacaoNaTela(_index);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"),MessageBoxBotao.OK,MessageBoxImagem.Erro);
            }
        }
        #endregion
        #endregion
    }
    #region Item Lista de Itens
    /// <summary>
    /// Status of one wizard step as shown in the step list. Only IconKind, Foreground and Aviso
    /// raise PropertyChanged, so changes to Numero, Titulo, Habilitado or Icone after binding are
    /// not pushed to the view. The three methods at the end set the ready, running and invalid
    /// states.
    /// </summary>
    public class MenuItemEtapa : INotifyPropertyChanged
    {
        public int Numero { get; set; }
        public string Titulo { get; set; }
        private PackIconKind _iconKind;
        public bool Habilitado { get; set; }
        private SolidColorBrush _foreground;
        public ImageSource Icone { get; set; }
        private string _aviso;

        public PackIconKind IconKind
        {
            get
            { return this._iconKind; }
            set
            {
                this._iconKind = value;
                NotifyPropertyChanged("IconKind");
            }
        }

        /// <summary>
        /// The getter derives the brush from IconKind on each read: green for CheckCircle and the
        /// Vermelho4Sec resource for any other kind, so a read reflects IconKind rather than the
        /// last value assigned. The setter still raises the Foreground change notification.
        /// </summary>
        public SolidColorBrush Foreground
        {
            get
            {
                if (this.IconKind == PackIconKind.CheckCircle)
                    this._foreground = Brushes.Green;
                else
                    this._foreground = System.Windows.Application.Current.Resources["Vermelho4Sec"] as SolidColorBrush;
                return this._foreground;
            }
            set
            {
                this._foreground = value;
                NotifyPropertyChanged("Foreground");
            }
        }
        public string Aviso
        {
            get
            { return this._aviso; }
            set
            {
                this._aviso = value;
                NotifyPropertyChanged("Aviso");
            }
        }

        /// <summary>
        /// Raising is skipped when no handler is attached, since invoking a null event would throw.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Marks the step ready; the Aviso text set here is exactly what
        /// ValidarItensDeInicializacaoDoCaso compares against.
        /// </summary>
        public void ValidarItem()
        {
            IconKind = PackIconKind.CheckCircle;
            Foreground = Brushes.Green;
            Aviso = Lang.Label("Preparado");
        }

        public void ExecutandoItem()
        {
            IconKind = PackIconKind.Spinner;
            Foreground = Brushes.LightGreen;
            Aviso = Lang.Label("Executando_TP");
        }

        /// <summary>
        /// Marks a failed step with the Alert icon, which differs from AlertCircle, and stores the
        /// given message as Aviso.
        /// </summary>
        public void InvalidarItem(string aviso)
        {
            IconKind = PackIconKind.Alert;
            Foreground = System.Windows.Application.Current.Resources["Vermelho4Sec"] as SolidColorBrush;
            Aviso = aviso;
        }
    }
    #endregion
    /// <summary>
    /// One-way converter whose bound value must be a List&lt;TarefaUsuarios&gt;: an empty list
    /// gives Collapsed and any other list gives Visible. A null value or another type throws inside
    /// the try, so a message box is shown and null is returned to the binding.
    /// </summary>
    public class ConverterCheckBox : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (((List<TarefaUsuarios>)value).Count == 0)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
        }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        return null;
    }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public partial class SelecionarUsuarios : Syncfusion.Windows.Shared.ChromelessWindow
    {
        public List<TarefaUsuarios> ListaTarefas { get; set; } = new List<TarefaUsuarios>();
        /// <summary>
        /// Set to true only by Confirm; closing through Cancel leaves it false.
        /// </summary>
        public bool Continuar;
        /// <summary>
        /// The caller's list is stored by reference, so the flags set here and any later toggles
        /// change the caller's own TarefaUsuarios objects. Every task starts as Automatico, with
        /// its first member selected.
        /// </summary>
        public SelecionarUsuarios(List<TarefaUsuarios> source)
        {
            InitializeComponent();

            ListaTarefas = source;
            ListaTarefas.ForEach(x => { x.Automatico = true; });
            ListaTarefas.ForEach(x => { x.Integrantes.FirstOrDefault().Selecionado = true; });
            tgEquipes.ItemsSource = ListaTarefas;
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Continuar = true;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ckSelecionar_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Acts on the header text of the current column, and does nothing when no row or column is
        /// current. The Automatico column just flips the task's Automatico flag.
        /// </summary>
        private void tgEquipes_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (tgEquipes.SelectedItem == null || tgEquipes.CurrentColumn == null)
                    return;

                var selectedItem = tgEquipes.SelectedItem;
                var columnName = tgEquipes.CurrentColumn.HeaderText;
                if (columnName == "Selecionado")
                {
                    var combo = (selectedItem as TarefaUsuarios);
                    // A task with members pushes its new state to all of them. A task without
                    // members takes the first entry in ListaTarefas with the same TarefaID and
                    // sets that entry's flag to true only when none of its members is unselected.
                    combo.Selecionado = !combo.Selecionado;
                    if (combo.Integrantes.Count != 0)
                    {
                        if (!combo.Selecionado)
                            combo.Integrantes.ForEach(x => { x.Selecionado = false; });
                        else
                            combo.Integrantes.ForEach(x => { x.Selecionado = true; });
                    }
                    else if (combo.Integrantes.Count == 0)
                    {
                        var tarefaCabecanio = ListaTarefas.Where(x => x.TarefaID == combo.TarefaID).FirstOrDefault();
                        if (tarefaCabecanio.Integrantes.Any(x => x.Selecionado == false))
                            tarefaCabecanio.Selecionado = false;
                        else
                            tarefaCabecanio.Selecionado = true;
                    }
                    // The select-all check box is found by name in this window's visual tree and
                    // is checked only when every task is selected.
                    var ck = (ObjetoVisualHelper.FindChild(this, "ckSelecionarTodosUsuarios", typeof(CheckBox))) as CheckBox;
                    if (ListaTarefas.Any(x => x.Selecionado == false))
                        ck.IsChecked = false;
                    else
                        ck.IsChecked = true;
                }
                else if (columnName == "Automatico")
                {
                    var copia = (selectedItem as TarefaUsuarios);
                    copia.Automatico = !copia.Automatico;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ckAutomatico_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Copies the check box state to every task: true selects all tasks, while false or null
        /// clears them. Members are not changed here.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((sender as CheckBox).IsChecked == true)
                {
                    ListaTarefas.ForEach(x => { x.Selecionado = true; });
                }
                else
                {
                    ListaTarefas.ForEach(x => { x.Selecionado = false; });
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
