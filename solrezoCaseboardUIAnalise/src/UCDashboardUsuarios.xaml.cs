using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Controls.Gantt;
using Syncfusion.UI.Xaml.Charts;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCDashboardUsuarios.xaml
    /// </summary>
    public partial class UCDashboardUsuarios : UserControl
    {
        #region INITIALIZE
        /// <summary>
        /// Dashboard de Usuários.
        /// </summary>
        public UCDashboardUsuarios()
        {
            InitializeComponent();

        }
        #endregion

        #region MÉTODOS INTERNOS

        /// <summary>
        /// The full user list is read from the Tag of the in-progress series, not from its
        /// ItemsSource, because ItemsSource holds the last filtered and sorted sequence. That Tag
        /// must already hold a List&lt;Tarefas&gt;; if it is null, both branches below throw.
        /// </summary>
        private void AtualizarListaComItensFiltrados()
        {
            // Recupera a lista de todos os usuários
            List<Tarefas> todosUsuarios = grfTarefasEmAndamentoPorUsuario.Tag as List<Tarefas>;

            //Caso o item 'Selecionar Todos' esteja marcado, marca todos os itens e exibe todos os usuários
            if (cbFiltroUsuario.Items.OfType<UCCheckBoxItem>().Where(x => x.IsChecked == true).Select(x => x.cbCheckbox.Content.ToString()).Contains("Selecionar Todos"))
            {
                cbFiltroUsuario.Items.OfType<UCCheckBoxItem>().ToList().ForEach(x => x.cbCheckbox.IsChecked = true);

                //Aplica a ordenação selecionada à lista completa de usuários
                AplicarFiltroSelecionadoAosItens(todosUsuarios);

                return;
            }

            // Extrai as chaves selecionadas no combobox
            var listaSelecionados = cbFiltroUsuario.Items.OfType<UCCheckBoxItem>().Where(x => x.IsChecked == true).Select(x => x.cbCheckbox.Content.ToString()).ToList();

            // Refaz a listaFiltro com os valores selecionados
            var listaFiltro = todosUsuarios.Where(x => listaSelecionados.Contains(x.Usuario)).ToList();

            // Users are matched by the checkbox caption equal to Tarefas.Usuario, so a caption
            // that differs in text from the name leaves that user out. Duplicate names in the list
            // are all kept.
            AplicarFiltroSelecionadoAosItens(listaFiltro);
        }

        /// <summary>
        /// Função que recebe a lista de tarefas por usuário e atualiza os gráficos, aplicando a ordenação
        /// selecionada no comboBox cbFiltroOrdenar.
        /// </summary>
        /// <param name="source">Lista que será utilizada de referência</param>
        private void AplicarFiltroSelecionadoAosItens(List<Tarefas> source)
        {
            // Verifica se a lista está vazia e atualiza as fontes de dados
            if (source.Count == 0)
            {
                grfTarefasEmAndamentoPorUsuario.ItemsSource = source;
                grfTarefasVencendoPorUsuario.ItemsSource = source;
                grfTarefasAtrasadasPorUsuario.ItemsSource = source;
                grfTarefasPausadasPorUsuario.ItemsSource = source;
                return;
            }

            // Recupera a tag do UCComboBoxItemImagem selecionado
            var tag = (OrdenarPor)((UCComboBoxItemImagem)cbFiltroOrdenar.SelectedItem).Tag;

            // Aplica a ordenação selecionada
            switch (tag)
            {
                // Count orders differ per chart: each chart sorts by the value it plots, so one
                // user can sit at a different position in each chart. Example: counts EmAndamento
                // A=5, B=2 and Pausadas A=1, B=4 put B first in the in-progress chart and A first
                // in the paused chart.
                case OrdenarPor.QuantidadeDeTarefasCrescente:
                    grfTarefasEmAndamentoPorUsuario.ItemsSource = source.OrderBy(x => x.EmAndamento);
                    grfTarefasVencendoPorUsuario.ItemsSource = source.OrderBy(x => x.Vencendo);
                    grfTarefasAtrasadasPorUsuario.ItemsSource = source.OrderBy(x => x.Atrasadas);
                    grfTarefasPausadasPorUsuario.ItemsSource = source.OrderBy(x => x.Pausadas);
                    break;
                case OrdenarPor.QuantidadeDeTarefasDecrescente:
                    grfTarefasEmAndamentoPorUsuario.ItemsSource = source.OrderByDescending(x => x.EmAndamento);
                    grfTarefasVencendoPorUsuario.ItemsSource = source.OrderByDescending(x => x.Vencendo);
                    grfTarefasAtrasadasPorUsuario.ItemsSource = source.OrderByDescending(x => x.Atrasadas);
                    grfTarefasPausadasPorUsuario.ItemsSource = source.OrderByDescending(x => x.Pausadas);
                    break;
                // Name orders are the same for all four charts, so users line up across them.
                case OrdenarPor.NomeDeUsuarioDecrescente:
                    grfTarefasEmAndamentoPorUsuario.ItemsSource = source.OrderByDescending(x => x.Usuario);
                    grfTarefasVencendoPorUsuario.ItemsSource = source.OrderByDescending(x => x.Usuario);
                    grfTarefasAtrasadasPorUsuario.ItemsSource = source.OrderByDescending(x => x.Usuario);
                    grfTarefasPausadasPorUsuario.ItemsSource = source.OrderByDescending(x => x.Usuario);
                    break;
                case OrdenarPor.NomeDeUsuarioCrescente:
                    grfTarefasEmAndamentoPorUsuario.ItemsSource = source.OrderBy(x => x.Usuario);
                    grfTarefasVencendoPorUsuario.ItemsSource = source.OrderBy(x => x.Usuario);
                    grfTarefasAtrasadasPorUsuario.ItemsSource = source.OrderBy(x => x.Usuario);
                    grfTarefasPausadasPorUsuario.ItemsSource = source.OrderBy(x => x.Usuario);
                    break;
            }
        }
        #endregion

        #region EVENTOS
        #region cbFiltroOrdenar_SelectionChanged
        /// <summary>
        /// Reapplies the current user filter with the new ordering. With no box checked it shows
        /// every user instead of an empty chart, unlike AtualizarListaComItensFiltrados, which
        /// would bind an empty list.
        /// </summary>
        private void cbFiltroOrdenar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Recupera a lista de todos os usuários
                List<Tarefas> todosUsuarios = grfTarefasEmAndamentoPorUsuario.Tag as List<Tarefas>;

                //Verifica se alguma caixa foi checada. Caso tenha sido, atualiza os gráficos se baseando nas caixas checadas
                if (cbFiltroUsuario.Items.OfType<UCCheckBoxItem>().Where(x => x.IsChecked == true).Count() != 0)
                {
                    // Atualiza os gráficos com os usuários filtrados e a ordenação selecionada em cbFiltroOrdenar
                    AtualizarListaComItensFiltrados();
                }
                else //Se nenhuma caixa estiver checada, atualiza os gráficos com a lista completa armazenada no Tag
                {
                    //Atualiza os gráficos
                    AplicarFiltroSelecionadoAosItens(todosUsuarios);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region cbFiltroUsuario_DropDownClosed
        /// <summary>
        /// Sets the combo text to a summary of the checked boxes: a fixed label for none, the
        /// user's name for one, or the count plus a label for more. Filtering is not applied here.
        /// </summary>
        private void cbFiltroUsuario_DropDownClosed(object sender, EventArgs e)
        {
            try
            {
                //Evento resposavel por capturar o fechamento do comboBox de filtro
                switch (
                        (sender as ComboBox).Items.OfType<UCCheckBoxItem>()
                                        .Where(x => x.IsChecked == true)
                                        .Count()
                    )
                {
                    // With IsEditable and IsReadOnly set in XAML, Text acts only as a display
                    // caption, so it can be overwritten freely.
                    case 0:
                        cbFiltroUsuario.Text = Lang.Label("Nenhum_Item_Selecionado");
                        break;
                    case var _ when
                                    (sender as ComboBox).Items.OfType<UCCheckBoxItem>()
                                        .Where(x => x.IsChecked == true)
                                        .Count() == 1:
                        cbFiltroUsuario.Text = (sender as ComboBox).Items.OfType<UCCheckBoxItem>()
                                        .Where(x => x.IsChecked == true)
                                        .FirstOrDefault().cbCheckbox.Content.ToString();
                        break;
                    default:
                        cbFiltroUsuario.Text = (sender as ComboBox).Items.OfType<UCCheckBoxItem>()
                                        .Where(x => x.IsChecked == true)
                                        .Count().ToString() + ' ' + Lang.Label("Itens_Selecionados");

                        break;
                }

                //Verifica se o item selecionado é o 'Selecionar Todos'

                if ((sender as ComboBox).Items.OfType<UCCheckBoxItem>().Where(x => x.IsChecked == true).Select(x => x.cbCheckbox.Content.ToString()).Contains("Selecionar Todos"))
                {
                    // Runs after the switch so the select-all caption takes priority over the
                    // count caption.
                    cbFiltroUsuario.Text = Lang.Label("Todos_os_Usuarios");
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }
        #endregion

        #region cbScheduleGantt_SelectionChanged
        /// <summary>
        /// Copies the ScheduleType stored in the selected item's Tag to the Gantt control. Any
        /// other ScheduleType value leaves the current scale unchanged. A selected item that is not
        /// a ComboBoxItem with a ScheduleType Tag throws, and the exception is shown in the message
        /// box below.
        /// </summary>
        private void cbScheduleGantt_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                switch ((ScheduleType)((ComboBoxItem)cbScheduleGantt.SelectedItem).Tag)
                {
                    case ScheduleType s0 when s0 == ScheduleType.DayWithHours:
                        gantControl.ScheduleType = ScheduleType.DayWithHours;
                        break;
                    case ScheduleType s1 when s1 == ScheduleType.MonthWithWeeks:
                        gantControl.ScheduleType = ScheduleType.MonthWithWeeks;
                        break;
                    case ScheduleType s2 when s2 == ScheduleType.MonthWithDays:
                        gantControl.ScheduleType = ScheduleType.MonthWithDays;
                        break;
                    case ScheduleType s3 when s3 == ScheduleType.YearWithMonths:
                        gantControl.ScheduleType = ScheduleType.YearWithMonths;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
        #endregion
    }
}
