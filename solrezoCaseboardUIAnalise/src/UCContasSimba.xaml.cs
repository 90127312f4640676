/*
 * Summarizes bank accounts per bank and sends account owners to analysis tool windows.
 * CarregarListaDeContasPorBanco keeps the five lists it receives, links each account to a bank
 * through atendimento IDs, writes the counts onto each bank, and fills Bancos, the summary cards,
 * seven charts and the Contas grid. Selecting banks in either of two grids rebuilds the cards,
 * charts and account grid from the selection and copies the selection into the other grid, with
 * that grid's handler detached meanwhile. Right-click menus send the selected banks' or accounts'
 * owners to a tool after a license check and a prompt. The kept lists stay null until
 * CarregarListaDeContasPorBanco has run, so filtering and sending depend on it running first.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using MaterialDesignThemes.Wpf;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCContasSimba.xaml
    /// </summary>
    public partial class UCContasSimba : UserControl
    {
        /// <summary>
        /// Banks shown by the control, ordered by name when loaded. Each carries the counts and
        /// ResumoContas written by CarregarListaDeContasPorBanco.
        /// </summary>
        public ObservableCollection<BancoSimba> Bancos
        {
            get { return (ObservableCollection<BancoSimba>)GetValue(BancosProperty); }
            set { SetValue(BancosProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Bancos.  This enables animation, styling, binding, etc...
        private static readonly DependencyProperty BancosProperty =
            DependencyProperty.Register("Bancos", typeof(ObservableCollection<BancoSimba>), typeof(UCContasSimba), new PropertyMetadata(new ObservableCollection<BancoSimba>()));

        /// <summary>
        /// Accounts shown in the accounts grid. The collection is cleared and refilled rather than
        /// replaced, so anything bound to it keeps the same instance.
        /// </summary>
        public ObservableCollection<ContaSimba> Contas
        {
            get { return (ObservableCollection<ContaSimba>)GetValue(ContasProperty); }
            set { SetValue(ContasProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Contas.  This enables animation, styling, binding, etc...
        private static readonly DependencyProperty ContasProperty =
            DependencyProperty.Register("Contas", typeof(ObservableCollection<ContaSimba>), typeof(UCContasSimba), new PropertyMetadata(new ObservableCollection<ContaSimba>()));

        /// <summary>
        /// The next five lists hold the data of the last CarregarListaDeContasPorBanco call. They
        /// are read by filtering and by both send paths, and they are null before the first call.
        /// </summary>
        private List<AtendimentoSimba> ListaAtendimentos { get; set; }

        private List<BancoSimba> ListaBancos { get; set; }

        private List<ContaSimba> ListaContas { get; set; }

        private List<PessoaSimba> ListaPessoas { get; set; }

        private List<Titularidade> ListaTitularidades { get; set; }

        /// <summary>
        /// The metadata default of both dependency properties is a single collection shared by
        /// every instance, so each control assigns its own before InitializeComponent runs the
        /// XAML.
        /// </summary>
        public UCContasSimba()
        {
            Bancos = new ObservableCollection<BancoSimba>();
            Contas = new ObservableCollection<ContaSimba>();
            InitializeComponent();
        }

        #region MÉTODOS PÚBLICOS

        /// <summary>
        /// Entry point for loading data. It replaces the banks, computes each bank's totals from
        /// the accounts whose AtendimentoID belongs to one of that bank's atendimentos, then
        /// rebuilds the cards, charts and account grid from the full lists. The BancoSimba objects
        /// passed in are changed in place and then added to Bancos.
        /// </summary>
        public void CarregarListaDeContasPorBanco(
            List<BancoSimba> listaBancos,
            List<AtendimentoSimba> listaAtendimentos,
            List<ContaSimba> listaContas,
            List<PessoaSimba> listaPessoas,
            List<Titularidade> listaTitularidades)
        {
            Bancos.Clear();
            // The lists of each call are stored, so filtering and sending to tools read the same
            // data set that Bancos, the cards, the charts and the grid are built from.
            ListaAtendimentos = listaAtendimentos;
            ListaBancos = listaBancos;
            ListaContas = listaContas;
            ListaPessoas = listaPessoas;
            ListaTitularidades = listaTitularidades;

            // Example: a bank whose atendimentos have IDs 3 and 7, with accounts on AtendimentoID
            // 3 (Investigado), 7 (ComMovimentacao) and 9, gets TotalContas 2, ContasInvestigadas 1
            // and ContasComMovimentacao 1. The account on 9 belongs to another bank or to none.
            foreach (var banco in listaBancos.OrderBy(x => x.Nome))
            {
                // This query is deferred, so it runs again over listaAtendimentos for every
                // Contains call in the counts below.
                var atendimentosBanco = listaAtendimentos.Where(a => a.CodigoBanco == banco.CodigoBanco).Select(x => x.ID);
                banco.TotalContas = listaContas.Count(c => atendimentosBanco.Contains(c.AtendimentoID));
                banco.ContasInvestigadas = listaContas.Count(c => atendimentosBanco.Contains(c.AtendimentoID) && c.Investigado);
                banco.ContasComMovimentacao = listaContas.Count(c => atendimentosBanco.Contains(c.AtendimentoID) && c.ComMovimentacao);
                banco.ResumoContas = PrepararResumoDeContasDoBanco(atendimentosBanco, listaContas);
                Bancos.Add(banco);
            }

            // These receive listaBancos rather than Bancos. The counts are already on the same
            // objects, and each chart applies its own ordering.
            CarregarDadosEmCards(listaBancos);
            MontarGraficoContasPorBanco(listaBancos);
            MontarGraficoContasPorTipo(listaBancos);
            CarregarListaDeContas(listaContas);
        }

        #endregion

        #region MÉTODOS PRIVADOS

        /// <summary>
        /// Replaces the contents of Contas with the given accounts. An empty sequence leaves the
        /// grid empty.
        /// </summary>
        private void CarregarListaDeContas(IEnumerable<ContaSimba> listaContas)
        {
            Contas.Clear();
            foreach (var contaSimba in listaContas)
            {
                Contas.Add(contaSimba);
            }
        }

        /// <summary>
        /// Counts the bank's accounts by exact Tipo text. An account whose Tipo matches none of the
        /// four strings is counted in none of them, so the four counts can add up to less than
        /// TotalContas.
        /// </summary>
        private ResumoContas PrepararResumoDeContasDoBanco(IEnumerable<int> atendimentosBanco, List<ContaSimba> listaContas)
        {
            var resumoContas = new ResumoContas()
            {
                Corrente = listaContas.Count(c => atendimentosBanco.Contains(c.AtendimentoID) && c.Tipo == "CONTA CORRENTE"),
                Poupanca = listaContas.Count(c => atendimentosBanco.Contains(c.AtendimentoID) && c.Tipo == "POUPANÇA"),
                Investimento = listaContas.Count(c => atendimentosBanco.Contains(c.AtendimentoID) && c.Tipo == "INVESTIMENTO"),
                Outros = listaContas.Count(c => atendimentosBanco.Contains(c.AtendimentoID) && c.Tipo == "OUTROS")
            };

            return resumoContas;
        }

        /// <summary>
        /// Binds each per-type chart to the banks. X is the bank name, and Y is one ResumoContas
        /// field reached through a nested property path.
        /// </summary>
        private void MontarGraficoContasPorTipo(IEnumerable<BancoSimba> listaBancos)
        {
            chtCorrente.ItemsSource = listaBancos.OrderByDescending(b => b.ResumoContas.Corrente);
            chtCorrente.XBindingPath = "Nome";
            chtCorrente.YBindingPath = "ResumoContas.Corrente";

            chtPoupanca.ItemsSource = listaBancos.OrderByDescending(b => b.ResumoContas.Corrente);
            chtPoupanca.XBindingPath = "Nome";
            chtPoupanca.YBindingPath = "ResumoContas.Poupanca";

            chtInvestimento.ItemsSource = listaBancos.OrderByDescending(b => b.ResumoContas.Corrente);
            chtInvestimento.XBindingPath = "Nome";
            chtInvestimento.YBindingPath = "ResumoContas.Investimento";

            chtOutros.ItemsSource = listaBancos.OrderByDescending(b => b.ResumoContas.Corrente);
            chtOutros.XBindingPath = "Nome";
            chtOutros.YBindingPath = "ResumoContas.Outros";
        }

        /// <summary>
        /// Shows the summed totals of the given banks on the three cards. An empty selection shows
        /// "0" on each.
        /// </summary>
        private void CarregarDadosEmCards(IEnumerable<BancoSimba> bancosSelecionados)
        {
            ucCardContas.Valor = bancosSelecionados.Sum(b => b.TotalContas).ToString();
            ucCardInvestigados.Valor = bancosSelecionados.Sum(b => b.ContasInvestigadas).ToString();
            ucCardComMovimentacao.Valor = bancosSelecionados.Sum(b => b.ContasComMovimentacao).ToString();
        }

        /// <summary>
        /// All three charts use the same TotalContas ordering, so each bank sits at the same
        /// position in every chart.
        /// </summary>
        private void MontarGraficoContasPorBanco(IEnumerable<BancoSimba> listaBancos)
        {
            chtTotal.ItemsSource = listaBancos.OrderByDescending(b => b.TotalContas);
            chtTotal.XBindingPath = "Nome";
            chtTotal.YBindingPath = "TotalContas";

            chtComMovimentacao.ItemsSource = listaBancos.OrderByDescending(b => b.TotalContas);
            chtComMovimentacao.XBindingPath = "Nome";
            chtComMovimentacao.YBindingPath = "ContasComMovimentacao";

            chtInvestigadas.ItemsSource = listaBancos.OrderByDescending(b => b.TotalContas);
            chtInvestigadas.XBindingPath = "Nome";
            chtInvestigadas.YBindingPath = "ContasInvestigadas";
        }

        /// <summary>
        /// Shared by both selection handlers. It reads the banks selected in one grid, collects
        /// their accounts through each bank's IdsAtendimentos kept in ListaAtendimentos, and
        /// mirrors the selection into the other grid. Cards, charts and the account grid are then
        /// rebuilt for just those banks, using the counts stored at load time. With no banks
        /// selected, the cards show 0 and the charts and account grid are empty.
        /// </summary>
        private void FiltrarDadosDeContasPorBanco(SfDataGrid dataGridSelecao, SfDataGrid dataGridFiltrado)
        {
            // Deferred cast: it is enumerated again by every step below, so each step sees the
            // grid's current selection.
            var bancosSelecionados = dataGridSelecao.SelectedItems.Cast<BancoSimba>();
            // Banks are mapped to atendimentos by IdsAtendimentos here, while loading uses
            // CodigoBanco.
            var atendimentosBanco = ListaAtendimentos.Where(a => bancosSelecionados.SelectMany(b => b.IdsAtendimentos).Contains(a.ID)).Select(x => x.ID);
            var resultadoContas = ListaContas.Where(c => atendimentosBanco.Contains(c.AtendimentoID));

            // Clearing SelectedItem first, and then assigning a new collection, makes the other
            // grid's selection match this one exactly.
            dataGridFiltrado.SelectedItem = null;
            dataGridFiltrado.SelectedItems = new ObservableCollection<object>(bancosSelecionados);
            CarregarDadosEmCards(bancosSelecionados);
            MontarGraficoContasPorBanco(bancosSelecionados);
            MontarGraficoContasPorTipo(bancosSelecionados);
            CarregarListaDeContas(resultadoContas);
        }

        #endregion

        #region EVENTOS

        /// <summary>
        /// Selection handler of the bank grid. The per-type grid's handler is removed while its
        /// selection is set from here, so that change does not start a second filter in the other
        /// direction.
        /// </summary>
        private void dtDados_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            try
            {
                dtContasPorTipo.SelectionChanged -= dtContasPorTipo_SelectionChanged;
                FiltrarDadosDeContasPorBanco(sender as SfDataGrid, dtContasPorTipo);
                dtContasPorTipo.SelectionChanged += dtContasPorTipo_SelectionChanged;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Mirror of dtDados_SelectionChanged for the per-type grid. It detaches the bank grid's
        /// handler while it writes that grid's selection.
        /// </summary>
        private void dtContasPorTipo_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            try
            {
                dtContasPorBanco.SelectionChanged -= dtDados_SelectionChanged;
                FiltrarDadosDeContasPorBanco(sender as SfDataGrid, dtContasPorBanco);
                dtContasPorBanco.SelectionChanged += dtDados_SelectionChanged;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Mouse-wheel zoom on a chart, delegated to GraficoHelper. Any error is shown in a message
        /// box instead of escaping the event.
        /// </summary>
        private void chtGrafico_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                GraficoHelper.AplicarZoomNoGrafico(sender);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region CONTEXT MENU

        /// <summary>
        /// Sends the owners of every account in ListaContas, not only a selection, to the chosen
        /// tool. The steps match EnviarDadosSelecionadosParaFerramenta: license check, a
        /// Yes/No/Cancel prompt on including address and phone, one ownership item per person and
        /// account, conversion to entities and links, then the tool switch.
        /// </summary>
        internal void EnviarDadosParaFerramentas(Ferramenta ferramenta)
        {
            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(ferramenta, true))
            {
                return;
            }

            var resultadoStatus = CbMessageBox.Show(Lang.Message("Deseja_enviar_as_informacoes_de_Endereco_e_Telefone_dos_titulares_das_contas"),
                                                 Lang.Label("Simba"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);

            if (resultadoStatus == MessageBoxResult.Cancel)
            {
                return;
            }

            // Yes includes address and phone data and No leaves it out. Cancel has already
            // returned above.
            bool enviarDadosDeEnderecoETelefones = resultadoStatus == MessageBoxResult.Yes;
            var itensTitularidade = new List<ItemTitularidadeSimba>();

            // A person owns an account when a Titularidade has PessoaID equal to the person's
            // Documento and ContaID equal to the account's ID. Example: a person with
            // titularidades on accounts 1 and 2, where only account 1 is in ListaContas, yields
            // one item.
            foreach (PessoaSimba pessoa in ListaPessoas)
            {
                var titularidadesPessoa = ListaTitularidades.Where(t => t.PessoaID == pessoa.Documento);

                foreach (var conta in ListaContas.Where(c => titularidadesPessoa.Select(t => t.ContaID).Contains(c.ID)))
                {
                    // If one person has several titularidades on the same account, only the first
                    // one's TipoTitularidade is used.
                    var titularidade = titularidadesPessoa.FirstOrDefault(t => t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);
                    if (titularidade != null)
                    {
                        itensTitularidade.Add(new ItemTitularidadeSimba(pessoa, conta, titularidade.TipoTitularidade));
                    }
                }
            }

            // Converts ownership items into the entities and links the tools receive. The flag
            // decides whether address and phone data are included.
            var (listaEntidades, listaLigacoes) = ObjetoSimbaHelper.GetListaRelacoesTitularidades(itensTitularidade, enviarDadosDeEnderecoETelefones);

            // Any Ferramenta value not listed here leaves the method with no window opened.
            switch (ferramenta)
            {
                case Ferramenta.AnaliseDeVinculos:
                    var analiseDeVinculos = new AnaliseDeVinculos(listaEntidades, listaLigacoes);
                    analiseDeVinculos.Show();
                    break;
                case Ferramenta.Conjuntos:
                    // Check-in in the Conjuntos branch is done as the link-analysis tool.
                    const Ferramenta ferramentaCheckin = Ferramenta.AnaliseDeVinculos;
                    // Objects whose IdBanco is 0 are the ones this branch resolves or drops.
                    var entidadesSemBanco = listaEntidades.Where(ent => ent.IdBanco == 0).ToList();
                    var ligacoesSemBanco = listaLigacoes.Where(lig => lig.IdBanco == 0).ToList();
                    var realizaLoopObjetoSemBanco = entidadesSemBanco.Any() || ligacoesSemBanco.Any();

                    // Repeats the options dialog while objects with IdBanco 0 remain. Closing the
                    // dialog or choosing ignore ends the loop, and the leftovers are removed
                    // below. A dialog accepted with neither option checked is shown again.
                    while (realizaLoopObjetoSemBanco)
                    {
                        var opcoesObjetosSemIdBanco = new OpcoesDeCheckinOjetosSemIdBanco();
                        var result = opcoesObjetosSemIdBanco.ShowDialog();

                        if (result == false)
                        {
                            realizaLoopObjetoSemBanco = false;
                            continue;
                        }

                        if (opcoesObjetosSemIdBanco.rbIgnorarObjetosSemIdBanco.IsChecked == true)
                        {
                            realizaLoopObjetoSemBanco = false;

                            continue;
                        }

                        if (opcoesObjetosSemIdBanco.rbRealizarCheckin.IsChecked == true)
                        {
                            // If the user is not logged in, the method returns before anything is
                            // removed.
                            if (!App.VerificaSeUsuarioEstaLogado())
                            {
                                return;
                            }

                            // Check-in receives only the objects still at IdBanco 0. Its
                            // _ligacaoCheckin results are read after the modal dialog closes.
                            var checkin = new Checkin(entidadesSemBanco, ligacoesSemBanco, ferramentaCheckin);
                            checkin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            checkin.ShowDialog();

                            // After check-in, each link that matches a checked-in link by
                            // HashDiscriminadores copies its IdBanco. Entities are only checked
                            // again by the filter below.
                            foreach (var ligacao in listaLigacoes)
                            {
                                ligacao.IdBanco = checkin._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores)?.Ligacao.IdBanco ?? ligacao.IdBanco;
                            }

                            // Recomputed after check-in, so the loop ends once nothing with
                            // IdBanco 0 is left.
                            entidadesSemBanco = listaEntidades.Where(ent => ent.IdBanco == 0).ToList();
                            ligacoesSemBanco = listaLigacoes.Where(lig => lig.IdBanco == 0).ToList();
                            realizaLoopObjetoSemBanco = entidadesSemBanco.Any() || ligacoesSemBanco.Any();
                        }
                    }

                    // Whatever still has IdBanco 0 when the loop ends, after ignore, cancel or an
                    // unresolved check-in, is removed from the lists.
                    foreach (var entidade in entidadesSemBanco)
                    {
                        listaEntidades.Remove(entidade);
                    }

                    foreach (var ligacao in ligacoesSemBanco)
                    {
                        listaLigacoes.Remove(ligacao);
                    }

                    break;
                case Ferramenta.Mapa:
                    var mapaMain = new MapaMain(null, listaEntidades, listaLigacoes, "");
                    mapaMain.Show();
                    break;
                case Ferramenta.Grafico:
                    var graficoMain = new GraficoMain(listaEntidades, listaLigacoes);
                    graficoMain.Show();
                    break;
                case Ferramenta.PadroesTemporais:
                    var padroesTemporais = new PadroesTemporais(listaEntidades, listaLigacoes);
                    padroesTemporais.Show();
                    break;
            }
        }

        /// <summary>
        /// Builds the bank grid's context menu only when a bank is selected. A submenu holds one
        /// item per tool, and miEnviarDadosBancos reads the chosen tool back from the item's Tag.
        /// </summary>
        private void dtContasPorBanco_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dtContasPorBanco.SelectedItems.Count == 0)
                {
                    return;
                }
                // The menu takes the application resource style "MDContextMenu". If that resource
                // is missing, the cast yields null and no style is set.
                var contextMenu = new ContextMenu()
                {
                    Style = Application.Current.Resources["MDContextMenu"] as Style,
                };

                var menuEnviar = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), contextMenu, "Simba_Enviar_Analise_de_Vinculos", null);
                ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), menuEnviar, "AnaliseDeVinculos_Cor", miEnviarDadosBancos, Ferramenta.AnaliseDeVinculos);
                ContextMenuHelper.CriarItem(Lang.Label("Mapa"), menuEnviar, "Mapa_Cor", miEnviarDadosBancos, Ferramenta.Mapa);
                ContextMenuHelper.CriarItem(Lang.Label("Grafico"), menuEnviar, "Grafico_Cor", miEnviarDadosBancos, Ferramenta.Grafico);
                ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), menuEnviar, "Conjuntos_Cor", miEnviarDadosBancos, Ferramenta.Conjuntos);
                ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), menuEnviar, "PadroesTemporais_Cor", miEnviarDadosBancos, Ferramenta.PadroesTemporais);

                contextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same menu as the bank grid, but for the accounts grid. Each item calls
        /// miEnviarDadosContas, which sends only the selected accounts.
        /// </summary>
        private void dtContas_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dtContas.SelectedItems.Count == 0)
                {
                    return;
                }
                var contextMenu = new ContextMenu()
                {
                    Style = Application.Current.Resources["MDContextMenu"] as Style,
                };

                var menuEnviar = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), contextMenu, "Simba_Enviar_Analise_de_Vinculos", null);
                ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), menuEnviar, "AnaliseDeVinculos_Cor", miEnviarDadosContas, Ferramenta.AnaliseDeVinculos);
                ContextMenuHelper.CriarItem(Lang.Label("Mapa"), menuEnviar, "Mapa_Cor", miEnviarDadosContas, Ferramenta.Mapa);
                ContextMenuHelper.CriarItem(Lang.Label("Grafico"), menuEnviar, "Grafico_Cor", miEnviarDadosContas, Ferramenta.Grafico);
                ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), menuEnviar, "Conjuntos_Cor", miEnviarDadosContas, Ferramenta.Conjuntos);
                ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), menuEnviar, "PadroesTemporais_Cor", miEnviarDadosContas, Ferramenta.PadroesTemporais);

                contextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sends the accounts selected in dtContas to the tool stored in the clicked item's Tag.
        /// The catch rethrows, so errors propagate out of the handler and are not shown in the
        /// message box used elsewhere.
        /// </summary>
        private void miEnviarDadosContas(object sender, RoutedEventArgs e)
        {
            try
            {
                var menu = sender as MenuItem;
                if (menu == null)
                {
                    return;
                }

                // Cast to ContaSimba for each selected row, so the grid's items must be
                // ContaSimba.
                var contasSelecionadas = dtContas.SelectedItems.Cast<ContaSimba>();

                EnviarDadosSelecionadosParaFerramenta(contasSelecionadas, (Ferramenta)menu.Tag);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Expands the selected banks into their accounts, in the same way as
        /// FiltrarDadosDeContasPorBanco, and sends those accounts' owners to the tool in the item's
        /// Tag.
        /// </summary>
        private void miEnviarDadosBancos(object sender, RoutedEventArgs e)
        {
            try
            {
                var menu = sender as MenuItem;
                if (menu == null)
                {
                    return;
                }
                var bancosSelecionados = dtContasPorBanco.SelectedItems.Cast<BancoSimba>();
                var atendimentosBanco = ListaAtendimentos.Where(a => bancosSelecionados.SelectMany(b => b.IdsAtendimentos).Contains(a.ID)).Select(x => x.ID);
                var contasBancos = ListaContas.Where(c => atendimentosBanco.Contains(c.AtendimentoID));

                EnviarDadosSelecionadosParaFerramenta(contasBancos, (Ferramenta)menu.Tag);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sends the owners of the given accounts to a tool. Only people with a titularidade on one
        /// of those accounts produce items, so accounts with no titularidade add nothing.
        /// contasBancos may be a deferred query, and it is enumerated again for each person.
        /// </summary>
        private void EnviarDadosSelecionadosParaFerramenta(IEnumerable<ContaSimba> contasBancos, Ferramenta ferramenta)
        {
            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(ferramenta, true))
            {
                return;
            }

            var resultadoStatus = CbMessageBox.Show(Lang.Message("Deseja_enviar_as_informacoes_de_Endereco_e_Telefone_dos_titulares_das_contas"),
                                                 Lang.Label("Simba"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);

            if (resultadoStatus == MessageBoxResult.Cancel)
            {
                return;
            }

            // Yes includes address and phone, No excludes them. Cancel already returned.
            bool enviarDadosDeEnderecoETelefones = resultadoStatus == MessageBoxResult.Yes;
            var itensTitularidade = new List<ItemTitularidadeSimba>();

            // Loops over every person in ListaPessoas. A person listed twice produces duplicate
            // items.
            foreach (PessoaSimba pessoa in ListaPessoas)
            {
                var titularidadesPessoa = ListaTitularidades.Where(t => t.PessoaID == pessoa.Documento);

                foreach (var conta in contasBancos.Where(c => titularidadesPessoa.Select(t => t.ContaID).Contains(c.ID)))
                {
                    // When a person holds several titularidades on one account, the first one
                    // found decides TipoTitularidade.
                    var titularidade = titularidadesPessoa.FirstOrDefault(t => t.ContaID == conta.ID && t.PessoaID == pessoa.Documento);
                    if (titularidade != null)
                    {
                        itensTitularidade.Add(new ItemTitularidadeSimba(pessoa, conta, titularidade.TipoTitularidade));
                    }
                }
            }

            // The flag chosen in the prompt decides whether address and phone data go into the
            // entities and links.
            var (listaEntidades, listaLigacoes) = ObjetoSimbaHelper.GetListaRelacoesTitularidades(itensTitularidade, enviarDadosDeEnderecoETelefones);

            switch (ferramenta)
            {
                case Ferramenta.AnaliseDeVinculos:
                    var analiseDeVinculos = new AnaliseDeVinculos(listaEntidades, listaLigacoes);
                    analiseDeVinculos.Show();
                    break;
                case Ferramenta.Conjuntos:
                    // The check-in below runs as the link-analysis tool.
                    const Ferramenta ferramentaCheckin = Ferramenta.AnaliseDeVinculos;
                    var entidadesSemBanco = listaEntidades.Where(ent => ent.IdBanco == 0).ToList();
                    var ligacoesSemBanco = listaLigacoes.Where(lig => lig.IdBanco == 0).ToList();
                    var realizaLoopObjetoSemBanco = entidadesSemBanco.Any() || ligacoesSemBanco.Any();

                    // Loops until no object with IdBanco 0 is left, or until the user cancels or
                    // ignores. Neither option checked on an accepted dialog shows it again.
                    while (realizaLoopObjetoSemBanco)
                    {
                        var opcoesObjetosSemIdBanco = new OpcoesDeCheckinOjetosSemIdBanco();
                        var result = opcoesObjetosSemIdBanco.ShowDialog();

                        if (result == false)
                        {
                            realizaLoopObjetoSemBanco = false;
                            continue;
                        }

                        if (opcoesObjetosSemIdBanco.rbIgnorarObjetosSemIdBanco.IsChecked == true)
                        {
                            realizaLoopObjetoSemBanco = false;

                            continue;
                        }

                        if (opcoesObjetosSemIdBanco.rbRealizarCheckin.IsChecked == true)
                        {
                            // Not being logged in ends the method with both lists unchanged.
                            if (!App.VerificaSeUsuarioEstaLogado())
                            {
                                return;
                            }

                            // Only the unresolved entities and links go to check-in, and its modal
                            // result is read once it closes.
                            var checkin = new Checkin(entidadesSemBanco, ligacoesSemBanco, ferramentaCheckin);
                            checkin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            checkin.ShowDialog();

                            // Links are matched to the check-in result by HashDiscriminadores, and
                            // each matched one takes the IdBanco found there.
                            foreach (var ligacao in listaLigacoes)
                            {
                                ligacao.IdBanco = checkin._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores)?.Ligacao.IdBanco ?? ligacao.IdBanco;
                            }

                            // Entities and links are filtered again after check-in. Whatever still
                            // has IdBanco 0 keeps the loop going.
                            entidadesSemBanco = listaEntidades.Where(ent => ent.IdBanco == 0).ToList();
                            ligacoesSemBanco = listaLigacoes.Where(lig => lig.IdBanco == 0).ToList();
                            realizaLoopObjetoSemBanco = entidadesSemBanco.Any() || ligacoesSemBanco.Any();
                        }
                    }

                    // Objects left at IdBanco 0, after ignore, cancel or an incomplete check-in,
                    // are removed from both lists.
                    foreach (var entidade in entidadesSemBanco)
                    {
                        listaEntidades.Remove(entidade);
                    }

                    foreach (var ligacao in ligacoesSemBanco)
                    {
                        listaLigacoes.Remove(ligacao);
                    }

                    break;
                case Ferramenta.Mapa:
                    var mapaMain = new MapaMain(null, listaEntidades, listaLigacoes, "");
                    mapaMain.Show();
                    break;
                case Ferramenta.Grafico:
                    var graficoMain = new GraficoMain(listaEntidades, listaLigacoes);
                    graficoMain.Show();
                    break;
                case Ferramenta.PadroesTemporais:
                    var padroesTemporais = new PadroesTemporais(listaEntidades, listaLigacoes);
                    padroesTemporais.Show();
                    break;
            }
        }

        #endregion
    }
}
