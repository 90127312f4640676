/*
 * Loads the imported entities and links of the selected phone operation and spreads them over the
 * data grids, one grid per known model plus a catch-all grid. The load button hides the splash
 * area, fetches the data on a worker thread only when the operation has none cached, and then
 * filters it into the grids on the UI thread. Each grid is bound to a filter on the model name,
 * taken from OperacoesTelefonicasHelper. Anything whose model name is not among the helper's known
 * names goes to dtOutros.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for OperacaoTelefonicaMain.xaml
    /// </summary>
    public partial class OperacaoTelefonicaMain : ChromelessWindow
    {
        /// <summary>
        /// Binds each grid to a lazy Where query, so the filter runs again each time a grid
        /// enumerates its source. The queries read the list the caller passed in, so later changes
        /// to that list appear in the grids on re-enumeration. Null input, or two empty lists,
        /// leave the current bindings untouched.
        /// </summary>
        private void FiltrarDadosImportados(List<Entidade> entidades, List<Ligacao> ligacoes)
        {
            if (entidades == null || ligacoes == null)
                return;

            if (entidades.Count == 0 && ligacoes.Count == 0)
                return;

            dtERB.ItemsSource = entidades.Where(ent => ent.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloERB.Nome);
            dtIMEI.ItemsSource = entidades.Where(ent => ent.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloIMEI.Nome);
            dtPessoaFisica.ItemsSource = entidades.Where(ent => ent.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome);
            dtPessoaJuridica.ItemsSource = entidades.Where(ent => ent.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaJuridica.Nome);
            dtTelefone.ItemsSource = entidades.Where(ent => ent.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloTelefone.Nome);

            dtChamadaTelefonica.ItemsSource = ligacoes.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloChamadaTelefonica.Nome);
            dtSms.ItemsSource = ligacoes.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloSMS.Nome);
            dtUsoERB.ItemsSource = ligacoes.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloUsoERB.Nome);
            dtUsoIMEI.ItemsSource = ligacoes.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloUsoIMEI.Nome);
            dtProprietario.ItemsSource = ligacoes.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloProprietario.Nome);

            // Entidade and Ligacao both go into one List<Objeto>, so both derive from Objeto.
            // Unlike the other grids, this list is built once, when the method runs.
            List<Objeto> lstObjetos = new List<Objeto>();
            lstObjetos.AddRange(entidades.Where(ent => !OperacoesTelefonicasHelper.NomesEntidadesModelo.Contains(ent.EntidadeModelo.Nome)));
            lstObjetos.AddRange(ligacoes.Where(lig => !OperacoesTelefonicasHelper.NomesLigacoesModelo.Contains(lig.LigacaoModelo.Nome)));
            this.dtOutros.ItemsSource = lstObjetos;
        }

        /// <summary>
        /// Works like FiltrarDadosImportados but takes entities keyed by int. Only the dictionary's
        /// values are used, and the keys are ignored.
        /// </summary>
        private void FiltrarDadosImportadosDicionario(Dictionary<int, Entidade> entidades, List<Ligacao> ligacoes)
        {
            if (entidades == null || ligacoes == null)
                return;

            // This check reads the collections on OperacaoSelecionada, not the parameters. When
            // both are empty, the UI goes back to its pre-load state: splash and load button
            // shown, tabs hidden, progress ended, and a message shown. The bindings below are
            // still assigned.
            if (OperacaoSelecionada.EntidadesImportadas.Any() == false && OperacaoSelecionada.LigacoesImportadas.Any() == false)
            {
                grdSplashDados.Visibility = Visibility.Visible;
                btnCarregarDadosImportados.Visibility = Visibility.Visible;
                tcDadosImportados.Visibility = Visibility.Collapsed;
                ucProgressBar.FinalizarProgresso();

                CbMessageBox.Show(Lang.Message("Nenhum_dado_disponivel"), MessageBoxImagem.Sorry);
            }

            // This is a deferred projection over the dictionary values. Each of the Where filters
            // below walks the whole dictionary again.
            var lstEntidade = entidades.Select(x => x.Value);

            dtERB.ItemsSource = lstEntidade.Where(ent => ent.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloERB.Nome);
            dtIMEI.ItemsSource = lstEntidade.Where(ent => ent.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloIMEI.Nome);
            dtPessoaFisica.ItemsSource = lstEntidade.Where(ent => ent.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome);
            dtPessoaJuridica.ItemsSource = lstEntidade.Where(ent => ent.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaJuridica.Nome);
            dtTelefone.ItemsSource = lstEntidade.Where(ent => ent.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloTelefone.Nome);

            dtChamadaTelefonica.ItemsSource = ligacoes.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloChamadaTelefonica.Nome);
            dtSms.ItemsSource = ligacoes.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloSMS.Nome);
            dtUsoERB.ItemsSource = ligacoes.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloUsoERB.Nome);
            dtUsoIMEI.ItemsSource = ligacoes.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloUsoIMEI.Nome);
            dtProprietario.ItemsSource = ligacoes.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloProprietario.Nome);

            List<Objeto> lstObjetos = new List<Objeto>();
            lstObjetos.AddRange(lstEntidade.Where(ent => !OperacoesTelefonicasHelper.NomesEntidadesModelo.Contains(ent.EntidadeModelo.Nome)));
            lstObjetos.AddRange(ligacoes.Where(lig => !OperacoesTelefonicasHelper.NomesLigacoesModelo.Contains(lig.LigacaoModelo.Nome)));
            this.dtOutros.ItemsSource = lstObjetos;
        }

        /// <summary>
        /// Shows a warning and returns false when no operation is selected, so a caller can stop
        /// before touching OperacaoSelecionada.
        /// </summary>
        private bool VerificaQualOperacaoSelecionada()
        {
            if (OperacaoSelecionada == null)
            {
                CbMessageBox.Show(Lang.Message("Selecione_uma_pasta_para_continuar"), Lang.Label("Explorador_Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }

            return true;
        }

        /// <summary>
        /// This is an async void event handler, so exceptions that are not caught here would not
        /// reach a caller. The catch block turns them into a message box.
        /// </summary>
        private async void btnCarregarDadosImportados_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.ucProgressBar.InicializarProgressBar(Lang.Label("Carregando"), 0, true);

                // The fetch runs on a thread-pool thread so the UI stays responsive. Every control
                // change inside it goes through Dispatcher.Invoke, because WPF controls can only
                // be touched on their owning thread.
                await Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        grdSplashDados.Visibility = Visibility.Collapsed;
                        btnCarregarDadosImportados.Visibility = Visibility.Collapsed;
                        tcDadosImportados.Visibility = Visibility.Visible;
                    }));

                    // Data is fetched only when both collections are null, so a second click
                    // reuses what is already stored on the operation. Entities must load first
                    // because the link query receives the entity dictionary.
                    if (this.OperacaoSelecionada.EntidadesImportadas == null && this.OperacaoSelecionada.LigacoesImportadas == null)
                    {
                        this.OperacaoSelecionada.EntidadesImportadas = OperacaoTelefonicaBO.GetEntidadesImportadasDicionario(this.OperacaoSelecionada.ID, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                        this.OperacaoSelecionada.LigacoesImportadas = OperacaoTelefonicaBO.GetLigacoesImportadasDicionario(this.OperacaoSelecionada.ID, App.Modelo, this.OperacaoSelecionada.EntidadesImportadas, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                    }

                    if (this.OperacaoSelecionada.EntidadesImportadas.Count >= 0 && this.OperacaoSelecionada.LigacoesImportadas.Count >= 0)
                    {
                        // Filtering assigns ItemsSource on grids, so it is marshalled to the UI
                        // thread. The grids then enumerate their lazy queries on that thread.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            FiltrarDadosImportadosDicionario(this.OperacaoSelecionada.EntidadesImportadas, this.OperacaoSelecionada.LigacoesImportadas);
                        }));
                    }
                });

                // After the await, the code resumes on the UI thread that raised the click, so the
                // progress bar can be closed directly.
                this.ucProgressBar.FinalizarProgresso();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
    }
}
