/*
 * Shows a dialog where the user picks which kinds of social-network data to import for profiles
 * already selected on Facebook, Instagram and Twitter, then turns those profiles into Entidade and
 * Ligacao objects. On load, CarregarDadosTreeview fills tvFerramentas with network nodes,
 * Entidades and Ligações groups, and one checkbox per configured item. On confirm,
 * PegarSelecionados copies the names of checked items into a list per network, and
 * CriarEntidadeELigacaoModelo runs the builder of each network that has selected profiles.
 * Builders pass every new entity through AdicionarEntidadeNaListaDeEntidades, which merges
 * entities with equal HashDiscriminadores. Results land in the public entidadesFiltradas and
 * ligacoesFiltradas lists, and DialogResult reports whether the build finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using Syncfusion.Windows.Controls;
using Syncfusion.Windows.Shared;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using System.Net;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for FiltrarDados.xaml
    /// </summary>
    public partial class FiltrarDados : ChromelessWindow
    {
        #region variaveis globais

        /// <summary>
        /// Configuration entries from App.Modelo.ItensPadrao for each network, matched by Provedor.
        /// CriarEntidadeELigacaoModelo assigns each one right before calling that network's
        /// builder. Every Criar* method of that network reads it without a null test, so those
        /// methods must not run before it is set.
        /// </summary>
        private ItemPadrao itemPadraoFacebook { get; set; }
        private ItemPadrao itemPadraoInstagram { get; set; }
        private ItemPadrao itemPadraoTwitter { get; set; }
        /// <summary>
        /// Parameters that write the "Origem" attribute on each new entity and link. Each network
        /// builder replaces both with its own network name as ValorAtributo before creating
        /// anything, so the Criar* helpers stamp the network currently being built. A helper called
        /// outside that order would stamp the previous network's name.
        /// </summary>
        private AtributoHelperSetParametros parametrosSetAtributosEntidadesPadrao { get; set; }
        private AtributoHelperSetParametros parametrosSetAtributosLigacaoPadrao { get; set; }
        /// <summary>
        /// Working lists for the current confirm. They are cleared at the start of
        /// CriarEntidadeELigacaoModelo and shared by all three network builders. So a Facebook
        /// entity and an Instagram entity with the same HashDiscriminadores end up as a single list
        /// item. Links in lstLigacoes reference entities held here.
        /// </summary>
        private List<Entidade> lstEntidades = new List<Entidade>();
        private List<Ligacao> lstLigacoes = new List<Ligacao>();
        /// <summary>
        /// Results read by the caller after the dialog closes. They are filled only when
        /// CriarEntidadeELigacaoModelo reaches its end, where the working lists are copied in one
        /// step. They are cleared first, so an early false return or an exception after that point
        /// leaves them empty.
        /// </summary>
        public List<Entidade> entidadesFiltradas = new List<Entidade>();
        public List<Ligacao> ligacoesFiltradas = new List<Ligacao>();
        /// <summary>
        /// Profiles to convert, per network. When the caller's lists have items, the constructor
        /// stores those same list instances here in place of these empty ones. So the builders'
        /// writes to profile and comment objects, such as a downloaded FotoPerfil or a blank name
        /// replaced by a space, are visible to the caller.
        /// </summary>
        private List<PerfilFacebook> _selecionadosFacebook = new List<PerfilFacebook>();
        private List<PerfilInstagram> _selecionadosInstagram = new List<PerfilInstagram>();
        private List<PerfilTwitter> _selecionadosTwitter = new List<PerfilTwitter>();
        /// <summary>
        /// Loaded once, when the window is constructed. Each network builder searches these for the
        /// attribute named "Origem" to build the Origem parameters of its entities and links.
        /// </summary>
        private List<AtributoModelo> atributosPadraoEntidade = AtributoHelper.GetAtributosPadraoEntidade(false, false);
        private List<AtributoModelo> atributosPadraoLigacao = AtributoHelper.GetAtributosPadraoLigacao(false, false);
        /// <summary>
        /// Names (NomeNaInterface) of the checked tree items for each network, filled by
        /// PegarSelecionados. Entity and link names share one list, so a builder test such as
        /// Contains("Seguidor") is satisfied by either kind of checkbox with that name. Only
        /// Contains reads these lists, so repeated names change nothing.
        /// </summary>
        private List<string> checkboxFacebook = new List<string>();
        private List<string> checkboxInstagram = new List<string>();
        private List<string> checkboxTwitter = new List<string>();

        #endregion

        /// <summary>
        /// Each argument must be non-null because Count is read before anything else. An empty list
        /// leaves the matching field at its own empty list. That network's tree node then gets no
        /// children, and its builder is skipped.
        /// </summary>
        public FiltrarDados(List<PerfilFacebook> selecionadosFacebook, List<PerfilInstagram> selecionadosInstagram, List<PerfilTwitter> selecionadosTwitter)
        {
            InitializeComponent();

            if (selecionadosFacebook.Count > 0)
            {
                _selecionadosFacebook = selecionadosFacebook;
            }

            if (selecionadosInstagram.Count > 0)
            {
                _selecionadosInstagram = selecionadosInstagram;
            }

            if (selecionadosTwitter.Count > 0)
            {
                _selecionadosTwitter = selecionadosTwitter;
            }
        }

        /// <summary>
        /// Carrega os dados no filtro de Redes Sociais
        /// </summary>
        private void CarregarDadosTreeview()
        {
            try
            {
                // Iterates every value of TipoRedesSociais, so tvFerramentas gets a node for each
                // network whether or not it has selected profiles; only the children depend on the
                // selection.
                foreach (TipoRedesSociais tipo in Enum.GetValues(typeof(TipoRedesSociais)))
                {
                    ItemPadrao dadosTipo = null;

                    TreeViewItem tvRedesSociais = new TreeViewItem();

                    string imagem = "";

                    // Each case sets the icon name. Only when that network has selected profiles
                    // does it fetch the first ItensPadrao entry whose Provedor matches. A value
                    // not covered by the switch gets an empty icon name and no children.
                    switch (tipo)
                    {
                        case TipoRedesSociais.Facebook:

                            imagem = "Ico_Facebook";
                            if (_selecionadosFacebook.Count > 0)
                            {
                                dadosTipo = App.Modelo.ItensPadrao.FirstOrDefault(item => item.Provedor == "Facebook");
                            }
                            break;

                        case TipoRedesSociais.Instagram:

                            imagem = "Ico_Instagram";
                            if (_selecionadosInstagram.Count > 0)
                            {
                                dadosTipo = App.Modelo.ItensPadrao.FirstOrDefault(item => item.Provedor == "Instagram");
                            }
                            break;

                        case TipoRedesSociais.Twitter:

                            imagem = "Ico_Twitter";
                            if (_selecionadosTwitter.Count > 0)
                            {
                                dadosTipo = App.Modelo.ItensPadrao.FirstOrDefault(item => item.Provedor == "Twitter");
                            }
                            break;
                    }

                    // The header text is tipo.ToString(), and PegarSelecionados later switches on
                    // this same txtHeader.Text ("Facebook", "Instagram", "Twitter") to choose the
                    // target list. Changing this text would make that network's checked items go
                    // to no list.
                    tvRedesSociais.Header = new UCTreeviewItemHeader(tipo.ToString(), imagem);
                    // The node name is "tv" followed by the enum name, e.g. "tvFacebook" for
                    // TipoRedesSociais.Facebook.
                    tvRedesSociais.Name = "tv" + tipo.ToString();
                    tvRedesSociais.IsExpanded = true;



                    //Só preenche o treeview para o tipo de rede social solicitada
                    if (dadosTipo != null)
                    {
                        // Inside this block dadosTipo is non-null, so every checkbox created below
                        // starts enabled. CheckBox_Checked only ticks checkboxes whose IsEnabled
                        // is true.
                        bool habilitado = dadosTipo != null ? true : false;

                        #region Entidades

                        TreeViewItem tvEntidades = new TreeViewItem();
                        tvEntidades.Header = new UCTreeviewItemHeader(Lang.Label("Entidades"), "EntidadeAzul");

                        // Adds one leaf per configured entity, with the EntidadePadrao passed to
                        // the checkbox. PegarSelecionados later reads ckSelecionar.Tag and tests
                        // it for EntidadePadrao or LigacaoPadrao to tell entity leaves from link
                        // leaves.
                        foreach (var res in dadosTipo.Entidades)
                        {
                            // "Perfil" gets no checkbox because each builder attempts the profile
                            // entity for every selected profile regardless of the selection, and
                            // all other entities hang off it.
                            if (res.NomeNaInterface != "Perfil")
                            {
                                TreeViewItem tvItem = new TreeViewItem();
                                tvItem.Header = new UCTreeViewItemCheckBox(res.NomeNaInterface, habilitado, res);

                                if (dadosTipo == null)
                                {
                                    ((UCTreeViewItemCheckBox)tvItem.Header).ckSelecionar.IsEnabled = false;
                                }

                                tvEntidades.Items.Add(tvItem);
                            }
                        }
                        #endregion

                        #region Ligações

                        TreeViewItem tvLigacoes = new TreeViewItem();
                        tvLigacoes.Header = new UCTreeviewItemHeader(Lang.Label("Ligacoes"), "LigacaoAzul");

                        foreach (var res in dadosTipo.Ligacoes)
                        {
                            // These five links have no checkbox because the builders create each
                            // one together with the entity it reaches. "Perfil x Publicação" comes
                            // with "Publicação", "Publicação x Mídia" with "Mídia", and the
                            // Empresa, Endereço and Instituição de Ensino links with those
                            // entities. Checking the entity therefore brings its link.
                            if (res.NomeNaInterface != "Perfil x Empresa" && res.NomeNaInterface != "Perfil x Endereço" && res.NomeNaInterface != "Perfil x Instituição de Ensino" &&
                                 res.NomeNaInterface != "Perfil x Publicação" && res.NomeNaInterface != "Publicação x Mídia")
                            {
                                TreeViewItem tvItem = new TreeViewItem();
                                tvItem.Header = new UCTreeViewItemCheckBox(res.NomeNaInterface, habilitado, res);

                                if (dadosTipo == null)
                                {
                                    ((UCTreeViewItemCheckBox)tvItem.Header).ckSelecionar.IsEnabled = false;
                                }

                                tvLigacoes.Items.Add(tvItem);
                            }
                        }


                        #endregion

                        // Both groups are attached even when every configured item was filtered
                        // out; such a group shows with no checkboxes.
                        tvRedesSociais.Items.Add(tvEntidades);
                        tvRedesSociais.Items.Add(tvLigacoes);
                    }

                    tvFerramentas.Items.Add(tvRedesSociais);

                }    
            }
            catch (Exception ex)
            {
                // An exception stops the loop, so networks after the failing one get no node. The
                // message is shown and the window stays open, with a partial tree.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

            
        }

        #region Eventos

        /// <summary>
        /// Evento que seleciona os filhos do item selecionado
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The sender is not consulted. The three nested loops reach every leaf of every
                // network (network, then group, then item), so any checkbox wired to this handler
                // works as select-all for the whole tree.
                foreach (TreeViewItem tipoRedeSocial in tvFerramentas.Items)
                {
                    foreach (TreeViewItem tipoItem in tipoRedeSocial.Items)
                    {
                        foreach (TreeViewItem itemSelecionado in tipoItem.Items)
                        {
                            // Disabled checkboxes are left as they are, so select-all never adds a
                            // disabled item to the selection.
                            if (((UCTreeViewItemCheckBox)itemSelecionado.Header).ckSelecionar.IsEnabled == true)
                            {
                                ((UCTreeViewItemCheckBox)itemSelecionado.Header).ckSelecionar.IsChecked = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Evento que deseleciona os filhos do item selecionado
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Mirror of CheckBox_Checked, also ignoring the sender, but without the IsEnabled
                // test, so every leaf of every network is unchecked, disabled ones included.
                foreach (TreeViewItem tipoRedeSocial in tvFerramentas.Items)
                {
                    foreach (TreeViewItem tipoItem in tipoRedeSocial.Items)
                    {
                        foreach (TreeViewItem itemSelecionado in tipoItem.Items)
                        {
                            ((UCTreeViewItemCheckBox)itemSelecionado.Header).ckSelecionar.IsChecked = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            // On a window shown with ShowDialog, setting DialogResult closes it. The filtered
            // lists are not touched here, so on a window that was never confirmed they are still
            // empty.
            DialogResult = false;
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Selections must be collected before the build, because the builders decide what
                // to create only from the checkbox lists filled here.
                PegarSelecionados();

                // true only when every network with selected profiles had a configuration entry
                // and its builder ran to the end. false also closes the dialog.
                DialogResult = CriarEntidadeELigacaoModelo();
            }
            catch (Exception ex)
            {
                // Exceptions from the builders end up here. An example is a name the code looks up
                // with FirstOrDefault that is missing from the configuration, which leaves a null
                // that is then dereferenced. The window closes with false, and the filtered lists
                // stay as CriarEntidadeELigacaoModelo left them, which is empty once its clearing
                // step has run.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                DialogResult = false;
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The tree is built on Loaded rather than in the constructor. By then the constructor
            // has stored the selected profiles that decide which networks get children.
            CarregarDadosTreeview();
        }

        #endregion

        /// <summary>
        /// Walks the same three levels that CarregarDadosTreeview built. For each checked leaf, it
        /// appends the NomeNaInterface of the tagged EntidadePadrao or LigacaoPadrao to the list of
        /// the network named in the top node's header. Nothing is cleared first, but the lists are
        /// only read with Contains, so repeats do not matter. Example: checking "Amigo" under
        /// Facebook's Ligações adds "Amigo" to checkboxFacebook.
        /// </summary>
        private void PegarSelecionados()
        {
            foreach (TreeViewItem tipoRedeSocial in tvFerramentas.Items)
            {
                //pegar os itens selecionados
                foreach (TreeViewItem itemPrincipal in tipoRedeSocial.Items)
                {
                    //seleciona somente os filhos que foram marcados para popular a lista
                    List<TreeViewItem> itensFilhosDoItemPrincipalSelecionados = itemPrincipal.Items.Cast<TreeViewItem>().Where(item => ((UCTreeViewItemCheckBox)item.Header).ckSelecionar.IsChecked == true).ToList();

                    // Only checked leaves reach this loop. The filter above keeps items whose
                    // IsChecked is exactly true, so an indeterminate (null) state counts as
                    // unchecked.
                    foreach (TreeViewItem itemFilho in itensFilhosDoItemPrincipalSelecionados)
                    {
                        //preenche o objeto no caso de entidade
                        if (((UCTreeViewItemCheckBox)itemFilho.Header).ckSelecionar.Tag is EntidadePadrao)
                        {
                            // The tag decides the kind: an EntidadePadrao tag means the leaf sits
                            // in the Entidades group. The network comes from the header text of
                            // the top node, not from the tag.
                            EntidadePadrao entidadeSelecionada = ((UCTreeViewItemCheckBox)itemFilho.Header).ckSelecionar.Tag as EntidadePadrao;

                            // A header text other than the three names matches no case, and the
                            // selection is dropped.
                            switch (((UCTreeviewItemHeader)tipoRedeSocial.Header).txtHeader.Text)
                            {
                                case "Facebook":
                                    this.checkboxFacebook.Add(entidadeSelecionada.NomeNaInterface);
                                    break;

                                case "Instagram":
                                    this.checkboxInstagram.Add(entidadeSelecionada.NomeNaInterface);
                                    break;

                                case "Twitter":
                                    this.checkboxTwitter.Add(entidadeSelecionada.NomeNaInterface);
                                    break;
                            }
                        }

                        //preenche o objeto no caso de ligacao
                        else if (((UCTreeViewItemCheckBox)itemFilho.Header).ckSelecionar.Tag is LigacaoPadrao)
                        {
                            // Link leaves are routed the same way, and their names go into the
                            // same per-network list as entity names.
                            LigacaoPadrao ligacaoSelecionada = ((UCTreeViewItemCheckBox)itemFilho.Header).ckSelecionar.Tag as LigacaoPadrao;

                            switch (((UCTreeviewItemHeader)tipoRedeSocial.Header).txtHeader.Text)
                            {
                                case "Facebook":
                                    this.checkboxFacebook.Add(ligacaoSelecionada.NomeNaInterface);
                                    break;

                                case "Instagram":
                                    this.checkboxInstagram.Add(ligacaoSelecionada.NomeNaInterface);
                                    break;

                                case "Twitter":
                                    this.checkboxTwitter.Add(ligacaoSelecionada.NomeNaInterface);
                                    break;
                            }
                        }
                    }

                    // Clears only the temporary filter result, not the tree; the next group builds
                    // its own list.
                    itensFilhosDoItemPrincipalSelecionados.Clear();
                }
            }
        }

        /// <summary>
        /// Runs the builders in a fixed order (Facebook, Instagram, Twitter), each only when it has
        /// selected profiles. It returns false as soon as a network lacks a configuration entry,
        /// after showing a message naming that network. Because the working lists are shared, a
        /// later network's entity that matches an earlier one by HashDiscriminadores merges into
        /// the instance built first. Example: a Facebook entry exists, Instagram profiles are
        /// selected but there is no "Instagram" entry. Facebook entities are built, then false is
        /// returned and the output lists stay empty.
        /// </summary>
        private bool CriarEntidadeELigacaoModelo()
        {
            // All four lists are reset so a repeated confirm does not mix with results of an
            // earlier run.
            lstEntidades.Clear();
            lstLigacoes.Clear();
            entidadesFiltradas.Clear();
            ligacoesFiltradas.Clear();

            // Count is checked before the lookup, so a network without selected profiles needs no
            // configuration entry.
            if (_selecionadosFacebook.Count > 0)
            {
                // The entry is looked up again rather than taken from the tree, and stored in the
                // field that every Facebook Criar* method reads.
                itemPadraoFacebook = App.Modelo.ItensPadrao.FirstOrDefault(item => item.Provedor == "Facebook");
                if (itemPadraoFacebook != null)
                {
                    CriarEntidadesELigacoesModeloFacebook();
                }
                else
                {
                    // The localized template gets the network name as its parameter. Returning
                    // here skips the later networks and leaves the output lists empty.
                    CbMessageBox.Show(Lang.Message("Nao_foi_encontrada_uma_configuracao_p0_de_Itens_Padrao_no_Designer", "Facebook"), "Facebook");
                    return false;
                }

            }

            if (_selecionadosInstagram.Count > 0)
            {
                itemPadraoInstagram = App.Modelo.ItensPadrao.FirstOrDefault(item => item.Provedor == "Instagram");
                if (itemPadraoInstagram != null)
                {
                    CriarEntidadesELigacoesModeloInstagram();
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Nao_foi_encontrada_uma_configuracao_p0_de_Itens_Padrao_no_Designer", "Instagram"), "Instagram");
                    return false;
                }
            }

            if (_selecionadosTwitter.Count > 0)
            {
                itemPadraoTwitter = App.Modelo.ItensPadrao.FirstOrDefault(item => item.Provedor == "Twitter");
                if (itemPadraoTwitter != null)
                {
                    CriarEntidadesELigacoesModeloTwitter();
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Nao_foi_encontrada_uma_configuracao_p0_de_Itens_Padrao_no_Designer", "Twitter"), "Twitter");
                    return false;
                }
            }

            // Output lists are filled only here, after every requested network is built, so
            // callers get either the whole result or nothing.
            entidadesFiltradas.AddRange(lstEntidades);
            ligacoesFiltradas.AddRange(lstLigacoes);

            return true;
        }

        #region FACEBOOK

        /// <summary>
        /// Cria as entidades e ligações no modelo para o facebook
        /// </summary>
        private void CriarEntidadesELigacoesModeloFacebook()
        {
            // Both Origem parameters are created once for this network and reused for every entity
            // and link it builds. The attribute is found by the name "Origem" in the default
            // attribute lists; if that name is absent, FirstOrDefault leaves AtributoModelo null.
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros() { ValorAtributo = "Facebook", GerarHash = false, MascaraCustomizada = string.Empty, AtributoModelo = atributosPadraoEntidade.FirstOrDefault(ent => ent.Nome == "Origem") };
            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros() { ValorAtributo = "Facebook", GerarHash = false, MascaraCustomizada = string.Empty, AtributoModelo = atributosPadraoLigacao.FirstOrDefault(ent => ent.Nome == "Origem") };

            // For each selected profile, the profile entity comes first. Then come publications
            // (with their media, marked users, likes and comments), family, education, work,
            // addresses, friends and followers. Each block runs only if its name is in
            // checkboxFacebook.
            foreach (var perfil in _selecionadosFacebook)
            {
                Entidade entidadePerfilFacebook = null;

                entidadePerfilFacebook = CriarEntidadePerfilFacebook(perfil);

                // A profile with no attribute to write yields null, and then none of its related
                // data is built, even when checked.
                if (entidadePerfilFacebook != null)
                {
                    // The returned entity replaces the local one: if an equal entity already
                    // exists, the stored instance comes back. Links must point to that instance
                    // because the link duplicate test compares Guids.
                    entidadePerfilFacebook = AdicionarEntidadeNaListaDeEntidades(entidadePerfilFacebook);

                    #region Publicacao

                    if (checkboxFacebook.Contains("Publicação"))
                    {
                        // Publications come from the profile's Publicacoes; media, marked users,
                        // likes and comments below are all read from each publication.
                        foreach (var publicacao in perfil.Publicacoes)
                        {
                            Entidade entidadePubliFacebook = CriarEntidadePublicacaoFacebook(publicacao);

                            if (entidadePubliFacebook != null)
                            {
                                entidadePubliFacebook = AdicionarEntidadeNaListaDeEntidades(entidadePubliFacebook);

                                // Links profile to publication, with the translated "Publicacao"
                                // label as its Descrição attribute.
                                Ligacao ligacaoPubliFacebook = CriarLigacaoFacebook(entidadePerfilFacebook, entidadePubliFacebook, "Perfil x Publicação", Lang.Label("Publicacao"));

                                if (ligacaoPubliFacebook != null)
                                {
                                    // This link is added straight to lstLigacoes. The other links
                                    // go through AdicionarLigacaoNaListaDeLigacoes and its
                                    // duplicate test.
                                    lstLigacoes.Add(ligacaoPubliFacebook);
                                }

                                #region Midia

                                // Media are built inside the branch that has a publication entity,
                                // so a publication that produced no entity brings none of its
                                // media.
                                if (checkboxFacebook.Contains("Mídia"))
                                {
                                    foreach (var midia in publicacao.Midias)
                                    {
                                        Entidade entidadeMidiaFacebook = CriarEntidadeMidiaFacebook(midia);

                                        if (entidadeMidiaFacebook != null)
                                        {
                                            entidadeMidiaFacebook = AdicionarEntidadeNaListaDeEntidades(entidadeMidiaFacebook);

                                            // Links the publication to the media entity, labelled
                                            // with the translated "Midia".
                                            Ligacao ligacaoMidiaFacebook = CriarLigacaoFacebook(entidadePubliFacebook, entidadeMidiaFacebook, "Publicação x Mídia", Lang.Label("Midia"));

                                            if (ligacaoMidiaFacebook != null)
                                            {
                                                AdicionarLigacaoNaListaDeLigacoes(ligacaoMidiaFacebook);
                                            }
                                        }
                                    }
                                }
                                #endregion
                            }

                            #region Marcado

                            // Marked users are linked from the marked person to the publication
                            // under the name "Marcado", the opposite direction of the
                            // profile-to-publication link.
                            if (checkboxFacebook.Contains("Marcado"))
                            {
                                foreach (var marcado in publicacao.Marcados)
                                {
                                    Entidade entidadeMarcadoFacebook = CriarEntidadePerfilMarcadoFacebook(marcado);

                                    if (entidadeMarcadoFacebook != null)
                                    {
                                        entidadeMarcadoFacebook = AdicionarEntidadeNaListaDeEntidades(entidadeMarcadoFacebook);

                                        Ligacao ligacaoMarcadoFacebook = CriarLigacaoFacebook(entidadeMarcadoFacebook, entidadePubliFacebook, "Marcado", Lang.Label("Marcado"));

                                        if (ligacaoMarcadoFacebook != null)
                                        {
                                            AdicionarLigacaoNaListaDeLigacoes(ligacaoMarcadoFacebook);
                                        }
                                    }
                                }
                            }

                            #endregion

                            #region Curtida

                            // Likers are profile entities built from ID, name, photo URL and photo
                            // bytes. Their link runs from the liker to the publication.
                            if (checkboxFacebook.Contains("Curtida"))
                            {
                                foreach (var curtida in publicacao.Curtidas)
                                {
                                    Entidade entidadeCurtidaFacebook = CriarEntidadePerfilCurtidaFacebook(curtida);

                                    if (entidadeCurtidaFacebook != null)
                                    {
                                        entidadeCurtidaFacebook = AdicionarEntidadeNaListaDeEntidades(entidadeCurtidaFacebook);

                                        Ligacao ligacaoCurtidaFacebook = CriarLigacaoFacebook(entidadeCurtidaFacebook, entidadePubliFacebook, "Curtida", Lang.Label("Curtida"));

                                        if (ligacaoCurtidaFacebook != null)
                                        {
                                            AdicionarLigacaoNaListaDeLigacoes(ligacaoCurtidaFacebook);
                                        }
                                    }
                                }
                            }

                            #endregion

                            #region Comentario

                            // Commenters become profile entities. The comment's date and text are
                            // stored on the link, through CriarLigacaoComentarioFacebook, rather
                            // than on the entity.
                            if (checkboxFacebook.Contains("Comentário"))
                            {
                                foreach (var comentario in publicacao.Comentarios)
                                {
                                    Entidade entidadeComentarioFacebook = CriarEntidadePerfilComentarioFacebook(comentario);

                                    if (entidadeComentarioFacebook != null)
                                    {
                                        entidadeComentarioFacebook = AdicionarEntidadeNaListaDeEntidades(entidadeComentarioFacebook);

                                        // Each comment writes its own values on its link. So
                                        // whether two comments by the same person on one
                                        // publication both survive depends on the link
                                        // HashDiscriminadores compared in
                                        // AdicionarLigacaoNaListaDeLigacoes.
                                        Ligacao ligacaoComentarioFacebook = CriarLigacaoComentarioFacebook(entidadeComentarioFacebook, entidadePubliFacebook, comentario, "Comentário");

                                        if (ligacaoComentarioFacebook != null)
                                        {
                                            AdicionarLigacaoNaListaDeLigacoes(ligacaoComentarioFacebook);
                                        }
                                    }
                                }
                            }

                            #endregion
                        }
                    }

                    #endregion

                    #region MembrosFamilia

                    // The checkbox name tested is "Relacionamento", which is also the link name
                    // passed below. Family members are built as profile entities.
                    if (checkboxFacebook.Contains("Relacionamento"))
                    {
                        foreach (var membro in perfil.MembrosFamilia)
                        {
                            Entidade entidadeMembroFamiliaFacebook = CriarEntidadePerfilMembroFamiliaFacebook(membro);

                            if (entidadeMembroFamiliaFacebook != null)
                            {
                                entidadeMembroFamiliaFacebook = AdicionarEntidadeNaListaDeEntidades(entidadeMembroFamiliaFacebook);

                                // The kinship value lives on the source membro, so that object is
                                // passed along with both entities.
                                Ligacao ligacaoMembroFacebook = CriarLigacaoMembroFamiliaFacebook(entidadePerfilFacebook, entidadeMembroFamiliaFacebook, membro, "Relacionamento");

                                if (ligacaoMembroFacebook != null)
                                {
                                    AdicionarLigacaoNaListaDeLigacoes(ligacaoMembroFacebook);
                                }
                            }
                        }
                    }

                    #endregion

                    #region Educacao

                    // Education, work and addresses are gated by entity names ("Instituição de
                    // Ensino", "Empresa", "Endereço"). Their links ("Perfil x ...") have no
                    // checkbox of their own.
                    if (checkboxFacebook.Contains("Instituição de Ensino"))
                    {
                        foreach (var educacao in perfil.OndeEstudou)
                        {
                            Entidade entidadeInstitucaoEnsinoFacebook = CriarEntidadeInstituicaoEnsinoFacebook(educacao);

                            if (entidadeInstitucaoEnsinoFacebook != null)
                            {
                                entidadeInstitucaoEnsinoFacebook = AdicionarEntidadeNaListaDeEntidades(entidadeInstitucaoEnsinoFacebook);

                                // Education and work links need the source object for course,
                                // position and period, hence their dedicated creators.
                                Ligacao ligacaoEducacaoFacebook = CriarLigacaoInstituicaoEnsinoFacebook(entidadePerfilFacebook, entidadeInstitucaoEnsinoFacebook, educacao, "Perfil x Instituição de Ensino");

                                if (ligacaoEducacaoFacebook != null)
                                {
                                    AdicionarLigacaoNaListaDeLigacoes(ligacaoEducacaoFacebook);
                                }
                            }
                        }
                    }

                    #endregion

                    #region Trabalho

                    if (checkboxFacebook.Contains("Empresa"))
                    {
                        foreach (var trabalho in perfil.OndeTrabalhou)
                        {
                            Entidade entidadeOndeTrabalhouFacebook = CriarEntidadeOndeTrabalhouFacebook(trabalho);

                            if (entidadeOndeTrabalhouFacebook != null)
                            {
                                entidadeOndeTrabalhouFacebook = AdicionarEntidadeNaListaDeEntidades(entidadeOndeTrabalhouFacebook);

                                Ligacao ligacaoTrabalhoFacebook = CriarLigacaoEmpresaFacebook(entidadePerfilFacebook, entidadeOndeTrabalhouFacebook, trabalho, "Perfil x Empresa");

                                if (ligacaoTrabalhoFacebook != null)
                                {
                                    AdicionarLigacaoNaListaDeLigacoes(ligacaoTrabalhoFacebook);
                                }
                            }
                        }
                    }

                    #endregion

                    #region Endereco

                    if (checkboxFacebook.Contains("Endereço"))
                    {
                        foreach (var morou in perfil.LocaisOndeMorou)
                        {
                            Entidade entidadeOndeMorouFacebook = CriarEntidadeOndeMorouFacebook(morou);

                            if (entidadeOndeMorouFacebook != null)
                            {
                                entidadeOndeMorouFacebook = AdicionarEntidadeNaListaDeEntidades(entidadeOndeMorouFacebook);

                                // The address link has no address-specific values; only the
                                // translated "Morou_Mora" label is set as Descrição.
                                Ligacao ligacaoEnderecoFacebook = CriarLigacaoFacebook(entidadePerfilFacebook, entidadeOndeMorouFacebook, "Perfil x Endereço", Lang.Label("Morou_Mora"));

                                if (ligacaoEnderecoFacebook != null)
                                {
                                    AdicionarLigacaoNaListaDeLigacoes(ligacaoEnderecoFacebook);
                                }
                            }
                        }
                    }

                    #endregion

                    #region Amigo

                    if (checkboxFacebook.Contains("Amigo"))
                    {
                        foreach (var amigo in perfil.Amigos)
                        {
                            // Friends are built with the same full-profile method as the selected
                            // profile, photo download included. So a friend who is also a selected
                            // profile merges with it when their HashDiscriminadores are equal.
                            Entidade entidadeAmigoFacebook = CriarEntidadePerfilFacebook(amigo);

                            if (entidadeAmigoFacebook != null)
                            {
                                entidadeAmigoFacebook = AdicionarEntidadeNaListaDeEntidades(entidadeAmigoFacebook);

                                // Links the selected profile to the friend, labelled with the
                                // translated "Amizade".
                                Ligacao ligacaoAmigoFacebook = CriarLigacaoFacebook(entidadePerfilFacebook, entidadeAmigoFacebook, "Amigo", Lang.Label("Amizade"));

                                if (ligacaoAmigoFacebook != null)
                                {
                                    AdicionarLigacaoNaListaDeLigacoes(ligacaoAmigoFacebook);
                                }
                            }
                        }
                    }

                    #endregion

                    #region Seguidor

                    // Followers are also full profiles; the link runs from the selected profile to
                    // the follower with the "Seguidor(a)" label.
                    if (checkboxFacebook.Contains("Seguidor"))
                    {
                        foreach (var seguidor in perfil.Seguidores)
                        {
                            Entidade entidadeSeguidorFacebook = CriarEntidadePerfilFacebook(seguidor);

                            if (entidadeSeguidorFacebook != null)
                            {
                                entidadeSeguidorFacebook = AdicionarEntidadeNaListaDeEntidades(entidadeSeguidorFacebook);

                                Ligacao ligacaoSeguidorFacebook = CriarLigacaoFacebook(entidadePerfilFacebook, entidadeSeguidorFacebook, "Seguidor", Lang.Label("Seguidor(a)"));

                                if (ligacaoSeguidorFacebook != null)
                                {
                                    AdicionarLigacaoNaListaDeLigacoes(ligacaoSeguidorFacebook);
                                }
                            }
                        }
                    }

                    #endregion
                }
            }
        }

        /// <summary>
        /// Adiciona uma entidade na lista de entidades
        /// </summary>
        /// <param name="entidadeNova"></param>
        private Entidade AdicionarEntidadeNaListaDeEntidades(Entidade entidadeNova)
        {
            //Verifica se o item existe na lista. Se existir, verifica se os hashs são iguais e de para concatenar suas informações
            Entidade entidadeSemelhante = lstEntidades.FirstOrDefault(ent => ent.HashDiscriminadores == entidadeNova.HashDiscriminadores);

            // No entity with that hash exists yet, so the new one is stored as is and returned.
            if (entidadeSemelhante == null)
            {
                lstEntidades.Add(entidadeNova);
                return entidadeNova;
            }

            // Merge path: the entity already in the list is kept and only gains the specific
            // attributes it lacks.
            EntidadeModelo entidadeModelo = entidadeSemelhante.EntidadeModelo;

            JObject novoJAtributos = entidadeSemelhante.GetJAtributos();

            JToken jTokenAEditar = novoJAtributos["AtributosEspecificos"];
            // Both sides come from the "AtributosEspecificos" section of each entity's JSON
            // attributes.
            JToken jTokenContendoAInfo = entidadeNova.GetJAtributos()["AtributosEspecificos"];

            // Discriminators here come from EntidadeHelper.GetAtributosDiscriminadores for the
            // kept entity. The Criar* methods use the model attributes flagged Discriminador
            // instead.
            AtributoHelperGetParametros parametrosGetAtributosEntidadesPadrao = new AtributoHelperGetParametros()
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeSemelhante)
            };

            // Children<JProperty>() walks the name/value pairs of the new entity's section, and
            // each name is looked up in the kept entity's section.
            foreach (var property in jTokenContendoAInfo.Children<JProperty>())
            {
                // Existing values win: a property is copied only when missing. Example: the kept
                // entity has Nome "abc" and the new one has Nome "xyz" and Biografia "b". After
                // the merge, Nome stays "abc" and Biografia "b" is added.
                if (jTokenAEditar[property.Name] == null)
                {
                    jTokenAEditar[property.Name] = property.Value;
                }
            }

            novoJAtributos["AtributosEspecificos"] = jTokenAEditar;

            // SetHashDiscriminadores is called again on the merged JSON before SetJAtributos
            // stores it back on the kept entity.
            AtributoHelper.SetHashDiscriminadores(novoJAtributos, parametrosGetAtributosEntidadesPadrao);

            entidadeSemelhante.SetJAtributos(novoJAtributos);

            // The caller must continue with this instance; its own new entity is in no list and is
            // not used further.
            return entidadeSemelhante;
        }

        private void AdicionarLigacaoNaListaDeLigacoes(Ligacao ligacaoNova)
        {
            // Two links are duplicates when they join the same pair of entities in either
            // direction and have equal HashDiscriminadores. Example: A to B and B to A with equal
            // hashes count as one, while A to B with a different hash is kept as a second link.
            // Every stored link and the new one need non-null EntidadeA and EntidadeB, since their
            // Guid is read.
            Ligacao ligacaoSemelhante = lstLigacoes.FirstOrDefault(lig => ((lig.EntidadeA.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeB.Guid == ligacaoNova.EntidadeB.Guid) || (lig.EntidadeB.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeA.Guid == ligacaoNova.EntidadeB.Guid)) && lig.HashDiscriminadores == ligacaoNova.HashDiscriminadores);

            // A duplicate is dropped without merging, so the first link built keeps its values.
            if (ligacaoSemelhante == null)
            {
                lstLigacoes.Add(ligacaoNova);
            }
        }

        #region Metodos de Criação de Entidades

        /// <summary>
        /// Cria a entidade Perfil do facebook
        /// </summary>
        /// <param name="perfilFacebook"></param>
        /// <returns></returns>
        private Entidade CriarEntidadePerfilFacebook(PerfilFacebook perfilFacebook)
        {
            // The configured "Perfil" entry maps the interface names used below to attribute names
            // of the entity model named by NomeNoCaseboard. If the entry is missing,
            // FirstOrDefault returns null and the next line throws, which btnConfirmar_Click
            // reports.
            EntidadePadrao entidadePerfil = itemPadraoFacebook.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Perfil");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePerfil.NomeNoCaseboard);

            // UsuarioLogado is read with ?. so a missing logged user gives the entity a null ID.
            // The link creators read it without ?. and so need a logged user.
            Entidade entidadeFacebook = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributo = entidadeFacebook.GetJAtributos();

            // Origem is written first but is not counted in quantidadeAtributos, so it alone does
            // not make the entity worth returning.
            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosEntidadesPadrao);

            // Counts attributes actually written: CriarAtributoEntidade returns 1 for each
            // non-empty value placed in an empty slot and 0 otherwise. Example: a profile with
            // only Nome and Email filled gives 2. A profile with every field empty and no photos
            // gives 0, and the method returns null.
            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.IDFacebook, entidadePerfil, entidadeModelo, "ID Facebook");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.Usuario, entidadePerfil, entidadeModelo, "Usuário");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.Nome, entidadePerfil, entidadeModelo, "Nome");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.Biografia, entidadePerfil, entidadeModelo, "Biografia");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.Alvo.ToString(), entidadePerfil, entidadeModelo, "Alvo");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.Email, entidadePerfil, entidadeModelo, "E-mail");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.Telefone, entidadePerfil, entidadeModelo, "Telefone");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.Genero, entidadePerfil, entidadeModelo, "Gênero");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.DataNascimento, entidadePerfil, entidadeModelo, "Data de Nascimento");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.Idiomas, entidadePerfil, entidadeModelo, "Idiomas");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.Endereco, entidadePerfil, entidadeModelo, "Endereço");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.Bairro, entidadePerfil, entidadeModelo, "Bairro");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.Relacionamento, entidadePerfil, entidadeModelo, "Relacionamento");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.Apelidos, entidadePerfil, entidadeModelo, "Apelidos");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.Interesses, entidadePerfil, entidadeModelo, "Interesses");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.Religiao, entidadePerfil, entidadeModelo, "Religião");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.PreferenciaPolitica, entidadePerfil, entidadeModelo, "Preferência Política");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.NumeroSeguidores, entidadePerfil, entidadeModelo, "Número de Seguidores");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.Sites, entidadePerfil, entidadeModelo, "Sites");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.UrlFotoCapa, entidadePerfil, entidadeModelo, "URL Foto da Capa");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilFacebook?.UrlFotoPerfil, entidadePerfil, entidadeModelo, "URL Foto do Perfil");

            // Photos are wrapped in Arquivo objects named after the profile's Nome and stored,
            // each in its own attribute, as the JSON string from ToJObject(true).
            Arquivo arquivoFotoCapa = null;
            Arquivo arquivoFotoPerfil = null;

            // perfilFacebook is dereferenced here without ?., so the method needs a non-null
            // profile even though the field reads above tolerate null.
            if (perfilFacebook.FotoCapa != null)
            {
                arquivoFotoCapa = new Arquivo()
                {
                    Binario = perfilFacebook.FotoCapa,
                    NomeArquivo = perfilFacebook.Nome
                };

                quantidadeAtributos += CriarAtributoEntidade(jAtributo, arquivoFotoCapa.ToJObject(true).ToString(), entidadePerfil, entidadeModelo, "Foto da Capa");
            }

            if (perfilFacebook.FotoPerfil != null)
            {
                arquivoFotoPerfil = new Arquivo()
                {
                    Binario = perfilFacebook.FotoPerfil,
                    NomeArquivo = perfilFacebook.Nome
                };

                quantidadeAtributos += CriarAtributoEntidade(jAtributo, arquivoFotoPerfil.ToJObject(true).ToString(), entidadePerfil, entidadeModelo, "Foto do Perfil");
            }
            else
            {
                // When no profile photo bytes were supplied but a URL is present, the photo is
                // downloaded through the configured proxy. A failed download returns null, and the
                // photo is then simply left out.
                if (perfilFacebook.FotoPerfil == null && !String.IsNullOrEmpty(perfilFacebook.UrlFotoPerfil))
                {
                    var fotoDowload = DownloadImage(perfilFacebook.UrlFotoPerfil);
                    if (fotoDowload != null)
                    {
                        //seta no perfil e nos arquivos
                        perfilFacebook.FotoPerfil = fotoDowload;
                        // The downloaded bytes were also written back to the profile object, which
                        // is the caller's instance. So a later build of the same object, for
                        // example as a friend of another selected profile, skips the download.
                        arquivoFotoPerfil = new Arquivo()
                        {
                            Binario = fotoDowload,
                            NomeArquivo = perfilFacebook?.Nome
                        };

                        quantidadeAtributos += CriarAtributoEntidade(jAtributo, arquivoFotoPerfil.ToJObject(true).ToString(), entidadePerfil, entidadeModelo, "Foto do Perfil");
                    }
                }
            }

            // The hash is set and the attributes are stored only when at least one attribute was
            // written; otherwise the new Entidade is dropped and null returned.
            if (quantidadeAtributos > 0)
            {
                // Discriminators are the model attributes flagged Discriminador.
                // AdicionarEntidadeNaListaDeEntidades later compares HashDiscriminadores to match
                // entities built from different sources.
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                entidadeFacebook.SetJAtributos(jAtributo);

                // Only the profile photo becomes the display image; the cover photo is kept as an
                // attribute only.
                if (arquivoFotoPerfil != null)
                {
                    entidadeFacebook.ImagemExibicao = arquivoFotoPerfil;
                }

                return entidadeFacebook;
            }

            return null;
        }

        /// <summary>
        /// Builds a minimal profile entity for the author of a comment, from its Facebook ID and
        /// name only.
        /// </summary>
        private Entidade CriarEntidadePerfilComentarioFacebook(ComentarioFacebook comentarioFacebook)
        {
            EntidadePadrao entidadePerfil = itemPadraoFacebook.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Perfil");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePerfil.NomeNoCaseboard);

            Entidade entidadeFacebook = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributo = entidadeFacebook.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosEntidadesPadrao);

            int quantidadeAtributos = 0;

            // Empty ID and name are replaced with a single space on the comment object itself, so
            // both pass the non-empty test in CriarAtributoEntidade. The method thus returns an
            // entity even for a comment with no author data, and two such commenters get identical
            // values.
            if(String.IsNullOrEmpty(comentarioFacebook.IDFacebook))
                comentarioFacebook.IDFacebook = " ";
            
            if (String.IsNullOrEmpty(comentarioFacebook.Nome))
                comentarioFacebook.Nome = " ";

            quantidadeAtributos += CriarAtributoEntidade(jAtributo, comentarioFacebook?.IDFacebook, entidadePerfil, entidadeModelo, "ID Facebook");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, comentarioFacebook?.Nome, entidadePerfil, entidadeModelo, "Nome");

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                entidadeFacebook.SetJAtributos(jAtributo);

                return entidadeFacebook;
            }

            return null;
        }

        /// <summary>
        /// Builds a profile entity for a user who liked a publication, using the photo bytes, when
        /// present, as its display image.
        /// </summary>
        private Entidade CriarEntidadePerfilCurtidaFacebook(CurtidaFacebook curtidaFacebook)
        {
            EntidadePadrao entidadePerfil = itemPadraoFacebook.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Perfil");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePerfil.NomeNoCaseboard);

            Entidade entidadeFacebook = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributo = entidadeFacebook.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosEntidadesPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoEntidade(jAtributo, curtidaFacebook?.IDFacebook, entidadePerfil, entidadeModelo, "ID Facebook");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, curtidaFacebook?.Nome, entidadePerfil, entidadeModelo, "Nome");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, curtidaFacebook?.UrlFoto, entidadePerfil, entidadeModelo, "URL Foto do Perfil");

            Arquivo arquivoFotoPerfil = null;

            // curtidaFacebook is dereferenced here without ?., so a null like entry is not
            // supported.
            if (curtidaFacebook.Foto != null)
            {
                arquivoFotoPerfil = new Arquivo()
                {
                    Binario = curtidaFacebook.Foto,
                    NomeArquivo = curtidaFacebook.Nome
                };

                quantidadeAtributos += CriarAtributoEntidade(jAtributo, arquivoFotoPerfil.ToJObject(true).ToString(), entidadePerfil, entidadeModelo, "Foto do Perfil");
            }

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                entidadeFacebook.SetJAtributos(jAtributo);

                if (arquivoFotoPerfil != null)
                {
                    entidadeFacebook.ImagemExibicao = arquivoFotoPerfil;
                }

                return entidadeFacebook;
            }

            return null;
        }

        /// <summary>
        /// Marked users carry only Usuario, so an entity is returned only when that value is
        /// non-empty. marcadoFacebook is read without ?. and must be non-null.
        /// </summary>
        private Entidade CriarEntidadePerfilMarcadoFacebook(MarcadoFacebook marcadoFacebook)
        {
            EntidadePadrao entidadePerfil = itemPadraoFacebook.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Perfil");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePerfil.NomeNoCaseboard);

            Entidade entidadeFacebook = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributo = entidadeFacebook.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosEntidadesPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoEntidade(jAtributo, marcadoFacebook.Usuario, entidadePerfil, entidadeModelo, "Usuário");

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                entidadeFacebook.SetJAtributos(jAtributo);

                return entidadeFacebook;
            }

            return null;
        }

        private Entidade CriarEntidadePublicacaoFacebook(PublicacaoFacebook publicacao)
        {
            // Despite its name, entidadePerfil here holds the "Publicação" configuration entry,
            // and the attribute names below are resolved against it.
            EntidadePadrao entidadePerfil = itemPadraoFacebook.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Publicação");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePerfil.NomeNoCaseboard);

            Entidade entidadeFacebook = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributo = entidadeFacebook.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosEntidadesPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.IDPublicacao, entidadePerfil, entidadeModelo, "ID Publicação");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.IDFacebook, entidadePerfil, entidadeModelo, "ID Facebook");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.Descricao, entidadePerfil, entidadeModelo, "Descrição");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.Repost.ToString(), entidadePerfil, entidadeModelo, "Repost");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.IDRepost, entidadePerfil, entidadeModelo, "ID Repost");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.NumeroCurtidas, entidadePerfil, entidadeModelo, "Número de Curtidas");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.DataPublicacao, entidadePerfil, entidadeModelo, "Data de Publicação");

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                entidadeFacebook.SetJAtributos(jAtributo);

                return entidadeFacebook;
            }

            return null;
        }

        private Entidade CriarEntidadeMidiaFacebook(MidiaFacebook midiaFacebook)
        {
            // Here entidadePerfil holds the "Mídia" entry. The media entity records publication
            // ID, description, URL and Path, with no binary content attached.
            EntidadePadrao entidadePerfil = itemPadraoFacebook.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Mídia");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePerfil.NomeNoCaseboard);

            Entidade entidadeFacebook = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributo = entidadeFacebook.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosEntidadesPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoEntidade(jAtributo, midiaFacebook?.IDPublicacao, entidadePerfil, entidadeModelo, "ID Publicação");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, midiaFacebook?.DescricaoMidia, entidadePerfil, entidadeModelo, "Descrição Mídia");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, midiaFacebook?.UrlMidia, entidadePerfil, entidadeModelo, "URL Mídia");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, midiaFacebook?.Path, entidadePerfil, entidadeModelo, "Path");

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                entidadeFacebook.SetJAtributos(jAtributo);

                return entidadeFacebook;
            }

            return null;
        }

        /// <summary>
        /// Builds the institution entity from the Facebook ID and institution name. Course and
        /// period go on the link instead.
        /// </summary>
        private Entidade CriarEntidadeInstituicaoEnsinoFacebook(Educacao educacao)
        {
            EntidadePadrao entidadePerfil = itemPadraoFacebook.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Instituição de Ensino");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePerfil.NomeNoCaseboard);

            Entidade entidadeFacebook = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributo = entidadeFacebook.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosEntidadesPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoEntidade(jAtributo, educacao?.IDFacebook, entidadePerfil, entidadeModelo, "ID Facebook");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, educacao?.Intituicao, entidadePerfil, entidadeModelo, "Instituição");

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                entidadeFacebook.SetJAtributos(jAtributo);

                return entidadeFacebook;
            }

            return null;
        }

        /// <summary>
        /// Builds the employer entity from ID, company and place. Position and period go on the
        /// link.
        /// </summary>
        private Entidade CriarEntidadeOndeTrabalhouFacebook(Trabalho trabalho)
        {
            EntidadePadrao entidadePerfil = itemPadraoFacebook.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Empresa");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePerfil.NomeNoCaseboard);

            Entidade entidadeFacebook = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributo = entidadeFacebook.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosEntidadesPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoEntidade(jAtributo, trabalho?.IDFacebook, entidadePerfil, entidadeModelo, "ID Facebook");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, trabalho?.Empresa, entidadePerfil, entidadeModelo, "Empresa");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, trabalho?.Local, entidadePerfil, entidadeModelo, "Local");

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                entidadeFacebook.SetJAtributos(jAtributo);

                return entidadeFacebook;
            }

            return null;
        }

        /// <summary>
        /// Builds an address entity from the ID, type and name of a place where the profile lived.
        /// </summary>
        private Entidade CriarEntidadeOndeMorouFacebook(LocalOndeMorou moradia)
        {
            EntidadePadrao entidadePerfil = itemPadraoFacebook.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Endereço");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePerfil.NomeNoCaseboard);

            Entidade entidadeFacebook = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributo = entidadeFacebook.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosEntidadesPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoEntidade(jAtributo, moradia?.IDFacebook, entidadePerfil, entidadeModelo, "ID Facebook");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, moradia?.Tipo, entidadePerfil, entidadeModelo, "Tipo");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, moradia?.Nome, entidadePerfil, entidadeModelo, "Nome");

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                entidadeFacebook.SetJAtributos(jAtributo);

                return entidadeFacebook;
            }

            return null;
        }

        /// <summary>
        /// Family members reuse the "Perfil" entity, with IDMembro written into the same "ID
        /// Facebook" attribute as a profile's IDFacebook. So a relative who is also a friend can
        /// merge with that profile when their HashDiscriminadores match.
        /// </summary>
        private Entidade CriarEntidadePerfilMembroFamiliaFacebook(MembroFamilia membroFamilia)
        {
            EntidadePadrao entidadePerfil = itemPadraoFacebook.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Perfil");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePerfil.NomeNoCaseboard);

            Entidade entidadeFacebook = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributo = entidadeFacebook.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosEntidadesPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoEntidade(jAtributo, membroFamilia?.IDMembro, entidadePerfil, entidadeModelo, "ID Facebook");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, membroFamilia?.Nome, entidadePerfil, entidadeModelo, "Nome");

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                entidadeFacebook.SetJAtributos(jAtributo);

                return entidadeFacebook;
            }

            return null;
        }

        #endregion

        #region Metodos de Criação de Ligações

        /// <summary>
        /// Shared link creator for publications, media, marks, likes, addresses, friends and
        /// followers. nome selects the configured LigacaoPadrao by NomeNaInterface, and etiqueta
        /// becomes its Descrição, the only counted attribute, so an empty label yields null.
        /// Example: a call with "Amigo" finds the "Amigo" entry, creates a link from entidadeA to
        /// entidadeB and stores the label.
        /// </summary>
        private Ligacao CriarLigacaoFacebook(Entidade entidadeA, Entidade entidadeB, string nome, string etiqueta)
        {
            // A nome missing from the configuration's Ligacoes leaves ligacaoPadrao null, and the
            // next line throws; btnConfirmar_Click catches it.
            LigacaoPadrao ligacaoPadrao = itemPadraoFacebook.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);

            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            // UsuarioLogado is read without ?. here, so building links requires a logged user.
            Ligacao ligacaoFacebook = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

            JObject jAtributo = ligacaoFacebook.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosLigacaoPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoLigacao(jAtributo, etiqueta, ligacaoPadrao, ligacaoModelo, "Descrição");

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = ligacaoModelo.Nome,
                    AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                ligacaoFacebook.SetJAtributos(jAtributo);

                // The null-end test comes after the attributes are stored, so a link with a
                // missing end is discarded only at this point.
                if (entidadeA == null || entidadeB == null)
                {
                    return null;
                }

                // EntidadeA and EntidadeB are assigned again after the attributes are set.
                ligacaoFacebook.EntidadeA = entidadeA;
                ligacaoFacebook.EntidadeB = entidadeB;

                return ligacaoFacebook;
            }

            return null;
        }

        /// <summary>
        /// Stores the comment's date and text on the link from commenter to publication, plus the
        /// translated "Comentario" label as Descrição.
        /// </summary>
        private Ligacao CriarLigacaoComentarioFacebook(Entidade perfil, Entidade publicacao, ComentarioFacebook comentario, string nome)
        {
            LigacaoPadrao ligacaoPadrao = itemPadraoFacebook.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);

            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            Ligacao ligacaoFacebook = new Ligacao(ligacaoModelo, perfil, publicacao, App.UsuarioLogado.UsuarioID);

            JObject jAtributo = ligacaoFacebook.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosLigacaoPadrao);

            int quantidadeAtributos = 0;

            // Null values become empty strings, so the ToString call and the attribute calls below
            // do not dereference null. An empty value is then skipped by CriarAtributoLigacao.
            // Like the commenter entity, this writes into the caller's comment object.
            if(String.IsNullOrEmpty(comentario.DataComentario))
                comentario.DataComentario =  "";

            if (String.IsNullOrEmpty(comentario.Descricao))
                comentario.Descricao =  "";

            quantidadeAtributos += CriarAtributoLigacao(jAtributo, comentario.DataComentario.ToString(), ligacaoPadrao, ligacaoModelo, "Data do Comentário");
            quantidadeAtributos += CriarAtributoLigacao(jAtributo, comentario.Descricao, ligacaoPadrao, ligacaoModelo, "Descrição do Comentário");
            // The label alone gives a count of 1 when date and text are empty, so a comment link
            // is still produced as long as the label is non-empty.
            quantidadeAtributos += CriarAtributoLigacao(jAtributo, Lang.Label("Comentario"), ligacaoPadrao, ligacaoModelo, "Descrição");


            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = ligacaoModelo.Nome,
                    AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                ligacaoFacebook.SetJAtributos(jAtributo);

                if (perfil == null || publicacao == null)
                {
                    return null;
                }

                ligacaoFacebook.EntidadeA = perfil;
                ligacaoFacebook.EntidadeB = publicacao;

                return ligacaoFacebook;
            }

            return null;
        }

        /// <summary>
        /// Links profile to institution, carrying course, period and the "Estudou_Estuda" label.
        /// educacao is dereferenced directly and must be non-null.
        /// </summary>
        private Ligacao CriarLigacaoInstituicaoEnsinoFacebook(Entidade perfil, Entidade instituicao, Educacao educacao, string nome)
        {
            LigacaoPadrao ligacaoPadrao = itemPadraoFacebook.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);

            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            Ligacao ligacaoFacebook = new Ligacao(ligacaoModelo, perfil, instituicao, App.UsuarioLogado.UsuarioID);

            JObject jAtributo = ligacaoFacebook.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosLigacaoPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoLigacao(jAtributo, educacao.Curso.ToString(), ligacaoPadrao, ligacaoModelo, "Curso");
            quantidadeAtributos += CriarAtributoLigacao(jAtributo, educacao.Periodo, ligacaoPadrao, ligacaoModelo, "Período");
            quantidadeAtributos += CriarAtributoLigacao(jAtributo, Lang.Label("Estudou_Estuda"), ligacaoPadrao, ligacaoModelo, "Descrição");

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = ligacaoModelo.Nome,
                    AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                ligacaoFacebook.SetJAtributos(jAtributo);

                if (perfil == null || instituicao == null)
                {
                    return null;
                }

                ligacaoFacebook.EntidadeA = perfil;
                ligacaoFacebook.EntidadeB = instituicao;

                return ligacaoFacebook;
            }

            return null;
        }

        /// <summary>
        /// Links profile to company, carrying position, period and the "Trabalhou_Trabalha" label.
        /// trabalho must be non-null.
        /// </summary>
        private Ligacao CriarLigacaoEmpresaFacebook(Entidade perfil, Entidade empresa, Trabalho trabalho, string nome)
        {
            LigacaoPadrao ligacaoPadrao = itemPadraoFacebook.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);

            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            Ligacao ligacaoFacebook = new Ligacao(ligacaoModelo, perfil, empresa, App.UsuarioLogado.UsuarioID);

            JObject jAtributo = ligacaoFacebook.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosLigacaoPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoLigacao(jAtributo, trabalho.Cargo, ligacaoPadrao, ligacaoModelo, "Cargo");
            quantidadeAtributos += CriarAtributoLigacao(jAtributo, trabalho.Periodo, ligacaoPadrao, ligacaoModelo, "Período");
            quantidadeAtributos += CriarAtributoLigacao(jAtributo, Lang.Label("Trabalhou_Trabalha"), ligacaoPadrao, ligacaoModelo, "Descrição");

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = ligacaoModelo.Nome,
                    AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                ligacaoFacebook.SetJAtributos(jAtributo);

                if (perfil == null || empresa == null)
                {
                    return null;
                }

                ligacaoFacebook.EntidadeA = perfil;
                ligacaoFacebook.EntidadeB = empresa;

                return ligacaoFacebook;
            }

            return null;
        }

        /// <summary>
        /// Links profile to relative, with the kinship value written via ToString as "Tipo de
        /// Parentesco" next to the "Familiar" label.
        /// </summary>
        private Ligacao CriarLigacaoMembroFamiliaFacebook(Entidade perfil, Entidade perfilMembro, MembroFamilia membro, string nome)
        {
            LigacaoPadrao ligacaoPadrao = itemPadraoFacebook.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);

            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            Ligacao ligacaoFacebook = new Ligacao(ligacaoModelo, perfil, perfilMembro, App.UsuarioLogado.UsuarioID);

            JObject jAtributo = ligacaoFacebook.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosLigacaoPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoLigacao(jAtributo, membro.Parentesco.ToString(), ligacaoPadrao, ligacaoModelo, "Tipo de Parentesco");
            quantidadeAtributos += CriarAtributoLigacao(jAtributo, Lang.Label("Familiar"), ligacaoPadrao, ligacaoModelo, "Descrição");

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = ligacaoModelo.Nome,
                    AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                ligacaoFacebook.SetJAtributos(jAtributo);

                if (perfil == null || perfilMembro == null)
                {
                    return null;
                }

                ligacaoFacebook.EntidadeA = perfil;
                ligacaoFacebook.EntidadeB = perfilMembro;

                return ligacaoFacebook;
            }

            return null;
        }

        #endregion

        #endregion
        
        #region INSTAGRAM

        /// <summary>
        /// Cria as entidades e ligações no modelo para o instagram
        /// </summary>
        private void CriarEntidadesELigacoesModeloInstagram()
        {
            // Same Origem setup as for Facebook, now valued "Instagram", so everything built from
            // here on carries that origin.
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros() { ValorAtributo = "Instagram", GerarHash = false, MascaraCustomizada = string.Empty, AtributoModelo = atributosPadraoEntidade.FirstOrDefault(ent => ent.Nome == "Origem") };
            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros() { ValorAtributo = "Instagram", GerarHash = false, MascaraCustomizada = string.Empty, AtributoModelo = atributosPadraoLigacao.FirstOrDefault(ent => ent.Nome == "Origem") };

            // Follows the Facebook flow for publications, media, marked users, likes and comments,
            // and adds followers and followed accounts. There are no family, education, work,
            // address or friend blocks for Instagram.
            foreach (var perfil in _selecionadosInstagram)
            {
                Entidade entidadePerfilInstagram = null;

                entidadePerfilInstagram = CriarEntidadePerfilInstagram(perfil);

                if (entidadePerfilInstagram != null)
                {
                    entidadePerfilInstagram = AdicionarEntidadeNaListaDeEntidades(entidadePerfilInstagram);

                    #region Publicacao

                    if (checkboxInstagram.Contains("Publicação"))
                    {
                        foreach (var publicacao in perfil.Publicacoes)
                        {
                            Entidade entidadePubliInstagram = CriarEntidadePublicacaoInstagram(publicacao);

                            if (entidadePubliInstagram != null)
                            {
                                entidadePubliInstagram = AdicionarEntidadeNaListaDeEntidades(entidadePubliInstagram);

                                // Here the profile-to-publication link does go through
                                // AdicionarLigacaoNaListaDeLigacoes.
                                Ligacao ligacaoPubliInstagram = CriarLigacaoInstagram(entidadePerfilInstagram, entidadePubliInstagram, "Perfil x Publicação", Lang.Label("Publicacao"));

                                if (ligacaoPubliInstagram != null)
                                {
                                    AdicionarLigacaoNaListaDeLigacoes(ligacaoPubliInstagram);
                                }

                                #region Midia

                                if (checkboxInstagram.Contains("Mídia"))
                                {
                                    foreach (var midia in publicacao.Midias)
                                    {
                                        Entidade entidadeMidiaInstagram = CriarEntidadeMidiaInstagram(midia);

                                        if (entidadeMidiaInstagram != null)
                                        {
                                            entidadeMidiaInstagram = AdicionarEntidadeNaListaDeEntidades(entidadeMidiaInstagram);

                                            Ligacao ligacaoMidiaInstagram = CriarLigacaoInstagram(entidadePubliInstagram, entidadeMidiaInstagram, "Publicação x Mídia", Lang.Label("Midia"));

                                            if (ligacaoMidiaInstagram != null)
                                            {
                                                AdicionarLigacaoNaListaDeLigacoes(ligacaoMidiaInstagram);
                                            }
                                        }
                                    }
                                }
                                #endregion
                            }

                            #region Marcado

                            if (checkboxInstagram.Contains("Marcado"))
                            {
                                foreach (var marcado in publicacao.Marcados)
                                {
                                    Entidade entidadeMarcadoInstagram = CriarEntidadePerfilMarcadoInstagram(marcado);

                                    if (entidadeMarcadoInstagram != null)
                                    {
                                        entidadeMarcadoInstagram = AdicionarEntidadeNaListaDeEntidades(entidadeMarcadoInstagram);

                                        Ligacao ligacaoMarcadoInstagram = CriarLigacaoInstagram(entidadeMarcadoInstagram, entidadePubliInstagram, "Marcado", Lang.Label("Marcado"));

                                        if (ligacaoMarcadoInstagram != null)
                                        {
                                            AdicionarLigacaoNaListaDeLigacoes(ligacaoMarcadoInstagram);
                                        }
                                    }
                                }
                            }

                            #endregion

                            #region Curtida

                            if (checkboxInstagram.Contains("Curtida"))
                            {
                                foreach (var curtida in publicacao.Curtidas)
                                {
                                    Entidade entidadeCurtidaInstagram = CriarEntidadePerfilCurtidaInstagram(curtida);

                                    if (entidadeCurtidaInstagram != null)
                                    {
                                        entidadeCurtidaInstagram = AdicionarEntidadeNaListaDeEntidades(entidadeCurtidaInstagram);

                                        Ligacao ligacaoCurtidaInstagram = CriarLigacaoInstagram(entidadeCurtidaInstagram, entidadePubliInstagram, "Curtida", Lang.Label("Curtida"));

                                        if (ligacaoCurtidaInstagram != null)
                                        {
                                            AdicionarLigacaoNaListaDeLigacoes(ligacaoCurtidaInstagram);
                                        }
                                    }
                                }
                            }

                            #endregion

                            #region Comentario

                            if (checkboxInstagram.Contains("Comentário"))
                            {
                                foreach (var comentario in publicacao.Comentarios)
                                {
                                    Entidade entidadeComentarioInstagram = CriarEntidadePerfilComentarioInstagram(comentario);

                                    if (entidadeComentarioInstagram != null)
                                    {
                                        entidadeComentarioInstagram = AdicionarEntidadeNaListaDeEntidades(entidadeComentarioInstagram);

                                        Ligacao ligacaoComentarioInstagram = CriarLigacaoComentarioInstagram(entidadeComentarioInstagram, entidadePubliInstagram, comentario, "Comentário");

                                        if (ligacaoComentarioInstagram != null)
                                        {
                                            AdicionarLigacaoNaListaDeLigacoes(ligacaoComentarioInstagram);
                                        }
                                    }
                                }
                            }

                            #endregion
                        }
                    }

                    #endregion

                    #region Seguidor

                    if (checkboxInstagram.Contains("Seguidor"))
                    {
                        // Followers and followed accounts are both PerfilInstagram objects built
                        // with the lighter CriarEntidadePerfilSeguidor_E_Seguindo.
                        foreach (var seguidor in perfil.PerfilSeguidores)
                        {
                            Entidade entidadeSeguidorInstagram = CriarEntidadePerfilSeguidor_E_Seguindo(seguidor);

                            if (entidadeSeguidorInstagram != null)
                            {
                                entidadeSeguidorInstagram = AdicionarEntidadeNaListaDeEntidades(entidadeSeguidorInstagram);

                                Ligacao ligacaoSeguidorInstagram = CriarLigacaoInstagram(entidadePerfilInstagram, entidadeSeguidorInstagram, "Seguidor", Lang.Label("Seguidor(a)"));

                                if (ligacaoSeguidorInstagram != null)
                                {
                                    AdicionarLigacaoNaListaDeLigacoes(ligacaoSeguidorInstagram);
                                }
                            }
                        }
                    }

                    #endregion

                    #region Seguindo

                    // Both follower and followed links start at the selected profile; only the
                    // name and label distinguish "Seguidor" from "Seguindo".
                    if (checkboxInstagram.Contains("Seguindo"))
                    {
                        foreach (var seguindo in perfil.PerfilSeguindo)
                        {
                            Entidade entidadeSeguindoInstagram = CriarEntidadePerfilSeguidor_E_Seguindo(seguindo);

                            if (entidadeSeguindoInstagram != null)
                            {
                                entidadeSeguindoInstagram = AdicionarEntidadeNaListaDeEntidades(entidadeSeguindoInstagram);

                                Ligacao ligacaoSeguindoInstagram = CriarLigacaoInstagram(entidadePerfilInstagram, entidadeSeguindoInstagram, "Seguindo", Lang.Label("Seguindo"));

                                if (ligacaoSeguindoInstagram != null)
                                {
                                    AdicionarLigacaoNaListaDeLigacoes(ligacaoSeguindoInstagram);
                                }
                            }
                        }
                    }

                    #endregion
                }
            }
        }

        #region Metodos de Criação de Entidades

        /// <summary>
        /// Cria a entidade Perfil do instagram
        /// </summary>
        /// <param name="perfilInstagram"></param>
        /// <returns></returns>
        private Entidade CriarEntidadePerfilInstagram(PerfilInstagram perfilInstagram)
        {
            // Mirrors the Facebook profile builder with Instagram fields. There is no cover photo
            // and no download: only photo bytes already on the profile become the display image.
            EntidadePadrao entidadePerfil = itemPadraoInstagram.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Perfil");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePerfil.NomeNoCaseboard);

            Entidade entidadeInstagram = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributo = entidadeInstagram.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosEntidadesPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.InstagramID, entidadePerfil, entidadeModelo, "Instagram ID");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.Nome, entidadePerfil, entidadeModelo, "Nome");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.Usuario, entidadePerfil, entidadeModelo, "Usuário");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.Privado.ToString(), entidadePerfil, entidadeModelo, "Privado");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.Alvo.ToString(), entidadePerfil, entidadeModelo, "Alvo");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.Biografia, entidadePerfil, entidadeModelo, "Biografia");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.Email, entidadePerfil, entidadeModelo, "E-mail");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.Telefone, entidadePerfil, entidadeModelo, "Telefone");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.LinkExterno, entidadePerfil, entidadeModelo, "Link Externo");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.LinkComTema, entidadePerfil, entidadeModelo, "Link Com Tema");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.NumeroSeguidores.ToString(), entidadePerfil, entidadeModelo, "Número Seguidores");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.NumeroSeguindo.ToString(), entidadePerfil, entidadeModelo, "Número Seguindo");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.UrlFotoPerfil, entidadePerfil, entidadeModelo, "URL Foto do Perfil");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.Localizacao, entidadePerfil, entidadeModelo, "Localização");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.NumeroPublicacoes, entidadePerfil, entidadeModelo, "Número Publicações");

            Arquivo arquivoFotoPerfil = null;

            // perfilInstagram is dereferenced here without ?., so a non-null profile is required.
            if (perfilInstagram.FotoPerfil != null)
            {
                arquivoFotoPerfil = new Arquivo()
                {
                    Binario = perfilInstagram.FotoPerfil,
                    NomeArquivo = perfilInstagram.Nome
                };

                quantidadeAtributos += CriarAtributoEntidade(jAtributo, arquivoFotoPerfil.ToJObject(true).ToString(), entidadePerfil, entidadeModelo, "Foto do Perfil");
            }

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                entidadeInstagram.SetJAtributos(jAtributo);

                if (arquivoFotoPerfil != null)
                {
                    entidadeInstagram.ImagemExibicao = arquivoFotoPerfil;
                }

                return entidadeInstagram;
            }

            return null;
        }

        /// <summary>
        /// Cria a entidade Perfil de seguidor ou seguidinto do instagram
        /// </summary>
        /// <param name="perfilInstagram"></param>
        /// <returns></returns>
        private Entidade CriarEntidadePerfilSeguidor_E_Seguindo(PerfilInstagram perfilInstagram)
        {
            // Builds a lighter profile for followers and followed accounts: ID, name, user,
            // Privado, Alvo, photo URL and photo bytes. These share attribute names with the full
            // profile builder, so a follower who is also a selected profile can merge with it when
            // the hashes are equal.
            EntidadePadrao entidadePerfil = itemPadraoInstagram.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Perfil");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePerfil.NomeNoCaseboard);

            Entidade entidadeInstagram = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributo = entidadeInstagram.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosEntidadesPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.InstagramID, entidadePerfil, entidadeModelo, "Instagram ID");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.Nome, entidadePerfil, entidadeModelo, "Nome");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.Usuario, entidadePerfil, entidadeModelo, "Usuário");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.Privado.ToString(), entidadePerfil, entidadeModelo, "Privado");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.Alvo.ToString(), entidadePerfil, entidadeModelo, "Alvo");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilInstagram?.UrlFotoPerfil, entidadePerfil, entidadeModelo, "URL Foto do Perfil");

            Arquivo arquivoFotoPerfil = null;

            if (perfilInstagram.FotoPerfil != null)
            {
                arquivoFotoPerfil = new Arquivo()
                {
                    Binario = perfilInstagram.FotoPerfil,
                    NomeArquivo = perfilInstagram.Nome
                };

                quantidadeAtributos += CriarAtributoEntidade(jAtributo, arquivoFotoPerfil.ToJObject(true).ToString(), entidadePerfil, entidadeModelo, "Foto do Perfil");
            }

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                entidadeInstagram.SetJAtributos(jAtributo);

                if (arquivoFotoPerfil != null)
                {
                    entidadeInstagram.ImagemExibicao = arquivoFotoPerfil;
                }

                return entidadeInstagram;
            }

            return null;
        }

        /// <summary>
        /// Commenters on Instagram get only ID and user name. Unlike the Facebook version, empty
        /// values are not replaced, so a comment with neither yields null and is skipped together
        /// with its link.
        /// </summary>
        private Entidade CriarEntidadePerfilComentarioInstagram(ComentarioInstagram comentarioInstagram)
        {
            EntidadePadrao entidadePerfil = itemPadraoInstagram.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Perfil");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePerfil.NomeNoCaseboard);

            Entidade entidadeInstagram = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributo = entidadeInstagram.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosEntidadesPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoEntidade(jAtributo, comentarioInstagram?.IDInstagram, entidadePerfil, entidadeModelo, "Instagram ID");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, comentarioInstagram?.Usuario, entidadePerfil, entidadeModelo, "Usuário");

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                entidadeInstagram.SetJAtributos(jAtributo);

                return entidadeInstagram;
            }

            return null;
        }

        /// <summary>
        /// Same two-attribute profile as for commenters, here for users who liked a publication.
        /// </summary>
        private Entidade CriarEntidadePerfilCurtidaInstagram(CurtidaInstagram curtidaInstagram)
        {
            EntidadePadrao entidadePerfil = itemPadraoInstagram.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Perfil");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePerfil.NomeNoCaseboard);

            Entidade entidadeInstagram = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributo = entidadeInstagram.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosEntidadesPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoEntidade(jAtributo, curtidaInstagram?.IDInstagram, entidadePerfil, entidadeModelo, "Instagram ID");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, curtidaInstagram?.Usuario, entidadePerfil, entidadeModelo, "Usuário");

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                entidadeInstagram.SetJAtributos(jAtributo);

                return entidadeInstagram;
            }

            return null;
        }

        /// <summary>
        /// Same two-attribute profile, here for users marked in a publication.
        /// </summary>
        private Entidade CriarEntidadePerfilMarcadoInstagram(MarcadoInstagram marcadoInstagram)
        {
            EntidadePadrao entidadePerfil = itemPadraoInstagram.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Perfil");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePerfil.NomeNoCaseboard);

            Entidade entidadeInstagram = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributo = entidadeInstagram.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosEntidadesPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoEntidade(jAtributo, marcadoInstagram?.IDInstagram, entidadePerfil, entidadeModelo, "Instagram ID");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, marcadoInstagram?.Usuario, entidadePerfil, entidadeModelo, "Usuário");

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                entidadeInstagram.SetJAtributos(jAtributo);

                return entidadeInstagram;
            }

            return null;
        }

        private Entidade CriarEntidadePublicacaoInstagram(PublicacaoInstagram publicacao)
        {
            // entidadePerfil holds the "Publicação" entry. Attributes include title, location,
            // type, likes count, hashtags and date.
            EntidadePadrao entidadePerfil = itemPadraoInstagram.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Publicação");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePerfil.NomeNoCaseboard);

            Entidade entidadeInstagram = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributo = entidadeInstagram.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosEntidadesPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.IDPublicacao, entidadePerfil, entidadeModelo, "ID Publicação");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.IDInstagram, entidadePerfil, entidadeModelo, "ID Instagram");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.Usuario, entidadePerfil, entidadeModelo, "Usuário");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.Titulo, entidadePerfil, entidadeModelo, "Título");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.Descricao, entidadePerfil, entidadeModelo, "Descrição");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.Localizacao, entidadePerfil, entidadeModelo, "Localização");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.TipoDePublicacao.ToString(), entidadePerfil, entidadeModelo, "Tipo De Publicação");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.TipoDeMidia, entidadePerfil, entidadeModelo, "Tipo De Mídia");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.NumeroLikes.ToString(), entidadePerfil, entidadeModelo, "Número de Likes");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.HashTags, entidadePerfil, entidadeModelo, "HashTags");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.DataPublicacao.ToString(), entidadePerfil, entidadeModelo, "Data de Publicação");


            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                entidadeInstagram.SetJAtributos(jAtributo);

                return entidadeInstagram;
            }

            return null;
        }

        /// <summary>
        /// Media entity described by its own ID, the publication ID, user, type and Path; no binary
        /// content is attached.
        /// </summary>
        private Entidade CriarEntidadeMidiaInstagram(MidiaInstagram midiaInstagram)
        {
            EntidadePadrao entidadePerfil = itemPadraoInstagram.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Mídia");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePerfil.NomeNoCaseboard);

            Entidade entidadeInstagram = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributo = entidadeInstagram.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosEntidadesPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoEntidade(jAtributo, midiaInstagram?.IDMidia, entidadePerfil, entidadeModelo, "ID Mídia");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, midiaInstagram?.IDPublicacao, entidadePerfil, entidadeModelo, "ID Publicação");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, midiaInstagram?.Usuario, entidadePerfil, entidadeModelo, "Usuário");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, midiaInstagram?.Tipo, entidadePerfil, entidadeModelo, "Tipo");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, midiaInstagram?.Path, entidadePerfil, entidadeModelo, "Path");

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                entidadeInstagram.SetJAtributos(jAtributo);

                return entidadeInstagram;
            }

            return null;
        }

        #endregion

        #region Metodos de Criação de Ligações

        /// <summary>
        /// Instagram counterpart of CriarLigacaoFacebook, with one Descrição label as the only
        /// counted attribute. The ends are assigned as passed, with no null test on them.
        /// </summary>
        private Ligacao CriarLigacaoInstagram(Entidade entidadeA, Entidade entidadeB, string nome, string etiqueta)
        {
            LigacaoPadrao ligacaoPadrao = itemPadraoInstagram.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);

            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            Ligacao ligacaoInstagram = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

            JObject jAtributo = ligacaoInstagram.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosLigacaoPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoLigacao(jAtributo, etiqueta, ligacaoPadrao, ligacaoModelo, "Descrição");

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = ligacaoModelo.Nome,
                    AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                ligacaoInstagram.SetJAtributos(jAtributo);

                ligacaoInstagram.EntidadeA = entidadeA;
                ligacaoInstagram.EntidadeB = entidadeB;

                return ligacaoInstagram;
            }

            return null;
        }

        /// <summary>
        /// Comment link from commenter to publication, with the date (via ToString), the text and
        /// the "Comentario" label. comentario must be non-null, and empty values are left as they
        /// are.
        /// </summary>
        private Ligacao CriarLigacaoComentarioInstagram(Entidade perfil, Entidade publicacao, ComentarioInstagram comentario, string nome)
        {
            LigacaoPadrao ligacaoPadrao = itemPadraoInstagram.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);

            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            Ligacao ligacaoFacebook = new Ligacao(ligacaoModelo, perfil, publicacao, App.UsuarioLogado.UsuarioID);

            JObject jAtributo = ligacaoFacebook.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosLigacaoPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoLigacao(jAtributo, comentario.Data.ToString(), ligacaoPadrao, ligacaoModelo, "Data do Comentário");
            quantidadeAtributos += CriarAtributoLigacao(jAtributo, comentario.Descricao, ligacaoPadrao, ligacaoModelo, "Descrição do Comentário");
            quantidadeAtributos += CriarAtributoLigacao(jAtributo, Lang.Label("Comentario"), ligacaoPadrao, ligacaoModelo, "Descrição");


            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = ligacaoModelo.Nome,
                    AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                ligacaoFacebook.SetJAtributos(jAtributo);

                ligacaoFacebook.EntidadeA = perfil;
                ligacaoFacebook.EntidadeB = publicacao;

                return ligacaoFacebook;
            }

            return null;
        }

        #endregion

        #endregion
        
        #region Twitter

        /// <summary>
        /// Cria as entidades e ligações no modelo para o twitter
        /// </summary>
        private void CriarEntidadesELigacoesModeloTwitter()
        {
            // Origem is set to "Twitter" for everything built below.
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros() { ValorAtributo = "Twitter", GerarHash = false, MascaraCustomizada = string.Empty, AtributoModelo = atributosPadraoEntidade.FirstOrDefault(ent => ent.Nome == "Origem") };
            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros() { ValorAtributo = "Twitter", GerarHash = false, MascaraCustomizada = string.Empty, AtributoModelo = atributosPadraoLigacao.FirstOrDefault(ent => ent.Nome == "Origem") };
            
            // Twitter builds only the profile and, when "Publicação" is checked, its publications,
            // each linked from the profile.
            foreach (var perfil in _selecionadosTwitter)
            {
                Entidade entidadePerfilTwitter = null;

                entidadePerfilTwitter = CriarEntidadePerfilTwitter(perfil);

                if (entidadePerfilTwitter != null)
                {
                    entidadePerfilTwitter = AdicionarEntidadeNaListaDeEntidades(entidadePerfilTwitter);

                    #region Publicacao

                    if (checkboxTwitter.Contains("Publicação"))
                    {
                        foreach (var publicacao in perfil.Publicacoes)
                        {
                            Entidade entidadePubliTwitter = CriarEntidadePublicacaoTwitter(publicacao);

                            if (entidadePubliTwitter != null)
                            {
                                entidadePubliTwitter = AdicionarEntidadeNaListaDeEntidades(entidadePubliTwitter);

                                // The label is fixed inside CriarLigacaoTwitter, so only the
                                // configured link name is passed.
                                Ligacao ligacaoPubliTwitter = CriarLigacaoTwitter(entidadePerfilTwitter, entidadePubliTwitter, "Perfil x Publicação");

                                if (ligacaoPubliTwitter != null)
                                {
                                    AdicionarLigacaoNaListaDeLigacoes(ligacaoPubliTwitter);
                                }

                            }
                        }
                    }
                    #endregion

                }
            }
        }

        #region Metodos de Criação de Entidades

        /// <summary>
        /// Cria a entidade Perfil do twitter
        /// </summary>
        /// <param name="perfilTwitter"></param>
        /// <returns></returns>
        private Entidade CriarEntidadePerfilTwitter(PerfilTwitter perfilTwitter)
        {
            // Twitter profile with ID, name, Alvo, biography, site, location, photo URLs and
            // counters, plus cover and profile photo bytes stored as Arquivo JSON. Only the
            // profile photo becomes the display image.
            EntidadePadrao entidadePerfil = itemPadraoTwitter.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Perfil");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePerfil.NomeNoCaseboard);

            Entidade entidadeTwitter = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributo = entidadeTwitter.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosEntidadesPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilTwitter?.IDTwitter, entidadePerfil, entidadeModelo, "Twitter ID");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilTwitter?.Nome, entidadePerfil, entidadeModelo, "Nome");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilTwitter?.Alvo.ToString(), entidadePerfil, entidadeModelo, "Alvo");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilTwitter?.Biografia, entidadePerfil, entidadeModelo, "Biografia");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilTwitter?.Site, entidadePerfil, entidadeModelo, "Site");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilTwitter?.Localizacao, entidadePerfil, entidadeModelo, "Localização");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilTwitter?.UrlFotoCapa, entidadePerfil, entidadeModelo, "URL Foto da Capa");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilTwitter?.UrlFotoPerfil, entidadePerfil, entidadeModelo, "URL Foto do Perfil");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilTwitter?.NumeroSeguidores, entidadePerfil, entidadeModelo, "Número Seguidores");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, perfilTwitter?.NumeroSeguindo, entidadePerfil, entidadeModelo, "Número Seguindo");

            Arquivo arquivoFotoCapa = null;
            Arquivo arquivoFotoPerfil = null;

            // perfilTwitter is dereferenced here without ?., so it must be non-null.
            if (perfilTwitter.FotoCapa != null)
            {
                arquivoFotoCapa = new Arquivo()
                {
                    Binario = perfilTwitter.FotoCapa,
                    NomeArquivo = perfilTwitter.Nome
                };

                quantidadeAtributos += CriarAtributoEntidade(jAtributo, arquivoFotoCapa.ToJObject(true).ToString(), entidadePerfil, entidadeModelo, "Foto da Capa");
            }

            if (perfilTwitter.FotoPerfil != null)
            {
                arquivoFotoPerfil = new Arquivo()
                {
                    Binario = perfilTwitter.FotoPerfil,
                    NomeArquivo = perfilTwitter.Nome
                };

                quantidadeAtributos += CriarAtributoEntidade(jAtributo, arquivoFotoPerfil.ToJObject(true).ToString(), entidadePerfil, entidadeModelo, "Foto do Perfil");
            }

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                entidadeTwitter.SetJAtributos(jAtributo);

                if (arquivoFotoPerfil != null)
                {
                    entidadeTwitter.ImagemExibicao = arquivoFotoPerfil;
                }

                return entidadeTwitter;
            }

            return null;
        }

        private Entidade CriarEntidadePublicacaoTwitter(PublicacaoTwitter publicacao)
        {
            // entidadePerfil holds the "Publicação" entry of the Twitter configuration.
            EntidadePadrao entidadePerfil = itemPadraoTwitter.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Publicação");

            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePerfil.NomeNoCaseboard);

            Entidade entidadeTwitter = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributo = entidadeTwitter.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosEntidadesPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.IDPublicacao, entidadePerfil, entidadeModelo, "ID Publicação");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.IDTwitter, entidadePerfil, entidadeModelo, "Twitter ID");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.Descricao, entidadePerfil, entidadeModelo, "Descrição");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.UrlMidia, entidadePerfil, entidadeModelo, "URL Mídia");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.Curtidas, entidadePerfil, entidadeModelo, "Curtidas");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.Retweet, entidadePerfil, entidadeModelo, "Retweet");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.HashTags, entidadePerfil, entidadeModelo, "HashTags");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.Marcados, entidadePerfil, entidadeModelo, "Marcados");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.NumeroMarcados.ToString(), entidadePerfil, entidadeModelo, "Número Marcados");
            quantidadeAtributos += CriarAtributoEntidade(jAtributo, publicacao?.DataPublicacao.ToString(), entidadePerfil, entidadeModelo, "Data de Publicação");

            Arquivo arquivoMidia = null;

            // Media bytes, when present, are attached as an Arquivo named by IDTwitter and also
            // become the publication's display image.
            if (publicacao?.Midia != null)
            {
                arquivoMidia = new Arquivo()
                {
                    Binario = publicacao?.Midia,
                    NomeArquivo = publicacao.IDTwitter
                };

                quantidadeAtributos += CriarAtributoEntidade(jAtributo, arquivoMidia.ToJObject(true).ToString(), entidadePerfil, entidadeModelo, "Mídia");
            }


            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                entidadeTwitter.SetJAtributos(jAtributo);

                if (arquivoMidia != null)
                {
                    entidadeTwitter.ImagemExibicao = arquivoMidia;
                }
                return entidadeTwitter;
            }

            return null;
        }

        #endregion

        #region Metodos de Criação de Ligações

        /// <summary>
        /// Twitter link creator, used only for profile to publication. Its Descrição is always the
        /// translated "Publicacao" label, so a non-empty label is enough to produce a link.
        /// </summary>
        private Ligacao CriarLigacaoTwitter(Entidade entidadeA, Entidade entidadeB, string nome)
        {
            LigacaoPadrao ligacaoPadrao = itemPadraoTwitter.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);

            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            Ligacao ligacaoTwitter = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

            JObject jAtributo = ligacaoTwitter.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributo, parametrosSetAtributosLigacaoPadrao);

            int quantidadeAtributos = 0;

            quantidadeAtributos += CriarAtributoLigacao(jAtributo, Lang.Label("Publicacao"), ligacaoPadrao, ligacaoModelo, "Descrição");

            if (quantidadeAtributos > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = ligacaoModelo.Nome,
                    AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributo, parametros);
                ligacaoTwitter.SetJAtributos(jAtributo);

                ligacaoTwitter.EntidadeA = entidadeA;
                ligacaoTwitter.EntidadeB = entidadeB;

                return ligacaoTwitter;
            }

            return null;
        }

        #endregion

        #endregion

        #region Metodos Reutilizados 

        /// <summary>
        /// Shared by all entity builders. It resolves an interface name to a model attribute in two
        /// steps: the AtributoPadrao by NomeNaInterface in the configuration entry, then the
        /// AtributoModelo whose Nome equals its NomeNoCaseboard. Both results are dereferenced, so
        /// a name missing from either throws. jAtributos must contain an "AtributosEspecificos"
        /// object.
        /// </summary>
        public static int CriarAtributoEntidade(JObject jAtributos, string jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);

            AtributoModelo atributo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            // Each attribute is written at most once: a value already present is kept and a null
            // or empty value is skipped, both returning 0. Example: a first call for "Nome" with
            // "abc" returns 1; a second call with "xyz" returns 0, and "abc" stays.
            if (jAtributos["AtributosEspecificos"][atributo.Nome] == null && !string.IsNullOrEmpty(jDados))
            {
                var parametrosEntidadeAtributo = new AtributoHelperSetParametros()
                {
                    AtributoModelo = atributo,
                    ValorAtributo = jDados,
                    MascaraCustomizada = "",
                    GerarHash = false

                };

                // GerarHash is false and MascaraCustomizada empty for single values. The callers
                // call SetHashDiscriminadores once, after all attributes are written.
                AtributoHelper.SetValorAtributo(jAtributos, parametrosEntidadeAtributo);
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Link counterpart of CriarAtributoEntidade, with the same two-step lookup and the same
        /// at-most-once rule.
        /// </summary>
        private int CriarAtributoLigacao(JObject jAtributos, string valorAtributo, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);

            AtributoModelo atributo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (jAtributos["AtributosEspecificos"][atributo.Nome] == null && !string.IsNullOrEmpty(valorAtributo))
            {
                var parametrosEntidadeAtributo = new AtributoHelperSetParametros()
                {
                    AtributoModelo = atributo,
                    ValorAtributo = valorAtributo,
                    MascaraCustomizada = "",
                    GerarHash = false

                };
                // Unlike the entity version, an exception from SetValorAtributo is swallowed and
                // counted as 0. That attribute is left out, and the link survives only if another
                // attribute was written.
                try
                {
                    AtributoHelper.SetValorAtributo(jAtributos, parametrosEntidadeAtributo);
                }
                catch
                {
                    return 0;
                }
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Retorna a foto como byte[]
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private byte[] DownloadImage(string url)
        {
            // Fetches the bytes synchronously, so the calling thread, here the one running the
            // confirm click, waits for the download to end.
            try
            {
                // The proxy is read from App.ConfiguracaoCaseboard.ProxyDeRede inside the try, so
                // a failure getting it also ends in null.
                WebClient client = new WebClient();
                //Seta o proxy no cliente
                client.Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy();
                // DownloadData returns the whole response body as a byte array.
                return client.DownloadData(url);
            }
            catch (Exception)
            {
                // Any failure, whether a bad URL, a network error or the proxy, gives null, and
                // the caller then stores no photo.
                return null;
            }
        }

        #endregion
    }
}
