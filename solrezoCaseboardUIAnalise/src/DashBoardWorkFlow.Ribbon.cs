/*
 * Fills the workflow dashboard window's charts and case counters, loads its startup data and
 * handles its ribbon commands and case-tree filters. On the worker thread, Worker_DoWork reports a
 * loading label and then runs each loading step on the UI thread through Dispatcher.Invoke, one
 * after another; when the worker finishes, RunWorkerCompleted hooks the Gantt control events and
 * hides the progress bar. The ribbon handlers open dialogs, and some reload the dashboards or
 * replace ListaDeEquipes afterwards. The case-tree handlers filter the full case collection kept
 * in grdDashboardCasos.dtCasos.Tag and show the result in dtDados.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Syncfusion.Windows.Shared;
using System.IO.Compression;
using System.ComponentModel;
using System.IO.Packaging;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using Syncfusion.UI.Xaml.TreeGrid;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para DashBoardWorkFlow.xaml
    /// </summary>
    public partial class DashBoardWorkFlow : ChromelessWindow
    {
        /// <summary>
        /// Builds two per-user series from ListaDeUsuarios: task counts by status, and the number
        /// of distinct cases with tasks. It then binds them to the column charts and picks chart or
        /// empty-state panel for each. It runs one GetTarefasPorUsuario query per user.
        /// </summary>
        private void CarregarTabelaTarefasPorUsuario()
        {
            // The field is reloaded on every call, before the per-user queries run.
            tabelaTarefaPorUsuario = WorkFlowBO.GetTabelaTarefasPorUsuario(App.ConfiguracaoCaseboard.Conexao);

            List<Encarregado> Encarregados = new List<Encarregado>();
            List<CasosPorEncarregado> processosPorUsuario = new List<CasosPorEncarregado>();


            // A user with no tasks still gets an entry with zero counts, so every user appears on
            // the category axis.
            foreach (var usuario in ListaDeUsuarios)
            {
                var tarefas = WorkFlowBO.GetTarefasPorUsuario(usuario.UsuarioID, App.ConfiguracaoCaseboard.Conexao);

                //Encarregados
                var encarregado = new Encarregado();
                encarregado.Nome = usuario.NomeCompleto;
                // Each counter filters the same task list by one status, so a task whose status is
                // none of the three is counted nowhere. Example: statuses EmDia, EmDia, Atrasada
                // give Ativas 2, Atrasadas 1, Vencendo 0.
                encarregado.Ativas = tarefas.Where(x => x.Status == StatusTarefa.EmDia).Count();
                encarregado.Atrasadas = tarefas.Where(x => x.Status == StatusTarefa.Atrasada).Count();
                encarregado.Vencendo = tarefas.Where(x => x.Status == StatusTarefa.Vencendo).Count();

                Encarregados.Add(encarregado);

                //Casos Por encarregado
                var casosPorUsuario = new CasosPorEncarregado();
                casosPorUsuario.Nome = usuario.NomeCompleto;
                // Grouping by IdCaso counts distinct cases, not tasks: tasks in cases 7, 7 and 9
                // give 2.
                casosPorUsuario.Casos = tarefas.GroupBy(x => x.IdCaso).Count();

                processosPorUsuario.Add(casosPorUsuario);
            }

            // The empty-state panel is shown only when every user has zero in all three counts,
            // and also when ListaDeUsuarios is empty. The series below are bound in both branches.
            if (Encarregados.Any(x => x.Ativas != 0) ||
                Encarregados.Any(x => x.Atrasadas != 0) ||
                Encarregados.Any(x => x.Vencendo != 0))
            {
                grdDashboard.grdSemDadosTarefasPorEncarregado.Visibility = Visibility.Collapsed;
                grdDashboard.grfTarefasPorEncarregado.Visibility = Visibility.Visible;
            }
            else
            {
                grdDashboard.grdSemDadosTarefasPorEncarregado.Visibility = Visibility.Visible;
                grdDashboard.grfTarefasPorEncarregado.Visibility = Visibility.Collapsed;
            }

            //Tarefas por encarregado (Vencendo, Atrasadas e Ativas)
            grdDashboard.grfColunas_1.ItemsSource = Encarregados;
            grdDashboard.grfColunas_1.Label = Lang.Label("Ativas");
            grdDashboard.grfColunas_1.XBindingPath = "Nome";
            grdDashboard.grfColunas_1.YBindingPath = "Ativas";

            grdDashboard.grfColunas_2.ItemsSource = Encarregados;
            grdDashboard.grfColunas_2.Label = Lang.Label("Vencendo");
            grdDashboard.grfColunas_2.XBindingPath = "Nome";
            grdDashboard.grfColunas_2.YBindingPath = "Vencendo";

            grdDashboard.grfColunas_3.ItemsSource = Encarregados;
            grdDashboard.grfColunas_3.Label = Lang.Label("Atrasadas");
            grdDashboard.grfColunas_3.XBindingPath = "Nome";
            grdDashboard.grfColunas_3.YBindingPath = "Atrasadas";

            // Any user with at least one case is enough to show the chart instead of the
            // empty-state panel.
            if (processosPorUsuario.Any(x => x.Casos != 0))
            {
                grdDashboard.grdSemDadosProcessosPorEncarregado.Visibility = Visibility.Collapsed;
                grdDashboard.grfProcessosPorUsuario.Visibility = Visibility.Visible;
            }
            else
            {
                grdDashboard.grdSemDadosProcessosPorEncarregado.Visibility = Visibility.Visible;
                grdDashboard.grfProcessosPorUsuario.Visibility = Visibility.Collapsed;
            }

            //Processos por encarregado
            grdDashboard.grfProcessosPorEncarregado.ItemsSource = processosPorUsuario;
            grdDashboard.grfProcessosPorEncarregado.XBindingPath = "Nome";
            grdDashboard.grfProcessosPorEncarregado.YBindingPath = "Casos";
        }

        /// <summary>
        /// Resolves, through ItemPadrao, the entity whose interface name is "Caso", its "Data Hora
        /// Início" attribute and its "Gestor de Casos" attribute. It then loads case counts per
        /// month. If any of the three lookups finds nothing, it shows the no-data panel and loads
        /// nothing.
        /// </summary>
        private void CarregarGraficoLinhasCasosPorPeriodo()
        {
            EntidadeModelo entidade = null;
            EntidadePadrao entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");

            if (entidadePadrao != null)
            {
                // The model entity found here is used without a null check; its table name and the
                // date attribute feed the query below.
                entidade = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

                AtributoModelo atributoData = null;
                AtributoPadrao atributoDataPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Data Hora Início");

                if (atributoDataPadrao != null)
                {
                    atributoData = ModeloHelper.GetAtributoModelo(entidade, atributoDataPadrao.NomeNoCaseboard);

                    // Only its NomeNoCaseboard is used, as the third argument of GetCasosPorMes.
                    AtributoPadrao atributoTextoAuxiliar = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Gestor de Casos");

                    if (atributoTextoAuxiliar == null)
                    {
                        grdDashboard.grdSemDadosProcessos.Visibility = Visibility.Visible;
                        grdDashboard.grfProcessos.Visibility = Visibility.Collapsed;
                        return;
                    }

                    // The table name and date column come from the model, and the query itself
                    // runs in WorkFlowBO.
                    List<CasosPorMes> processosPorMes = WorkFlowBO.GetCasosPorMes(entidade.NomeTabelaBanco, atributoData.Nome, atributoTextoAuxiliar.NomeNoCaseboard, App.ConfiguracaoCaseboard.Conexao);

                    //Casos por mes 
                    grdDashboard.dtaEixoDatas.Minimum = DateTime.Now.AddMonths(-6);
                    grdDashboard.dtaEixoDatas.Maximum = DateTime.Now;

                    // An empty result shows the no-data panel, but the series is still bound to
                    // the empty list below.
                    if(processosPorMes.Count == 0)
                    {
                        grdDashboard.grdSemDadosProcessos.Visibility = Visibility.Visible;
                        grdDashboard.grfProcessos.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        grdDashboard.grdSemDadosProcessos.Visibility = Visibility.Collapsed;
                        grdDashboard.grfProcessos.Visibility = Visibility.Visible;
                    }

                    // Points are ordered by Mes before binding, so the line is drawn in ascending
                    // month order.
                    grdDashboard.grfProcessosPorMes.ItemsSource = processosPorMes.OrderBy(x => x.Mes);
                    grdDashboard.grfProcessosPorMes.XBindingPath = "Mes";
                    grdDashboard.grfProcessosPorMes.YBindingPath = "Casos";
                }
                else
                {
                    grdDashboard.grdSemDadosProcessos.Visibility = Visibility.Visible;
                    grdDashboard.grfProcessos.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                grdDashboard.grdSemDadosProcessos.Visibility = Visibility.Visible;
                grdDashboard.grfProcessos.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Fills the case summary counters. The total counts distinct IdCaso values in
        /// ListaTarefas, while the status counters come from a separate GetTabelaStatusCaso query,
        /// so the two are drawn from different sources.
        /// </summary>
        private void CarregarResumoDeCasos()
        {
            grdDashboard.tbTotalDeCasosGeral.Text = ListaTarefas.GroupBy(x => x.IdCaso).Count().ToString();

            DataTable casosDataTable = WorkFlowBO.GetTabelaStatusCaso(App.ConfiguracaoCaseboard.Conexao);
            // If the query returns null, the status text blocks keep whatever values they showed
            // before.
            if (casosDataTable != null)
            {
                // Each counter rescans the whole table and compares the "status" column, converted
                // with Convert.ToInt32, against the integer value of a StatusCaso member.
                grdDashboard.txtProcessosEmAndamento.Text = casosDataTable.AsEnumerable().Where(dr => Convert.ToInt32(dr["status"]) == (int)StatusCaso.EmDia).Count().ToString();
                grdDashboard.txtProcessosVencendo.Text = casosDataTable.AsEnumerable().Where(dr => Convert.ToInt32(dr["status"]) == (int)StatusCaso.Vencendo).Count().ToString();
                grdDashboard.txtProcessosAtrasados.Text = casosDataTable.AsEnumerable().Where(dr => Convert.ToInt32(dr["status"]) == (int)StatusCaso.Atrasado).Count().ToString();
                grdDashboard.txtProcessosCancelados.Text = casosDataTable.AsEnumerable().Where(dr => Convert.ToInt32(dr["status"]) == (int)StatusCaso.Cancelado).Count().ToString();
                grdDashboard.txtProcessosPausados.Text = casosDataTable.AsEnumerable().Where(dr => Convert.ToInt32(dr["status"]) == (int)StatusCaso.Pausado).Count().ToString();
                // Finalized cases and cases finalized late are added into one counter.
                grdDashboard.txtProcessosFinalizados.Text = casosDataTable.AsEnumerable().Where(dr => Convert.ToInt32(dr["status"]) == (int)StatusCaso.Finalizado || Convert.ToInt32(dr["status"]) == (int)StatusCaso.FinalizadoComAtraso).Count().ToString();
            }

        }

        #region Backgound Worker Assinc

        /// <summary>
        /// Runs on the worker thread, but each Dispatcher.Invoke runs its loading step on the UI
        /// thread and blocks until it returns, so the steps run strictly in the listed order. The
        /// progress value is always 0; only the label changes.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Worker.ReportProgress(0, Lang.Message("Carregando_p0", Lang.Label("Modelos_e_Equipes")));
                Application.Current.Dispatcher.Invoke(() => CarregarModelosEEquipes());

                Worker.ReportProgress(0, Lang.Message("Carregando_p0", Lang.Label("Tipos_de_Documentos")));
                Application.Current.Dispatcher.Invoke(() => CarregarTiposDeDocumento());

                Worker.ReportProgress(0, Lang.Message("Carregando_p0", Lang.Label("Casos_Ativos")));
                Application.Current.Dispatcher.Invoke(() => CarregarTreeViewDeCasosAtivos());

                Worker.ReportProgress(0, Lang.Message("Carregando_p0", Lang.Label("Dashboard_Geral")));
                Application.Current.Dispatcher.Invoke(() => CarregarDashboardGeral());

                Worker.ReportProgress(0, Lang.Message("Carregando_p0", Lang.Label("Dashboard_de_Casos")));
                Application.Current.Dispatcher.Invoke(() => CarregarDashboardDeCasos());

                Worker.ReportProgress(0, Lang.Message("Carregando_p0", Lang.Label("Dashboard_de_Tarefas")));
                Application.Current.Dispatcher.Invoke(() => CarregarDashboardDeTarefas());

                Worker.ReportProgress(0, Lang.Message("Carregando_p0", Lang.Label("Dados_de_Usuarios")));
                Application.Current.Dispatcher.Invoke(() => CarregarDadosUsuarios());

                Worker.ReportProgress(0,Lang.Message("Carregando_p0", Lang.Label("Filtros")));
                // Both filter fills run in one Invoke, under a single progress label.
                Application.Current.Dispatcher.Invoke(() => {
                    PreencherFiltrosTarefasPorUsuario();
                    PreencherFiltrosUsuario();
                    });

                Worker.ReportProgress(0, Lang.Message("Carregando_p0", Lang.Label("Dados_de_Modelos_e_Equipes")));
                // The four steps run in one UI-thread call, in this order, under one label.
                Application.Current.Dispatcher.Invoke(() => {
                    CarregarDadosUsuariosEEquipes();
                    PreencherFiltroOrderarUsuariosPorTarefa();
                    PreencherFiltroComNomeDosUsuarios();
                    PreencherSelecaoDeEscalaDeTempo();                    
                });
            }
            catch (Exception ex)
            {
                // An exception in any step skips all the steps after it. Because it is caught
                // here, the worker still completes normally and RunWorkerCompleted runs.
                Application.Current.Dispatcher.Invoke(() => CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Caso"), MessageBoxBotao.OK, MessageBoxImagem.Erro));
            }
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The label text travels in UserState; the percentage argument is not used.
            if (e.UserState != null)
                ucProgressBar.SetLabel(e.UserState.ToString());
        }

        /// <summary>
        /// The Gantt handlers are attached only after loading ends, even when a step failed. Then
        /// the progress bar is hidden.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {            
            grdDashboardUsuarios.gantControl.Loaded += GantControl_Loaded;
            grdDashboardUsuarios.gantControl.MouseDown += GantControl_MouseDown;

            ucProgressBar.Visibility = Visibility.Collapsed;
        }

        #endregion

        #region Eventos

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Must run before the ribbon area is built, since UCRibbonAreaAbas receives abas
                // in its constructor.
                PreencherAbasERibbons();

                UCRibbonAreaAbas ucAba = new UCRibbonAreaAbas(abas);
                ucAba.CorJanela = CorJanela;

                // IconeJanela and Topo are resource keys. The "as" cast yields null when the
                // resource is missing or is not an ImageSource.
                ucAba.ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource;
                ucAba.ImagemBackground = Application.Current.Resources[Topo] as ImageSource;

                borderTopo.Child = ucAba;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void ChromelessWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // CancelAsync only sets CancellationPending and does not wait, so closing
                // continues at once. If the worker does not support cancellation, it throws
                // InvalidOperationException, which the catch shows.
                if (Worker.IsBusy)
                    Worker.CancelAsync();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        private void GantControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops the mouse-down from routing further up to the Gantt
            // control's parent elements.
            e.Handled = true;
        }

        #endregion

        #region Ribbon

        #region Caso

        /// <summary>
        /// Checks that workflow models exist before opening the new-case dialog. The four
        /// dashboards are reloaded only when the dialog returns true; a cancelled dialog leaves
        /// them as they were.
        /// </summary>
        private void btnNovoProcesso_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if(!ValidarSeExistemModelosWorkflowNoBanco())
                {
                    return;
                }
                else
                {
                    NovoCaso janelaNovoCaso = new NovoCaso();
                    janelaNovoCaso.Owner = this;
                    bool? result = janelaNovoCaso.ShowDialog();
                    if (result != true)
                        return;

                    CarregarDashboardGeral();
                    CarregarDashboardDeCasos();
                    CarregarDashboardDeTarefas();
                    CarregarDadosUsuarios();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private bool ValidarSeExistemModelosWorkflowNoBanco()
        {
            // Shows the warning itself, so callers only need to stop when this returns false.
            if (!GestorHelper.VerificaSeExistemModelosNoBanco())
            {
                CbMessageBox.Show(Lang.Message("Nao_existem_modelos_de_fluxo_no_banco_de_dados_para_execucao_de_casos"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }
            else
            {
                return true;
            }
        }

        private void btnAbrirProcesso_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }

        private void btnGerenciarCasosDoUsuario_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
				UsuarioWorkFlow janelaUsuarioWorkFlow = new UsuarioWorkFlow();
				janelaUsuarioWorkFlow.Owner = this;
				janelaUsuarioWorkFlow.ShowDialog();

                // The dashboards are reloaded after the dialog closes, whatever its result.
                CarregarDashboardGeral();
                CarregarDashboardDeCasos();
                CarregarDashboardDeTarefas();
                CarregarDadosUsuarios();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region Modelo

        private void btnNovoModelo_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }

        private void btnAbrirModelo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Opens the file explorer for the workflow tool. Only when its DialogResult is
                // true does it open the workflow editor modally, with the selected file and the
                // current team and document-type lists.
                ExploradorCaseboard janelaExplorador = new ExploradorCaseboard(Ferramenta.Workflow, true, true);
                janelaExplorador.ShowDialog();

                if (janelaExplorador.DialogResult == true)
                    new Workflow(janelaExplorador.ArquivoSelecionado, ListaDeEquipes, ListaDeTiposDeDocumento).ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnAdministrarAtores_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                AdministrarAtores janelaAdministrarAtores = new AdministrarAtores(ListaDeEquipes);
                janelaAdministrarAtores.ShowDialog();

                // Replaces the team list with the dialog's list after it closes, however it was
                // closed.
                this.ListaDeEquipes = janelaAdministrarAtores.ListaDeEquipes;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnGerenciarModelos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Workflow janelaWorkflow = new Workflow(ListaDeEquipes, ListaDeTiposDeDocumento);
                // Show is non-modal, so the dashboard stays usable and nothing is reloaded when
                // the editor closes.
                janelaWorkflow.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region Explorar Caso

        private void TviProcessosEmAndamento_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The full case list is kept in dtCasos.Tag. If Tag holds no collection, the
                // filter below throws, and the catch shows the message.
                ObservableCollection<CasosDataGrid> listaTodosOsProcessos = (ObservableCollection<CasosDataGrid>)grdDashboardCasos.dtCasos.Tag;
                // Clearing the source first makes the grid drop its previous rows before the
                // filtered source is assigned.
                grdDashboardCasos.dtDados.ItemsSource = null;
                // This source is a lazy query that is re-evaluated each time the grid enumerates
                // it. The other two handlers materialize their result, one as a list and one as a
                // new collection.
                grdDashboardCasos.dtDados.ItemsSource = listaTodosOsProcessos.Where(c => c.ConclusaoDoCaso == StatusCaso.EmDia);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void TviProcessosProximosDoPrazo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ObservableCollection<CasosDataGrid> listaTodosOsProcessos = (ObservableCollection<CasosDataGrid>)grdDashboardCasos.dtCasos.Tag;
                grdDashboardCasos.dtDados.ItemsSource = null;
                grdDashboardCasos.dtDados.ItemsSource = listaTodosOsProcessos.Where(c => c.ConclusaoDoCaso == StatusCaso.Vencendo).ToList();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void TviProcessosAtrasados_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ObservableCollection<CasosDataGrid> listaTodosOsProcessos = (ObservableCollection<CasosDataGrid>)grdDashboardCasos.dtCasos.Tag;
                grdDashboardCasos.dtDados.ItemsSource = null;
                // The filtered rows are copied into a new collection, and UpdateLayout forces an
                // immediate layout pass with them.
                grdDashboardCasos.dtDados.ItemsSource = new ObservableCollection<CasosDataGrid>(listaTodosOsProcessos.Where(c => c.ConclusaoDoCaso == StatusCaso.Atrasado));
                grdDashboardCasos.dtDados.UpdateLayout();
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
