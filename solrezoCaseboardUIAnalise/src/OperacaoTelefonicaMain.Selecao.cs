/*
 * Loads and shows a phone operation when it is picked in tvPastas, and displays the data of
 * whatever target, involved party or grid row the user selects. Picking an operation runs
 * CarregarJaneladeDados on a thread-pool task, which sends every control read and write through
 * the dispatcher. It stores the pick in the shared OperacaoSelecionada field, fills the target and
 * involved-party trees, and ends with GerarEstatisticasOperacao filling the counters.
 * OperacaoSelecionada must be set before the later steps read it. Selecting a tree node or grid
 * row opens the attribute panel, which btnFechar_Click closes again.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using MathNet.Numerics.Statistics;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para OperacaoTelefonicaMain.xaml
    /// </summary>
    public partial class OperacaoTelefonicaMain : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Closes the attribute panel. tvAlvos_SelectedItemChanged and dtDados_SelectionChanged
        /// reopen it by setting the column back to Auto.
        /// </summary>
        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                gbAtributos.Visibility = Visibility.Hidden;
                gsDados4.Visibility = Visibility.Hidden;

                // Hidden elements still take up layout space, so the column width is set to zero
                // as well; without it an empty column would stay on screen.
                gcAtributos.Width = new GridLength(0);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void svBoard_MouseWheel(object sender, MouseWheelEventArgs e)
        {

        }

        /// <summary>
        /// Runs the load on a thread-pool task so the UI thread stays free. Awaiting Task.Run
        /// rethrows any exception from CarregarJaneladeDados here, where the catch shows it in a
        /// message box.
        /// </summary>
        private async void tvPastas_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                // Shows the details grid and hides the splash before loading.
                // CarregarJaneladeDados reverses both when the selection is a plain TreeViewItem.
                grdDetalhesOperacao.Visibility = Visibility.Visible;
                UCSplash.Visibility = Visibility.Hidden;
               
                ucProgressBar.InicializarProgressBar(Lang.Label("Carregando"), 0, true);

                await Task.Run(() =>
                {
                    CarregarJaneladeDados(sender);
                });


                ucProgressBar.FinalizarProgresso();

                // Marks the routed SelectedItemChanged event as handled so it stops propagating
                // once the load has finished.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Runs off the UI thread, so each control access goes through Dispatcher.Invoke. Invoke
        /// blocks until the UI thread has run the delegate, so each block is finished before the
        /// next one reads its results. The sender argument is not read.
        /// </summary>
        private void CarregarJaneladeDados(object sender)
        {
            object itemSelecionado = null;

            // The selection is copied into a captured local, because the tree may only be touched
            // on the UI thread.
            Application.Current.Dispatcher.Invoke(() => { itemSelecionado = tvPastas.SelectedItem; });

            //Anula tratar
            if (itemSelecionado == null)
                return;

            // Selecting a plain TreeViewItem, rather than an operation object, shows the splash
            // and loads nothing else.
            if (itemSelecionado is TreeViewItem )
            {

                Application.Current.Dispatcher.Invoke(() =>
                {
                    grdDetalhesOperacao.Visibility = Visibility.Hidden;
                    grdSplashDados.Visibility = Visibility.Visible;
                    UCSplash.Visibility = Visibility.Visible;
                });

                return;
            }

            // For any other item type this cast gives null, and the next block then throws; the
            // caller's catch reports that exception.
            OperacaoTelefonica operacaoSelecionada = itemSelecionado as OperacaoTelefonica;

            Application.Current.Dispatcher.Invoke(() =>
            {
                // Stores the selection in the shared field. The later blocks and
                // GerarEstatisticasOperacao read OperacaoSelecionada, not the local variable.
                OperacaoSelecionada = operacaoSelecionada;
                tbNome.Text = operacaoSelecionada.Nome;
                tbStatus.Text = operacaoSelecionada.StatusFormatado;
                btEditar.IsEnabled = operacaoSelecionada.Editavel;
            });

            Application.Current.Dispatcher.Invoke(() =>
            {
                // The load button appears only when both imported collections are null. If either
                // one is set, LimparTodos resets the grids and counters, and they are refilled
                // from the collections already held by the operation.
                if (OperacaoSelecionada.EntidadesImportadas == null && OperacaoSelecionada.LigacoesImportadas == null)
                {
                    grdSplashDados.Visibility = Visibility.Visible;
                    btnCarregarDadosImportados.Visibility = Visibility.Visible;
                    tcDadosImportados.Visibility = Visibility.Hidden;
                }
                else
                {
                    grdSplashDados.Visibility = Visibility.Hidden;
                    btnCarregarDadosImportados.Visibility = Visibility.Hidden;
                    tcDadosImportados.Visibility = Visibility.Visible;

                    LimparTodos();
                    FiltrarDadosImportadosDicionario(OperacaoSelecionada.EntidadesImportadas, OperacaoSelecionada.LigacoesImportadas);
                }
            });

            Application.Current.Dispatcher.Invoke(() =>
            {
                PreencherAtributosNaEntidade(OperacoesTelefonicasHelper.GetEntidadeModelo());
                AtributoUIHelper.PreencherCamposDeEntidadeLigacaoNaUI(OperacaoSelecionada.EntidadeOperacao, stkDados, null);

                imgIconeDados.Source = OperacaoSelecionada.Icone;

                // Clearing the node before the loop stops targets of a previously selected
                // operation from piling up.
                tviAlvos.Items.Clear();
            });

            // Each target becomes a direct child of tviAlvos, with its related entities nested one
            // level below. Targets are tagged with their ItemAlvoEnvolvido and related nodes with
            // the bare entity. That is why CarregarListaDeDescriminadoresDosAlvosEnvolvidos reads
            // only direct children, and tvAlvos_SelectedItemChanged skips nodes without an
            // ItemAlvoEnvolvido tag.
            foreach (var alvo in OperacaoSelecionada.Alvos)
            {
                UCTreeViewItemEntidadeLigacao ucEntidade = null;
                TreeViewItem tviEntidade = null;

                // WPF elements must be created on the UI thread, so each node is built inside its
                // own Invoke. tviEntidade is captured so the inner loop can add children to it.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ucEntidade = new UCTreeViewItemEntidadeLigacao(alvo.Entidade, true);
                    tviEntidade = new TreeViewItem();
                    tviEntidade.Header = ucEntidade;
                    tviEntidade.Tag = alvo;

                    tviEntidade.MouseRightButtonUp += TviAlvos_MouseRightButtonUp;
                    // The root tviAlvos is unsubscribed first, so it keeps a single subscription
                    // across targets and reloads.
                    tviAlvos.MouseRightButtonUp -= TviAlvos_MouseRightButtonUp;
                    tviAlvos.MouseRightButtonUp += TviAlvos_MouseRightButtonUp;

                    tviAlvos.Items.Add(tviEntidade);                    
                });

                foreach (var entidadeRelacionada in alvo.EntidadesRelacionadas)
                {
                    UCTreeViewItemEntidadeLigacao ucEntidadeRelacionada = null;
                    TreeViewItem tviEntidadeRelacionada = null;

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ucEntidadeRelacionada = new UCTreeViewItemEntidadeLigacao(entidadeRelacionada, true);
                        tviEntidadeRelacionada = new TreeViewItem();
                        tviEntidadeRelacionada.Header = ucEntidadeRelacionada;
                        tviEntidadeRelacionada.Tag = entidadeRelacionada;

                        tviEntidadeRelacionada.MouseRightButtonUp += TviAlvos_MouseRightButtonUp;
                        tviEntidade.Items.Add(tviEntidadeRelacionada);
                    });
                }
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                tviEnvolvidos.Items.Clear();
            });
            // Builds the involved parties the same way as the targets, under tviEnvolvidos and
            // with TviEnvolvidos_MouseRightButtonUp.
            foreach (var envolvidos in OperacaoSelecionada.Envolvidos)
            {
                UCTreeViewItemEntidadeLigacao ucEntidade = null;
                TreeViewItem tviEntidade = null;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    ucEntidade = new UCTreeViewItemEntidadeLigacao(envolvidos.Entidade, true);
                    tviEntidade = new TreeViewItem();
                    tviEntidade.Header = ucEntidade;
                    tviEntidade.Tag = envolvidos;

                    tviEntidade.MouseRightButtonUp += TviEnvolvidos_MouseRightButtonUp;
                    // As with the targets, the root tviEnvolvidos keeps a single handler
                    // subscription across involved parties and reloads.
                    tviEnvolvidos.MouseRightButtonUp -= TviEnvolvidos_MouseRightButtonUp;
                    tviEnvolvidos.MouseRightButtonUp += TviEnvolvidos_MouseRightButtonUp;
                    
                    tviEnvolvidos.Items.Add(tviEntidade);
                });

                foreach (var entidadeRelacionada in envolvidos.EntidadesRelacionadas)
                {
                    UCTreeViewItemEntidadeLigacao ucEntidadeRelacionada = null;
                    TreeViewItem tviEntidadeRelacionada = null;

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ucEntidadeRelacionada = new UCTreeViewItemEntidadeLigacao(entidadeRelacionada, true);
                        tviEntidadeRelacionada = new TreeViewItem();
                        tviEntidadeRelacionada.Header = ucEntidadeRelacionada;
                        tviEntidadeRelacionada.Tag = entidadeRelacionada;

                        tviEntidadeRelacionada.MouseRightButtonUp += TviEnvolvidos_MouseRightButtonUp;
                        tviEntidade.Items.Add(tviEntidadeRelacionada);
                    });
                }
            }

            // Runs after both trees are built. The statistics queries run inside this Invoke, so
            // they execute on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                GerarEstatisticasOperacao();

                // Count() here is the LINQ extension, so it enumerates the collection.
                tbTotalAlvos.Text = operacaoSelecionada.Alvos?.Count().ToString();

                tbTotalEnvolvido.Text = operacaoSelecionada.Envolvidos.Count().ToString();
            });
        }

        /// <summary>
        /// Fills the counters from two queries for the selected operation. Each query returns a
        /// dictionary keyed by a model's NomeTabelaBanco. A counter shows its count formatted as
        /// "N0", which uses the current culture's group separator (12345 becomes "12,345" under
        /// en-US). A key missing from the dictionary shows "0".
        /// </summary>
        private void GerarEstatisticasOperacao()
        {
            // The call-record counts cover the phone-call and SMS tables.
            var contagemLigacoes = OperacaoTelefonicaBO.GetContagemLigacoesImportadas(OperacaoSelecionada.ID, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);

            if (contagemLigacoes.ContainsKey(OperacoesTelefonicasHelper.ModeloChamadaTelefonica.NomeTabelaBanco))            
                tbChamadasTelefonicas.Text = contagemLigacoes[OperacoesTelefonicasHelper.ModeloChamadaTelefonica.NomeTabelaBanco].ToString("N0");
            else
                tbChamadasTelefonicas.Text = "0";

            if (contagemLigacoes.ContainsKey(OperacoesTelefonicasHelper.ModeloSMS.NomeTabelaBanco))
                tbSMS.Text = contagemLigacoes[OperacoesTelefonicasHelper.ModeloSMS.NomeTabelaBanco].ToString("N0");
            else
                tbSMS.Text = "0";


            // The entity counts cover the phone, ERB, IMEI, individual-person and company tables.
            var contagemEntidades = OperacaoTelefonicaBO.GetContagemEntidadesImportadas(OperacaoSelecionada.ID, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);

            if (contagemEntidades.ContainsKey(OperacoesTelefonicasHelper.ModeloTelefone.NomeTabelaBanco))
                tbTelefones.Text = contagemEntidades[OperacoesTelefonicasHelper.ModeloTelefone.NomeTabelaBanco].ToString("N0");
            else
                tbTelefones.Text = "0";

            if (contagemEntidades.ContainsKey(OperacoesTelefonicasHelper.ModeloERB.NomeTabelaBanco))
                tbERB.Text = contagemEntidades[OperacoesTelefonicasHelper.ModeloERB.NomeTabelaBanco].ToString("N0");
            else
                tbERB.Text = "0";

            if (contagemEntidades.ContainsKey(OperacoesTelefonicasHelper.ModeloIMEI.NomeTabelaBanco))
                tbIMEI.Text = contagemEntidades[OperacoesTelefonicasHelper.ModeloIMEI.NomeTabelaBanco].ToString("N0");
            else
                tbIMEI.Text = "0";

            if (contagemEntidades.ContainsKey(OperacoesTelefonicasHelper.ModeloPessoaFisica.NomeTabelaBanco))
                tbPessoaFisica.Text = contagemEntidades[OperacoesTelefonicasHelper.ModeloPessoaFisica.NomeTabelaBanco].ToString("N0");
            else
                tbPessoaFisica.Text = "0";

            if (contagemEntidades.ContainsKey(OperacoesTelefonicasHelper.ModeloPessoaJuridica.NomeTabelaBanco))
                tbPessoaJuridica.Text = contagemEntidades[OperacoesTelefonicasHelper.ModeloPessoaJuridica.NomeTabelaBanco].ToString("N0");
            else
                tbPessoaJuridica.Text = "0";
        }

        /// <summary>
        /// Unbinds all 11 grids by nulling ItemsSource and resets the 9 counters to "0", so rows
        /// from the previous operation do not stay visible. CarregarJaneladeDados later overwrites
        /// the counters with real values.
        /// </summary>
        private void LimparTodos()
        {
            dtERB.ItemsSource = null;
            dtIMEI.ItemsSource = null;
            dtPessoaFisica.ItemsSource = null;
            dtPessoaJuridica.ItemsSource = null;
            dtTelefone.ItemsSource = null;
            dtChamadaTelefonica.ItemsSource = null;
            dtSms.ItemsSource = null;
            dtProprietario.ItemsSource = null;
            dtUsoERB.ItemsSource = null;
            dtUsoIMEI.ItemsSource = null;
            dtOutros.ItemsSource = null;

            tbTelefones.Text = "0";
            tbIMEI.Text = "0";
            tbPessoaFisica.Text = "0";
            tbPessoaJuridica.Text = "0";
            tbChamadasTelefonicas.Text = "0";
            tbSMS.Text = "0";
            tbERB.Text = "0";
            tbTotalAlvos.Text = "0";
            tbTotalEnvolvido.Text = "0";

        }

        private void tvPastas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Returns one HashDiscriminadores value per direct child of tviAlvos, followed by one per
        /// direct child of tviEnvolvidos. Duplicates are kept, and related-entity nodes one level
        /// deeper are not included.
        /// </summary>
        private List<string> CarregarListaDeDescriminadoresDosAlvosEnvolvidos()
        {
            var listaDescriminadores = new List<string>();

            foreach (var itemAlvo in tviAlvos.Items.OfType<TreeViewItem>())
            {
                // This cast relies on CarregarJaneladeDados tagging every direct child with an
                // ItemAlvoEnvolvido.
                listaDescriminadores.Add((itemAlvo.Tag as ItemAlvoEnvolvido).Entidade.HashDiscriminadores);
            }

            foreach (var itemEnvogido in tviEnvolvidos.Items.OfType<TreeViewItem>())
            {
                listaDescriminadores.Add((itemEnvogido.Tag as ItemAlvoEnvolvido).Entidade.HashDiscriminadores);
            }

            return listaDescriminadores;
        }

        /// <summary>
        /// The panel is opened, with an Auto column and a 350-wide box, before the selection is
        /// checked. It therefore stays open even when the selected node is ignored.
        /// </summary>
        private void tvAlvos_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                gsDados4.Visibility = Visibility.Visible;
                gbAtributos.Visibility = Visibility.Visible;

                gcAtributos.Width = GridLength.Auto;
                gbAtributos.Width = (350);

                TreeViewItem alvo = tvAlvos.SelectedItem as TreeViewItem;

                //Anula ignorar
                if (alvo == null)
                    return;

                // Skips nodes tagged with anything other than ItemAlvoEnvolvido, such as the
                // related-entity nodes built in CarregarJaneladeDados.
                if (!(alvo.Tag is ItemAlvoEnvolvido))
                    return;

                ItemAlvoEnvolvido itemAlvo = alvo.Tag as ItemAlvoEnvolvido;

                // Passes false as inserirDadosVazios, as the grid path does.
                VisualizarDadosDoItem(itemAlvo.Entidade, false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens the attribute panel the same way as tvAlvos_SelectedItemChanged, then hands the
        /// SfDataGrid that raised the event to VisualizarDadoSelecionado.
        /// </summary>
        private void dtDados_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            try
            {
                gsDados4.Visibility = Visibility.Visible;
                gbAtributos.Visibility = Visibility.Visible;

                gcAtributos.Width = GridLength.Auto;
                gbAtributos.Width = (350);

                SfDataGrid dataGrid = sender as SfDataGrid;

                VisualizarDadoSelecionado(false, dataGrid);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Chooses an action by the number of selected rows. One row shows its data through the
        /// Entidade or Ligacao overload of VisualizarDadosDoItem, passing inserirDadosVazios along.
        /// More than one row goes to VisualizarDadosAgrupados. A single row of any other type shows
        /// nothing.
        /// </summary>
        private void VisualizarDadoSelecionado(bool? inserirDadosVazios, SfDataGrid dataGrid)
        {
            // With no selection the method returns at once, so the viewer keeps showing the
            // previous item.
            if (dataGrid.SelectedItem == null)
                return;

            //Exibir dados do item selecionado
            if (dataGrid.SelectedItems.Count == 1)
            {
                if (dataGrid.SelectedItems[0] is Entidade)
                    VisualizarDadosDoItem(dataGrid.SelectedItems[0] as Entidade, inserirDadosVazios);
                else if (dataGrid.SelectedItems[0] is Ligacao)
                    VisualizarDadosDoItem(dataGrid.SelectedItems[0] as Ligacao, inserirDadosVazios);
            }
            //Ação com varios itens
            else if (dataGrid.SelectedItems.Count > 1)
            {
                VisualizarDadosAgrupados(dataGrid);
            }
            else
            {
                // Clears the rich text box by selecting all of its content and replacing the
                // selection with an empty string.
                rtbVisualizadorDados.SelectAll();
                rtbVisualizadorDados.Selection.Text = "";
            }
        }

    }
}
