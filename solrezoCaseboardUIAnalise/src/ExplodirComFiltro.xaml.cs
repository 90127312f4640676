/*
 * Shows a dialog where the user picks which entity types, link types, data sources and conditions
 * an explode operation will use, and hands the choice back to the caller through public lists. On
 * Loaded it fills the entity and link trees from App.Modelo, builds a data-source tree under five
 * headers, and binds the conditions grid to App.CondicoesExplodir. As boxes are ticked, the
 * data-source handlers write the choice straight into shared App state, and Cancel does not undo
 * those writes. The Explodir button checks the selection, fills the filter lists, sets Continuar
 * and closes; Cancel reloads the stored conditions and sets DialogResult to false.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for ExplodirComFiltro.xaml
    /// </summary>
    public partial class ExplodirComFiltro : ChromelessWindow
    {
        /// <summary>
        /// Set to true only when the Explodir click passes both checks and closes the window. The
        /// caller reads it to decide whether to run the explode.
        /// </summary>
        public bool Continuar { get; set; }
        /// <summary>
        /// Filled on each successful Explodir click with the NomeTabelaBanco of every entity row
        /// still selected. It is cleared first, so it never carries names over from an earlier
        /// click.
        /// </summary>
        public List<string> EntidadesFiltradas { get; set; } = new List<string>();
        /// <summary>
        /// Filled like EntidadesFiltradas, but with the NomeTabelaBanco of each selected link row.
        /// </summary>
        public List<string> LigacoesFiltradas { get; set; } = new List<string>();
        /// <summary>
        /// This list and the four below hold the content text of the checked boxes under the
        /// matching data-source header, gathered on the Explodir click.
        /// </summary>
        public List<string> BasesCaseboardFiltradas { get; set; } = new List<string>();
        public List<string> BasesIntegradasFiltradas { get; set; } = new List<string>();
        public List<string> BancosTemporariosFiltrados { get; set; } = new List<string>();
        public List<string> ColabFiltrados { get; set; } = new List<string>();
        public List<string> EnriquecimentosDeDadosFiltrados { get; set; } = new List<string>();

        public ExplodirComFiltro()
        {
            InitializeComponent();
        }

        #region Métodos

        /// <summary>
        /// Adds one row per entity model, sorted by display name, and every row starts selected.
        /// The logged user's ID is passed as null when no user is set, and the first icon is null
        /// when the model has none. Rows are appended without clearing, so a second call adds a
        /// second full set. Nothing is added when App.Modelo.Entidades is null.
        /// </summary>
        public void CarregarEntidades()
        {
            if (App.Modelo.Entidades != null)
            {
                foreach (EntidadeModelo entidadeModelo in App.Modelo.Entidades.OrderBy(obj => obj.NomeExibicao))
                {
                    EntidadeSelecionadaExpandir entidadeSelecionada = new EntidadeSelecionadaExpandir() { Selecionado = true, Entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault()) };

                    tviEntidades.Items.Add(entidadeSelecionada);
                }

                tviEntidades.IsExpanded = true;
            }
        }

        /// <summary>
        /// Works like CarregarEntidades for link models: it sorts by display name, starts every row
        /// selected and appends without clearing.
        /// </summary>
        public void CarregarLigacoes()
        {
            if (App.Modelo.Ligacoes != null)
            {
                foreach (LigacaoModelo ligacaoModelo in App.Modelo.Ligacoes.OrderBy(lig => lig.NomeExibicao))
                {
                    LigacaoSelecionadaExpandir ligacaoSelecionada = new LigacaoSelecionadaExpandir() { Selecionado = true, Ligacao = new Ligacao(ligacaoModelo, null, null, App.UsuarioLogado?.UsuarioID) };

                    tviLigacoes.Items.Add(ligacaoSelecionada);
                }

                tviLigacoes.IsExpanded = true;
            }
        }

        /// <summary>
        /// The calls run in this order, so the five headers appear in the tree in the same order.
        /// </summary>
        private void CarregarTreeViewFontesDeDados()
        {
            AdicionarConexaoCaseboard();

            AdicionarConexoesBasesIntegradas();

            AdicionarConexaoBancosTemporarios();

            AdicionarConexaoInteligenciaCompartilhada();

            AdicionarEnriquecimentosDeDados();
        }

        /// <summary>
        /// Adds a single checkbox whose starting state comes from App.PesquisarBaseCaseboard. It is
        /// labelled with the model name, or a fixed fallback label when the name is null or empty.
        /// </summary>
        private void AdicionarConexaoCaseboard()
        {
            TreeViewItem tviBaseCaseboard = new TreeViewItem
            {
                Header = new UCTreeViewItem($"{Lang.Label("Base_de_Inteligencia")}", "PesquisaVisual_Cor"),
                IsExpanded = true,
                Tag = Ferramenta.BancoDeInteligencia
            };

            tvConexoes.Items.Add(tviBaseCaseboard);

            UCTreeViewItemCheckBox tvicbBase;

            if (!string.IsNullOrEmpty(App.Modelo.Nome))
            {
                tvicbBase = new UCTreeViewItemCheckBox(App.Modelo.Nome, App.PesquisarBaseCaseboard, null);

            }
            else
            {
                tvicbBase = new UCTreeViewItemCheckBox("Caseboard", App.PesquisarBaseCaseboard, null);

            }

            // One handler is wired to both Checked and Unchecked. It reads IsChecked to tell which
            // event fired.
            tvicbBase.ckSelecionar.Checked += CkSelecionarConexaoCaseboard_Checked;
            tvicbBase.ckSelecionar.Unchecked += CkSelecionarConexaoCaseboard_Checked;

            tviBaseCaseboard.Items.Add(tvicbBase);
        }

        /// <summary>
        /// Merges the bases returned by the server with App.ConexoesBasesIntegradas, so a selection
        /// made in an earlier session survives. An entry the server returns is appended and shown.
        /// A stored entry the server no longer returns is dropped. Example: the stored list is [X,
        /// A] and the server returns only A. The first loop keeps A's selection, removes the old A
        /// and appends the new one, giving [X, A']. The cleanup loop then removes X and leaves
        /// [A'].
        /// </summary>
        private void AdicionarConexoesBasesIntegradas()
        {
            TreeViewItem tviBasesIntegradas = new TreeViewItem
            {
                Header = new UCTreeViewItem($"{Lang.Label("Bases_Integradas")}", "PesquisaVisual_BasesIntegradas_Cor"),
                IsExpanded = true,
                Tag = Ferramenta.BasesIntegradas
            };

            tvConexoes.Items.Add(tviBasesIntegradas);

            List<ArquivoCaseboard> basesIntegradas = BasesIntegradasBO.GetBasesIntegradasDoUsuario(App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise);
            foreach (ArquivoCaseboard baseIntegrada in basesIntegradas)
            {
                // Entries are matched by ID. The stored entry gives only its selection flag; the
                // freshly fetched object replaces it in the list.
                ArquivoCaseboard backup = App.ConexoesBasesIntegradas.FirstOrDefault(con => con.ID == baseIntegrada.ID);
                if (backup == null)
                {
                    // A base not seen before starts unselected.
                    baseIntegrada.SelecionadoSessaoCaseboard = false;
                    App.ConexoesBasesIntegradas.Add(baseIntegrada);
                }
                else
                {
                    baseIntegrada.SelecionadoSessaoCaseboard = backup.SelecionadoSessaoCaseboard;
                    App.ConexoesBasesIntegradas.Remove(backup);
                    App.ConexoesBasesIntegradas.Add(baseIntegrada); //adiciona novamente para deixar na mesma ordem da tela
                }

                UCTreeViewItemCheckBox tviBaseIntegrada = new UCTreeViewItemCheckBox(baseIntegrada.NomeArquivo, baseIntegrada.SelecionadoSessaoCaseboard, baseIntegrada.ID);
                tviBaseIntegrada.ckSelecionar.Checked += CkSelecionarConexaoBaseIntegrada_Checked;
                tviBaseIntegrada.ckSelecionar.Unchecked += CkSelecionarConexaoBaseIntegrada_Checked;

                tviBasesIntegradas.Items.Add(tviBaseIntegrada);
            }

            // Public searches go through the same merge. An ID that was also returned in the
            // private list finds the entry the first loop just added, replaces it and keeps one
            // list entry, yet still gets a second checkbox.
            List<ArquivoCaseboard> buscasPublicas = BasesIntegradasBO.GetBuscasVisuaisBasesIntegradasPublicas(App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise);
            foreach (ArquivoCaseboard baseIntegrada in buscasPublicas)
            {
                ArquivoCaseboard backup = App.ConexoesBasesIntegradas.FirstOrDefault(con => con.ID == baseIntegrada.ID);
                if (backup == null)
                {
                    baseIntegrada.SelecionadoSessaoCaseboard = false;
                    App.ConexoesBasesIntegradas.Add(baseIntegrada);
                }
                else
                {
                    baseIntegrada.SelecionadoSessaoCaseboard = backup.SelecionadoSessaoCaseboard;
                    App.ConexoesBasesIntegradas.Remove(backup);
                    App.ConexoesBasesIntegradas.Add(baseIntegrada); //adiciona novamente para deixar na mesma ordem da tela
                }

                UCTreeViewItemCheckBox tviBaseIntegrada = new UCTreeViewItemCheckBox(baseIntegrada.NomeArquivo, baseIntegrada.SelecionadoSessaoCaseboard, baseIntegrada.ID);
                tviBaseIntegrada.ckSelecionar.Checked += CkSelecionarConexaoBaseIntegrada_Checked;
                tviBaseIntegrada.ckSelecionar.Unchecked += CkSelecionarConexaoBaseIntegrada_Checked;

                tviBasesIntegradas.Items.Add(tviBaseIntegrada);
            }

            // Removes stale entries in place. After a RemoveAt, i is decremented so the element
            // that shifted into slot i is checked next. Example: in [A, B, C] with B stale, B is
            // removed at i = 1, i drops to 0, the loop moves i back to 1 and checks C.
            for (int i = 0; i < App.ConexoesBasesIntegradas.Count; i++)
            {
                if (basesIntegradas.FirstOrDefault(con => con.ID == App.ConexoesBasesIntegradas[i].ID) == null
                    && buscasPublicas.FirstOrDefault(con => con.ID == App.ConexoesBasesIntegradas[i].ID) == null)
                {
                    App.ConexoesBasesIntegradas.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Only entries marked Valido are shown. An entry whose file no longer exists on disk is
        /// removed from the configuration instead of being shown.
        /// </summary>
        private void AdicionarConexaoBancosTemporarios()
        {
            TreeViewItem tviBancoTemporario = new TreeViewItem
            {
                Header = new UCTreeViewItem($"{Lang.Label("Bancos_Temporarios")}", "BancoTemporario_Cor"),
                IsExpanded = true,
                Tag = Ferramenta.BancoTemporario
            };

            tvConexoes.Items.Add(tviBancoTemporario);

            bool alterarArrayConfig = false;
            // ToList takes a snapshot, so removing entries from BancosTemporarios inside the loop
            // does not disturb the enumeration.
            var convert = App.ConfiguracaoCaseboard.BancosTemporarios.Where(x => x.Valido).ToList();

            foreach (BancoTemporario bancoTemporario in convert)
            {
                if (!File.Exists(bancoTemporario.Path))
                {
                    App.ConfiguracaoCaseboard.BancosTemporarios.Remove(bancoTemporario);
                    alterarArrayConfig = true;
                    continue;
                }

                UCTreeViewItemCheckBox tvicbBanco = new UCTreeViewItemCheckBox(bancoTemporario.Nome, bancoTemporario.SelecionadoSessaoCaseboard, bancoTemporario.ID);
                tvicbBanco.ckSelecionar.Checked += CkSelecionarConexaoBancoTemporario_Checked;
                tvicbBanco.ckSelecionar.Unchecked += CkSelecionarConexaoBancoTemporario_Checked;

                tviBancoTemporario.Items.Add(tvicbBanco);
            }

            // The configuration file is written at most once, and only when a missing file caused
            // a removal.
            if (alterarArrayConfig)
                App.SalvarArquivoConfiguracao();
        }

        /// <summary>
        /// Adds only the header and no child checkboxes, so the Explodir click finds nothing under
        /// this header and ColabFiltrados stays empty.
        /// </summary>
        private void AdicionarConexaoInteligenciaCompartilhada()
        {
            TreeViewItem tviBaseDeInteligenciaCompartilhada = new TreeViewItem
            {
                Header = new UCTreeViewItem($"{Lang.Label("Inteligencia_Compartilhada")}", "BaseDeInteligenciaCompartilhada_Cor"),
                IsExpanded = true,
                Tag = Ferramenta.Colab
            };

            tvConexoes.Items.Add(tviBaseDeInteligenciaCompartilhada);
        }

        private void AdicionarEnriquecimentosDeDados()
        {
            TreeViewItem tviEnriquecimentoDeDados = new TreeViewItem
            {
                Header = new UCTreeViewItem($"{Lang.Label("Enriquecimento_de_Dados")}", "EnriquecimentoDeDados_Cor"),
                IsExpanded = true,
                Tag = Ferramenta.BancoDeInteligencia
            };

            tvConexoes.Items.Add(tviEnriquecimentoDeDados);

            // Sorts by the underlying value of the Servico enum. The enum value is both the label
            // text and the tag that the handler casts back to match the credential.
            foreach (CredencialED credencial in App.ConfiguracaoCaseboard.CredenciaisED.OrderBy(cre => cre.Servico))
            {
                UCTreeViewItemCheckBox tviIntegracao = new UCTreeViewItemCheckBox(credencial.Servico.ToString(), credencial.SelecionadoSessaoCaseboard, credencial.Servico);
                tviIntegracao.ckSelecionar.Checked += CkSelecionarEnriquecimentoDeDados_Checked;
                tviIntegracao.ckSelecionar.Unchecked += CkSelecionarEnriquecimentoDeDados_Checked;

                tviEnriquecimentoDeDados.Items.Add(tviIntegracao);
            }
        }

        /// <summary>
        /// Matches by model Nome, not by reference. Each condition for the same entity or link type
        /// is pointed at the given instance. When the types differ (entity against link), no branch
        /// matches and the condition is left unchanged.
        /// </summary>
        private void CorrigirObjetoDasCondicoes(Objeto objeto)
        {
            //Pega o objeto das entidades/ligações para vincular o objeto das condições e assim alterar o mesmo valor das condições na outra janela
            foreach (PesquisaVisualCondicao condicao in App.CondicoesExplodir)
            {
                if (objeto is Entidade && condicao.Objeto is Entidade)
                {
                    if (((Entidade)condicao.Objeto).EntidadeModelo.Nome == ((Entidade)objeto).EntidadeModelo.Nome)
                        condicao.Objeto = objeto;
                }
                else
                {
                    if (objeto is Ligacao && condicao.Objeto is Ligacao &&
                        ((Ligacao)condicao.Objeto).LigacaoModelo.Nome == ((Ligacao)objeto).LigacaoModelo.Nome)
                        condicao.Objeto = objeto;
                }
            }
        }

        #endregion

        /// <summary>
        /// Saves the conditions before any check, so they stay saved even when the click stops on a
        /// warning. Only the Cancel button reloads the stored file.
        /// </summary>
        private void btnExplodir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.SalvarCondicoesExplodir();

                #region Entidades
                // Rebuilt from the rows' Selecionado flags on every click. OfType skips any item
                // that is not a selection wrapper.
                EntidadesFiltradas.Clear();
                IEnumerable<EntidadeSelecionadaExpandir> entidadesSelecionadas = tviEntidades.Items.OfType<EntidadeSelecionadaExpandir>();
                foreach (EntidadeSelecionadaExpandir entidade in entidadesSelecionadas)
                {
                    if (entidade.Selecionado)
                        EntidadesFiltradas.Add(entidade.Entidade.EntidadeModelo.NomeTabelaBanco);
                }
                #endregion

                #region Ligacoes
                LigacoesFiltradas.Clear();
                IEnumerable<LigacaoSelecionadaExpandir> ligacoesSelecionadas = tviLigacoes.Items.OfType<LigacaoSelecionadaExpandir>();
                foreach (LigacaoSelecionadaExpandir ligacao in ligacoesSelecionadas)
                {
                    if (ligacao.Selecionado)
                        LigacoesFiltradas.Add(ligacao.Ligacao.LigacaoModelo.NomeTabelaBanco);
                }
                #endregion

                // Both an entity and a link are required. The window stays open with Continuar
                // false, so the user can correct the choice.
                if (!EntidadesFiltradas.Any() || !LigacoesFiltradas.Any())
                {
                    CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_uma_entidade_e_uma_ligacao_para_explodir"), Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    Continuar = false;
                    return;
                }

                #region Fontes de dados
                BasesCaseboardFiltradas.Clear();
                BasesIntegradasFiltradas.Clear();
                BancosTemporariosFiltrados.Clear();
                ColabFiltrados.Clear();
                EnriquecimentosDeDadosFiltrados.Clear();
                // Each section is identified by comparing its header text with the same Lang.Label
                // key used when the header was built, so both places must use the same key. A
                // header that matches no key is ignored.
                foreach (TreeViewItem item in tvConexoes.Items)
                {
                    if (((UCTreeViewItem)item.Header).tbTexto.Text == Lang.Label("Base_de_Inteligencia"))
                    {
                        foreach (var check in item.Items.OfType<UCTreeViewItemCheckBox>())
                        {
                            // IsChecked is a nullable bool. Comparing with true counts an
                            // indeterminate box as unchecked.
                            if (check.ckSelecionar.IsChecked == true)
                                BasesCaseboardFiltradas.Add(check.ckSelecionar.Content.ToString());
                        }
                    }
                    else if (((UCTreeViewItem)item.Header).tbTexto.Text == Lang.Label("Bases_Integradas"))
                    {
                        foreach (var check in item.Items.OfType<UCTreeViewItemCheckBox>())
                        {
                            if (check.ckSelecionar.IsChecked == true)
                                BasesIntegradasFiltradas.Add(check.ckSelecionar.Content.ToString());
                        }
                    }
                    else if (((UCTreeViewItem)item.Header).tbTexto.Text == Lang.Label("Bancos_Temporarios"))
                    {
                        foreach (var check in item.Items.OfType<UCTreeViewItemCheckBox>())
                        {
                            if (check.ckSelecionar.IsChecked == true)
                                BancosTemporariosFiltrados.Add(check.ckSelecionar.Content.ToString());
                        }
                    }
                    else if (((UCTreeViewItem)item.Header).tbTexto.Text == Lang.Label("Inteligencia_Compartilhada"))
                    {
                        foreach (var check in item.Items.OfType<UCTreeViewItemCheckBox>())
                        {
                            if (check.ckSelecionar.IsChecked == true)
                                ColabFiltrados.Add(check.ckSelecionar.Content.ToString());
                        }
                    }
                    else if (((UCTreeViewItem)item.Header).tbTexto.Text == Lang.Label("Enriquecimento_de_Dados"))
                    {
                        foreach (var check in item.Items.OfType<UCTreeViewItemCheckBox>())
                        {
                            if (check.ckSelecionar.IsChecked == true)
                                EnriquecimentosDeDadosFiltrados.Add(check.ckSelecionar.Content.ToString());
                        }
                    }
                }
                #endregion

                // At least one source across all five groups is required. Example: with only one
                // temporary database checked, the check passes.
                if (!BasesCaseboardFiltradas.Any() && !BasesIntegradasFiltradas.Any() && !BancosTemporariosFiltrados.Any() && !ColabFiltrados.Any() && !EnriquecimentosDeDadosFiltrados.Any())
                {
                    CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_uma_fonte_de_dados"), Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    Continuar = false;
                    return;
                }

                Continuar = true;
                // Closing here does not set DialogResult, so the caller is expected to read
                // Continuar instead.
                Close();
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Undoes condition edits made in this window. Data-source selections already
                // written to App state by the checkbox handlers are not reverted here.
                App.CarregarArquivoCondicoesExplodir(); //Se cancelar, restaura as condições de antes
                // Setting DialogResult closes a window opened with ShowDialog, and ShowDialog then
                // returns false.
                DialogResult = false;
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The menu item's Tag carries the entity or link the new condition is for.
        /// </summary>
        private void MiAdicionarCondicao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Conditions are relinked before the parameters window opens, so its edits affect
                // the same instance the conditions point to.
                CorrigirObjetoDasCondicoes(((MenuItem)sender).Tag as Objeto);
                Window janela = new PesquisaVisualParametros(((MenuItem)sender).Tag as Objeto, App.CondicoesExplodir);
                janela.Owner = this;
                janela.ShowDialog();

                // Setting the source to null first makes the grid rebuild its rows. Assigning the
                // same collection instance again would not change the property, so the grid would
                // not refresh.
                dgVisualizarCondicoes.ItemsSource = null;
                dgVisualizarCondicoes.ItemsSource = App.CondicoesExplodir;
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, MessageBoxImagem.Erro);
            }
        }

        #region Caseboard

        /// <summary>
        /// Mirrors the box state into App.PesquisarBaseCaseboard. That value also sets the box's
        /// starting state the next time the tree is built.
        /// </summary>
        private void CkSelecionarConexaoCaseboard_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (((CheckBox)sender).IsChecked == true)
                {
                    App.PesquisarBaseCaseboard = true;
                }
                else
                {
                    App.PesquisarBaseCaseboard = false;
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region BasesIntegradas

        private void CkSelecionarConexaoBaseIntegrada_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Expects the sender's Parent to be the tree item and its Tag to hold the base ID
                // as an int. A failed cast or a missing match ends in the catch block and is shown
                // as an error message.
                UCTreeViewItemCheckBox tviBaseIntegrada = ((CheckBox)sender).Parent as UCTreeViewItemCheckBox;

                // The stored entry is updated rather than the checkbox, so
                // AdicionarConexoesBasesIntegradas can restore this choice the next time the
                // dialog opens.
                ArquivoCaseboard baseIntegrada = App.ConexoesBasesIntegradas.FirstOrDefault(con => con.ID == (int)tviBaseIntegrada.Tag);
                if (tviBaseIntegrada.ckSelecionar.IsChecked == true)
                {
                    baseIntegrada.SelecionadoSessaoCaseboard = true;
                }
                else
                {
                    baseIntegrada.SelecionadoSessaoCaseboard = false;
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region Banco Temporarios

        private void CkSelecionarConexaoBancoTemporario_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                UCTreeViewItemCheckBox tviBancoTemporario = ((CheckBox)sender).Parent as UCTreeViewItemCheckBox;

                // Writes the flag onto the configuration entry with the same ID, which becomes the
                // starting state the next time the tree is built. The configuration file is not
                // saved here.
                BancoTemporario bancoTemporario = App.ConfiguracaoCaseboard.BancosTemporarios.FirstOrDefault(ban => ban.ID == (int)tviBancoTemporario.Tag);
                if (tviBancoTemporario.ckSelecionar.IsChecked == true)
                {
                    bancoTemporario.SelecionadoSessaoCaseboard = true;
                }
                else
                {
                    bancoTemporario.SelecionadoSessaoCaseboard = false;
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region Enriquecimento de Dados

        private void CkSelecionarEnriquecimentoDeDados_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                UCTreeViewItemCheckBox tviEnriquecimentoDeDados = ((CheckBox)sender).Parent as UCTreeViewItemCheckBox;

                // The tag is cast back to ServicosED and matched against Servico. If no credential
                // has that service, the null dereference below is caught and shown as an error.
                CredencialED credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(cre => cre.Servico == (ServicosED)tviEnriquecimentoDeDados.Tag);
                if (((CheckBox)sender).IsChecked == true)
                {
                    credencial.SelecionadoSessaoCaseboard = true;
                }
                else
                {
                    credencial.SelecionadoSessaoCaseboard = false;
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion

        /// <summary>
        /// Sets Selecionado on every entity row. IsChecked.Value throws when the box is
        /// indeterminate, and that ends in the catch message.
        /// </summary>
        private void cbTodasEntidades_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                IEnumerable<EntidadeSelecionadaExpandir> entidadesSelecionadas = tviEntidades.Items.OfType<EntidadeSelecionadaExpandir>();
                foreach (EntidadeSelecionadaExpandir entidade in entidadesSelecionadas)
                {
                    entidade.Selecionado = cbTodasEntidades.IsChecked.Value;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The header box of the conditions grid selects or unselects every explode condition.
        /// </summary>
        private void cbTodasCondicoes_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Every condition gets the same flag, and an indeterminate box counts as false.
                // The grid is then rebound to show the new values.
                foreach (PesquisaVisualCondicao condicao in App.CondicoesExplodir)
                {
                    condicao.Selecionado = cbTodasCondicoes.IsChecked == true;
                }
                dgVisualizarCondicoes.ItemsSource = null;
                dgVisualizarCondicoes.ItemsSource = App.CondicoesExplodir;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same as cbTodasEntidades_Checked, but for the link rows.
        /// </summary>
        private void cbTodasLigacoes_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                IEnumerable<LigacaoSelecionadaExpandir> ligacoesSelecionadas = tviLigacoes.Items.OfType<LigacaoSelecionadaExpandir>();
                foreach (LigacaoSelecionadaExpandir ligacao in ligacoesSelecionadas)
                {
                    ligacao.Selecionado = cbTodasLigacoes.IsChecked.Value;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Setting IsChecked on each child box raises that box's own Checked or Unchecked handler
        /// when its state changes, so App state is updated through those handlers. Setting null
        /// raises Indeterminate instead, which has no handler wired here.
        /// </summary>
        private void cbTodasFontesDeDados_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (TreeViewItem item in tvConexoes.Items)
                {
                    foreach (var check in item.Items.OfType<UCTreeViewItemCheckBox>())
                    {
                        check.ckSelecionar.IsChecked = cbTodasFontesDeDados.IsChecked;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the parameters window for the clicked condition's object without first calling
        /// CorrigirObjetoDasCondicoes, unlike the menu path.
        /// </summary>
        private void dgVisualizarCondicoes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A double-click that leaves no row selected returns without opening anything.
                PesquisaVisualCondicao obj = (PesquisaVisualCondicao)dgVisualizarCondicoes.SelectedItem;
                if (obj == null)
                    return;

                Window janela = new PesquisaVisualParametros(obj.Objeto as Objeto, App.CondicoesExplodir);
                janela.Owner = this;
                janela.ShowDialog();

                dgVisualizarCondicoes.ItemsSource = null;
                dgVisualizarCondicoes.ItemsSource = App.CondicoesExplodir;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The change is applied to the row bound to the checkbox that raised the event.
                PesquisaVisualCondicao condicao = (sender as FrameworkElement)?.DataContext as PesquisaVisualCondicao;
                if (condicao != null)
                {
                    condicao.Selecionado = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The counterpart of CheckBox_Checked. It clears Selecionado on the row bound to the
        /// sending checkbox, and does nothing when that row is not a condition.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                PesquisaVisualCondicao condicao = (sender as FrameworkElement)?.DataContext as PesquisaVisualCondicao;
                if (condicao != null)
                {
                    condicao.Selecionado = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Filling the trees here rather than in the constructor means they are built only when the
        /// window is shown.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                CarregarEntidades();
                CarregarLigacoes();
                CarregarTreeViewFontesDeDados();

                if (dgVisualizarCondicoes != null)
                {
                    var condicoesSelecionadas = App.CondicoesExplodir;
                    // All selected counts as true when the list is empty, because 0 equals 0, so
                    // the header box also starts checked for an empty list.
                    if (condicoesSelecionadas.Count(con => con.Selecionado) == condicoesSelecionadas.Count)
                    {
                        // The handlers are detached so that setting IsChecked only updates the
                        // box's look. Otherwise cbTodasCondicoes_Checked would rewrite every
                        // Selecionado and rebind the grid.
                        cbTodasCondicoes.Checked -= cbTodasCondicoes_Checked;
                        cbTodasCondicoes.Unchecked -= cbTodasCondicoes_Checked;

                        cbTodasCondicoes.IsChecked = true;

                        cbTodasCondicoes.Checked += cbTodasCondicoes_Checked;
                        cbTodasCondicoes.Unchecked += cbTodasCondicoes_Checked;
                    }

                    dgVisualizarCondicoes.ItemsSource = null;
                    dgVisualizarCondicoes.ItemsSource = App.CondicoesExplodir;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
