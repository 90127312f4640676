/*
 * Lets the user pick, for each entity and link in the loaded model, which date-time, date or time
 * attribute to use, and saves those choices to the application configuration. On load, the tree is
 * filled from App.Modelo and the saved DataHoraMapa entries whose names still exist are copied
 * into a working list. Selecting a tree node rebuilds three radio button panels from that node's
 * attributes and pre-checks the ones recorded in the working list. Checking a radio button updates
 * or creates the node's entry in the working list. Confirmar replaces the saved list with the
 * working list and persists it, Cancelar discards the working list, and Limpar clears and persists
 * both at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ConfiguracaoDataHora : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Root node grouping all entities; its header is set in ChromelessWindow_Loaded, and
        /// PopularTreeview adds one child per entity.
        /// </summary>
        public TreeViewItem TviEntidade { get; set; } = new TreeViewItem();
        /// <summary>
        /// Root node grouping all links, including the generic link added last by PopularTreeview.
        /// </summary>
        public TreeViewItem TviLigacao{ get; set; } = new TreeViewItem();
        /// <summary>
        /// The entity whose attributes are shown. The selection handlers keep at most one of this
        /// field and ligacaoSelecionada non-null, and lookups in the working list use whichever is
        /// set.
        /// </summary>
        private EntidadeModelo entidadeSelecionada;
        private LigacaoModelo ligacaoSelecionada;
        /// <summary>
        /// Working copy of the configuration that radio button clicks edit. It holds copies made by
        /// CopiarConfiguracao, so the saved DataHoraMapa is untouched until
        /// AplicarConfiguracaoDataHoraNoModelo runs.
        /// </summary>
        private List<ConfiguracaoDataHoraMapa> configuracaoTemporariaDataHora = new List<ConfiguracaoDataHoraMapa>();
      
        public ConfiguracaoDataHora()
        {
            InitializeComponent();
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {

            // The root headers are built here rather than in the property initializers, so the
            // labels come from Lang when the window loads.
            TviEntidade.Header = new UCTreeViewItem(Lang.Label("Entidades"), "EntidadeAmarelo");
            TviLigacao.Header = new UCTreeViewItem(Lang.Label("Ligacoes"), "LigacaoAmarelo");
            PopularTreeview();

            // With no saved mappings the working list starts empty, and every node begins with no
            // radio button checked.
            if (App.ConfiguracaoCaseboard.DataHoraMapa != null && App.ConfiguracaoCaseboard.DataHoraMapa.Count > 0)
            {
                CarregarDadosDataHoraSalvos();
            }

        }

        /// <summary>
        /// Keeps only saved entries whose Nome still matches an entity or link in the current
        /// model, so settings for objects that no longer exist are dropped on the next confirm. Any
        /// TipoObjeto other than Entidade is looked up among the links.
        /// </summary>
        private void CarregarDadosDataHoraSalvos()
        {
            foreach (ConfiguracaoDataHoraMapa config in App.ConfiguracaoCaseboard.DataHoraMapa)
            {
                if(config.TipoObjeto == TipoObjeto.Entidade)
                {
                    // Each kept entry is copied, not shared, so editing it here cannot change
                    // App.ConfiguracaoCaseboard before the user confirms.
                    if (App.Modelo.Entidades.FirstOrDefault(ent => ent.Nome == config.Nome) != null)
                        configuracaoTemporariaDataHora.Add(CopiarConfiguracao(config));
                }
                else
                {
                    if (App.Modelo.Ligacoes.FirstOrDefault(lig => lig.Nome == config.Nome) != null)
                        configuracaoTemporariaDataHora.Add(CopiarConfiguracao(config));
                }
            }


        }

        
       

        /// <summary>
        /// Builds two root nodes, each with children sorted by NomeExibicao. Each child's Tag holds
        /// its model object, which the Selected handlers cast back to EntidadeModelo or
        /// LigacaoModelo.
        /// </summary>
        private void PopularTreeview()
        {
            try
            {
                //popular entidades
                foreach (EntidadeModelo t in App.Modelo.Entidades.OrderBy(x => x.NomeExibicao))
                {
                    TreeViewItem tviEntidadesFilhoEntidades = new()
                    {
                        Header = new UCTreeViewItem(t.NomeExibicao, "EntidadeAzul"),
                    };
                    tviEntidadesFilhoEntidades.Selected += TviEntidade_Selected;
                    // The Tag is the only link from the tree item back to its entity;
                    // TviEntidade_Selected casts it directly.
                    tviEntidadesFilhoEntidades.Tag = t;
                    TviEntidade.Items.Add(tviEntidadesFilhoEntidades);
                }
                
                tvEntidadesLigacoes.Items.Add(TviEntidade);

                //Popular Ligações
                foreach (LigacaoModelo y in App.Modelo.Ligacoes.OrderBy(y => y.NomeExibicao))
                {
                    TreeViewItem tviLigacoesFilhoLigacoes = new()
                    {
                        Header = new UCTreeViewItem(y.NomeExibicao, "LigacaoAzul"),
                    };
                    tviLigacoesFilhoLigacoes.Selected += TviLigacao_Selected;
                    tviLigacoesFilhoLigacoes.Tag = y;
                    TviLigacao.Items.Add(tviLigacoesFilhoLigacoes);
                }

                // The generic link is appended after the sorted loop, so it is always the last
                // child under links, whatever its name.
                TreeViewItem tviLigacoesFilhoLigacoesGenericas = new()
                {
                    Header = new UCTreeViewItem(App.Modelo.LigacaoGenerica.NomeExibicao, "LigacaoAzul"),
                };
                tviLigacoesFilhoLigacoesGenericas.Selected += TviLigacao_Selected;
                tviLigacoesFilhoLigacoesGenericas.Tag = App.Modelo.LigacaoGenerica;
                TviLigacao.Items.Add(tviLigacoesFilhoLigacoesGenericas);

                tvEntidadesLigacoes.Items.Add(TviLigacao);


            }
            catch (Exception ex)
            {
                // On failure the message is shown and the tree keeps whatever nodes were added
                // before the exception.
                CbMessageBox.Show(ex.Message);
            }
        }


      

        /// <summary>
        /// Field-by-field copy of the five properties, giving the working list objects that are
        /// independent of the saved configuration.
        /// </summary>
        private static ConfiguracaoDataHoraMapa CopiarConfiguracao(ConfiguracaoDataHoraMapa config)
        {
            return new ConfiguracaoDataHoraMapa
            {
                Nome = config.Nome,
                TipoObjeto = config.TipoObjeto,
                AtributoDataHora = config.AtributoDataHora,
                AtributoData = config.AtributoData,
                AtributoHora = config.AtributoHora
            };
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            // Discards every pending edit. The saved DataHoraMapa was never touched, so it stays
            // as it was when the window opened.
            configuracaoTemporariaDataHora.Clear();
            this.DialogResult = false;
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from applying or saving is shown, DialogResult is not set, and the
            // window stays open with the working list unchanged.
            try
            {
                ValidarRadioButtomParaItemSelecionadoNoMomento();
                AplicarConfiguracaoDataHoraNoModelo();
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Clears the saved list in place, or creates it if null, then refills it from the working
        /// list and writes the configuration file. The entries are added by reference, so after
        /// this the saved and working lists share the same objects.
        /// </summary>
        private void AplicarConfiguracaoDataHoraNoModelo()
        {
            if (App.ConfiguracaoCaseboard.DataHoraMapa != null)
                App.ConfiguracaoCaseboard.DataHoraMapa.Clear();
            else
                App.ConfiguracaoCaseboard.DataHoraMapa = new List<ConfiguracaoDataHoraMapa>();

            foreach (ConfiguracaoDataHoraMapa item in configuracaoTemporariaDataHora)
            {
                App.ConfiguracaoCaseboard.DataHoraMapa.Add(item);
            }

            App.SalvarArquivoConfiguracao();
        }

        private void ValidarRadioButtomParaItemSelecionadoNoMomento()
        {

        }

        /// <summary>
        /// Handles selection of an entity child: records the entity, clears the link selection,
        /// clears the three panels, then rebuilds them from the entity's attributes.
        /// </summary>
        private void TviEntidade_Selected(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewItem item = (TreeViewItem)sender;
                // Selected is a routed event, so the IsSelected check limits the work to the item
                // that actually became selected.
                if (item.IsSelected)
                {                  
                    var entidadeModelo = (EntidadeModelo)item.Tag;
                    entidadeSelecionada = entidadeModelo;
                    ligacaoSelecionada = null;
                    if (tvEntidadesLigacoes.SelectedItem is TreeViewItem itemLigacao)
                        itemLigacao.IsSelected = false;

                    // The panels must be emptied before reloading, or the radio buttons of the
                    // previous node would remain next to the new ones.
                    if (!LimparAtributosExibidos()) return;

                    //Aqui carrega os campos de todas as propriedades para o radio buttons escolher
                    CarregarTodasPropriedadesEntidade(entidadeModelo);


                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same flow as TviEntidade_Selected, but with the roles of the two selection fields
        /// swapped, so later lookups use the link's Nome.
        /// </summary>
        private void TviLigacao_Selected(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewItem item = (TreeViewItem)sender;
                if (item.IsSelected)
                {
                    LigacaoModelo ligacaoModelo = (LigacaoModelo)item.Tag;
                    entidadeSelecionada = null;
                    ligacaoSelecionada = ligacaoModelo;
                    if (tvEntidadesLigacoes.SelectedItem is TreeViewItem itemLigacao)
                        itemLigacao.IsSelected = false;

                    if (!LimparAtributosExibidos()) return;

                    CarregarTodasPropriedadesLigacoes(ligacaoModelo);

                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Creates radio buttons for the entity's attributes. Errors are shown as a message instead
        /// of propagating to the selection handler.
        /// </summary>
        private void CarregarTodasPropriedadesEntidade(EntidadeModelo entidadeModelo)
        {
            try
            {
                foreach (AtributoModelo atributo in entidadeModelo.Atributos)
                {
                    VerificaTipoDeAtributoECriaRadioButtom(atributo);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void CarregarTodasPropriedadesLigacoes(LigacaoModelo ligacaoModelo)
        {
        try
        {
                foreach (AtributoModelo atributo in ligacaoModelo.Atributos)
                {
                    VerificaTipoDeAtributoECriaRadioButtom(atributo);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Clears the three panels. It either returns true or lets the exception reach the caller's
        /// catch.
        /// </summary>
        private bool LimparAtributosExibidos()
        {
            try
            {
                stackDataHora.Children.Clear();
                stackData.Children.Clear();
                stackHora.Children.Clear();
                return true;
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Adds one radio button per attribute of type DataHora, Data or Hora to the matching
        /// panel; other types get none. The button's Content is NomeExibicao, and that display
        /// string is what gets stored and compared in the configuration.
        /// </summary>
        private void VerificaTipoDeAtributoECriaRadioButtom(AtributoModelo atributo)
        {
            try
            {
                // The lookup compares Nome only and ignores TipoObjeto, so an entity and a link
                // with the same Nome would share one entry.
                ConfiguracaoDataHoraMapa? configTemporaria;
                if (entidadeSelecionada != null)
                    configTemporaria = configuracaoTemporariaDataHora.FirstOrDefault(x => x.Nome == entidadeSelecionada.Nome);
                else
                    configTemporaria = configuracaoTemporariaDataHora.FirstOrDefault(x => x.Nome == ligacaoSelecionada.Nome);

                if (atributo.Tipo == TipoDeDado.DataHora)
                {
                    RadioButton rb = new()
                    {
                        Content = atributo.NomeExibicao
                    };
                    // The handler is attached before IsChecked is set below. Restoring a saved
                    // choice therefore runs RbDataHora_Checked, which writes the same name back
                    // into the entry and applies the same clearing rules as a user click.
                    rb.Checked += RbDataHora_Checked;

                    // The else binds to the innermost if. An empty-string value, left after a
                    // cross-type choice, matches no button, so every button in that panel stays
                    // unchecked.
                    if (configTemporaria != null)
                        if (configTemporaria.AtributoDataHora != null)
                            if (rb.Content.ToString() == configTemporaria.AtributoDataHora)
                                rb.IsChecked = true;
                            else
                                rb.IsChecked = false;

                    stackDataHora.Children.Add(rb);

                }
                else if (atributo.Tipo == TipoDeDado.Data)
                {

                    RadioButton rb = new()
                    {
                        Content = atributo.NomeExibicao
                    };
                    rb.Checked += RbData_Checked;
                    if (configTemporaria != null)
                        if (configTemporaria.AtributoData != null)
                            if (rb.Content.ToString() == configTemporaria.AtributoData)
                                rb.IsChecked = true;
                            else
                                rb.IsChecked = false;

                    // Radio buttons without a GroupName are exclusive within their parent panel in
                    // WPF. So each panel allows one choice on its own, and the Checked handlers
                    // manage exclusivity across panels.
                    stackData.Children.Add(rb);

                }
                else if (atributo.Tipo == TipoDeDado.Hora)
                {
                    RadioButton rb = new()
                    {
                        Content = atributo.NomeExibicao
                    };
                    rb.Checked += RbHora_Checked;
                    if (configTemporaria != null)
                        if (configTemporaria.AtributoHora != null)
                            if (rb.Content.ToString() == configTemporaria.AtributoHora)
                                rb.IsChecked = true;
                            else
                                rb.IsChecked = false;

                    stackHora.Children.Add(rb);

                }

            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Choosing a date-time attribute excludes separate date and time attributes, so both other
        /// panels are unchecked before the choice is recorded.
        /// </summary>
        private void RbDataHora_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                //Desmarcar as outras check boxes

                foreach (RadioButton cb in stackHora.Children)
                {
                    cb.IsChecked = false;
                }

                foreach (RadioButton rb in stackData.Children)
                {
                    rb.IsChecked = false;
                }

                //recebe a configuração escolhida para salvar nas configurações
               SalvarTemporariamenteOsAtributosSelecionados((RadioButton)sender, TipoAtributoSelecionado.DataHora);


            }
            catch (Exception) { throw; }
        }


        /// <summary>
        /// Choosing a date only unchecks the date-time panel. A date and a time can be selected
        /// together, for example Data "Dia" with Hora "Inicio".
        /// </summary>
        private void RbData_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                //Desmarcar as outras check boxes

                foreach (RadioButton cb in stackDataHora.Children)
                {
                    cb.IsChecked = false;
                }

                SalvarTemporariamenteOsAtributosSelecionados((RadioButton)sender, TipoAtributoSelecionado.Data);

            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Mirrors RbData_Checked: a time choice coexists with a date choice but unchecks any
        /// date-time choice.
        /// </summary>
        private void RbHora_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                //Desmarcar as outras check boxes

                foreach (RadioButton cb in stackDataHora.Children)
                {
                    cb.IsChecked = false;
                }

                SalvarTemporariamenteOsAtributosSelecionados((RadioButton)sender, TipoAtributoSelecionado.Hora);

            }
            catch (Exception) { throw; }
        }


        /// <summary>
        /// Routes the clicked button to the current entity or link. It updates the existing working
        /// entry with that Nome, or creates one if none exists. With neither selection set, nothing
        /// is recorded.
        /// </summary>
        private void SalvarTemporariamenteOsAtributosSelecionados(RadioButton rbSelecionado, TipoAtributoSelecionado tipoAtributo)
        {
            try
            {
                if (entidadeSelecionada != null)
                {
                    ConfiguracaoDataHoraMapa? retorno = configuracaoTemporariaDataHora.FirstOrDefault(x => x.Nome == entidadeSelecionada.Nome);

                    if (retorno != null)
                    {
                        AtualizaAtributoSelecionado(retorno, rbSelecionado, tipoAtributo);
                    }
                    else
                    {
                        CriaNovaConfiguracaoParaAtributoSelecionado(TipoObjeto.Entidade, tipoAtributo, rbSelecionado);
                    }
                }
                else if (ligacaoSelecionada != null)
                {
                    ConfiguracaoDataHoraMapa? retorno = configuracaoTemporariaDataHora.FirstOrDefault(x => x.Nome == ligacaoSelecionada.Nome);

                    if (retorno != null)
                    {
                        AtualizaAtributoSelecionado(retorno, rbSelecionado, tipoAtributo);
                    }
                    else
                    {
                        CriaNovaConfiguracaoParaAtributoSelecionado(TipoObjeto.Ligacao, tipoAtributo, rbSelecionado);
                    }
                }

            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Builds a fresh entry with only the chosen attribute filled. For example, link "Chamada"
        /// with Hora "Inicio" checked gives Nome "Chamada", TipoObjeto Ligacao and AtributoHora
        /// "Inicio"; the other two keep their defaults.
        /// </summary>
        private void CriaNovaConfiguracaoParaAtributoSelecionado(TipoObjeto tipoObjetoSelecionado, TipoAtributoSelecionado tipoAtributo, RadioButton rbSelecionado)
        {
            try
            {
                ConfiguracaoDataHoraMapa confDataHora = new();

                if (tipoObjetoSelecionado == TipoObjeto.Entidade)
                {
                    confDataHora.Nome = entidadeSelecionada.Nome;
                    confDataHora.TipoObjeto = TipoObjeto.Entidade;
                }
                else
                {
                    confDataHora.Nome = ligacaoSelecionada.Nome;
                    confDataHora.TipoObjeto = TipoObjeto.Ligacao;
                }

                switch (tipoAtributo)
                {
                    case TipoAtributoSelecionado.DataHora:
                        confDataHora.AtributoDataHora = rbSelecionado.Content.ToString();
                        break;
                    case TipoAtributoSelecionado.Data:
                        confDataHora.AtributoData = rbSelecionado.Content.ToString();
                        break;
                    case TipoAtributoSelecionado.Hora:
                        confDataHora.AtributoHora = rbSelecionado.Content.ToString();
                        break;
                }

                configuracaoTemporariaDataHora.Add(confDataHora);

            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Applies the same exclusivity rule to stored values. DataHora blanks both Data and Hora,
        /// while Data or Hora blanks only DataHora. For example, {DataHora "Abertura"} becomes
        /// {Data "Dia", DataHora ""} when a date is chosen.
        /// </summary>
        private void AtualizaAtributoSelecionado(ConfiguracaoDataHoraMapa retorno, RadioButton rbSelecionado, TipoAtributoSelecionado tipoAtributo)
        {
            try
            {
                switch (tipoAtributo)
                {
                    case TipoAtributoSelecionado.DataHora:
                        retorno.AtributoDataHora = rbSelecionado.Content.ToString();
                        retorno.AtributoData = "";
                        retorno.AtributoHora = "";
                        break;
                    case TipoAtributoSelecionado.Data:
                        retorno.AtributoData = rbSelecionado.Content.ToString();
                        retorno.AtributoDataHora = "";
                        break;
                    case TipoAtributoSelecionado.Hora:
                        retorno.AtributoHora = rbSelecionado.Content.ToString();
                        retorno.AtributoDataHora = "";
                        break;
                }
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Unlike Confirmar, this writes the configuration file immediately, so clearing does not
        /// wait for confirmation and is not undone by Cancelar. It does nothing when DataHoraMapa
        /// is null.
        /// </summary>
        private void btnLimpar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (App.ConfiguracaoCaseboard.DataHoraMapa != null)
                {
                    App.ConfiguracaoCaseboard.DataHoraMapa.Clear();
                    configuracaoTemporariaDataHora.Clear();

                    foreach (RadioButton rb in stackDataHora.Children)
                    {
                        // Setting IsChecked to false does not raise Checked, so these loops only
                        // reset the display and add nothing back to the cleared working list.
                        rb.IsChecked = false;
                    }

                    foreach (RadioButton rb in stackData.Children)
                    {
                        rb.IsChecked = false;
                    }
                    foreach (RadioButton cb in stackHora.Children)
                    {
                        cb.IsChecked = false;
                    }

                    App.SalvarArquivoConfiguracao();

                    CbMessageBox.Show(Lang.Message("Limpeza_realizada_com_sucesso"), MessageBoxImagem.Informacao);
                }
            }
            catch (Exception) { throw; }
        }



    }
}
