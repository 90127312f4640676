/*
 * Collects attribute values for an entity through fields generated from its model, then either
 * saves the entity or searches for matching ones. Each constructor picks a mode: editing an
 * existing entity, adding one related to a parent entity, or adding one under an involvement
 * label. On load, PreencherItemSelecionado fills the header and rebuilds the fields through
 * PreencherTelaEntidadePrincipal; in edit mode the entity's current values are then written into
 * them. Confirm or search reads the fields back into Entidade and, on success, sets DialogResult
 * to true with Entidade holding the saved or chosen entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Syncfusion.Windows.Tools.Controls;
using System.Windows.Controls.Primitives;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.BLL;
using Ferramenta = _solrezo.Caseboard.Entities.Ferramenta;
using System.Windows.Media.Effects;
using MaterialDesignThemes.Wpf;
using Syncfusion.Windows.Shared;
using Syncfusion.UI.Xaml.Grid;
using _solrezo.UTILS;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AdicionarAlvo : ChromelessWindow
    {
        public ItemPadrao ItemPadrao;
        private List<Aba> abas = new List<Aba>();
        public string TituloJanela { get => this.Title; set => this.Title = value; }
        private int _index { get; set; }
        public List<ModeloItensPadrao> ListaModelos { get; set; }
        public List<ItemPadrao> ListaItensPadrao { get; set; }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Derived on every read from CorJanela through ImagemHelper.EscurecerCor, so it follows
        /// any later change of CorJanela.
        /// </summary>
        public Brush _corJanelaEscura { get => ImagemHelper.EscurecerCor(CorJanela); } 
        public List<Entidade> EntidadesRelacionadas { get; set; } = new List<Entidade>();
        public EntidadeModelo EntidadeModelo { get; set; }
        public Entidade EntidadePai { get; set; }
        public Entidade Entidade { get; set; }
        public string Envolvimento { get; set; }
        public bool Alvo { get; set; }
        /// <summary>
        /// When true, Loaded shows the search button and hides the confirm button.
        /// </summary>
        public bool Pesquisa { get; set; }
        /// <summary>
        /// Set only by the edit constructor; it switches Loaded and PreencherItemSelecionado to the
        /// edit path.
        /// </summary>
        public bool Editar { get; set; }
        /// <summary>
        /// Discriminator hashes supplied by the caller and passed on to ucAlvosFilhos;
        /// btnConfirmar_Click refuses an entity whose HashDiscriminadores equals any of them.
        /// </summary>
        private List<string> ListaDiscriminadores { get; set; } = new List<string>();
        public object ItemPaiSelecionado { get; set; }

        /// <summary>
        /// Edit mode: the model comes from the entity itself, so the generated fields match the
        /// attributes it already has.
        /// </summary>
        public AdicionarAlvo(List<string> listaDiscriminadores, Entidade entidadeEditar)
        {
            InitializeComponent();
            Editar = true;
            Entidade = entidadeEditar;
            EntidadeModelo = entidadeEditar.EntidadeModelo;
            ListaDiscriminadores = listaDiscriminadores;
            TituloJanela = Lang.Label("Editar_Alvos_e_Envolvidos");
            IconeJanela = "WorkFlow";
            Topo = "Topo_WorkFlow";
            CorJanela = Application.Current.Resources["CorOperacoesTelefonicas"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
        }

        /// <summary>
        /// Related-entity mode: Envolvimento stays null, which makes PreencherItemSelecionado show
        /// the parent entity's icon and label.
        /// </summary>
        public AdicionarAlvo(List<string> listaDiscriminadores, Entidade entidadeRelacionada, EntidadeModelo entidadeModelo, bool pesquisa = false)
        {
            InitializeComponent();
            ListaDiscriminadores = listaDiscriminadores;
            EntidadePai = entidadeRelacionada;
            EntidadeModelo = entidadeModelo;
            Pesquisa = pesquisa;
            TituloJanela = Lang.Label("Adicionar_Alvos_e_Envolvidos");
            IconeJanela = "WorkFlow";
            Topo = "Topo_WorkFlow";
            CorJanela = Application.Current.Resources["CorOperacoesTelefonicas"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
        }

        /// <summary>
        /// Involvement mode: the envolvimento text is shown in the header and compared with the
        /// localized "Alvos" label to choose its icon.
        /// </summary>
        public AdicionarAlvo(List<string> listaDiscriminadores, string envolvimento, EntidadeModelo entidadeModelo, bool pesquisa = false)
        {
            InitializeComponent();
            Envolvimento = envolvimento;
            EntidadeModelo = entidadeModelo;
            Pesquisa = pesquisa;
            ListaDiscriminadores = listaDiscriminadores;
            TituloJanela = Lang.Label("Adicionar_Alvos_e_Envolvidos");
            IconeJanela = "WorkFlow";
            Topo = "Topo_WorkFlow";
            CorJanela = Application.Current.Resources["CorOperacoesTelefonicas"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                UCRibbonAreaAbas ucAba = new UCRibbonAreaAbas(abas);
                ucAba.CorJanela = CorJanela;
                ucAba.ImagemIcone = App.Current.Resources[IconeJanela] as ImageSource;
                ucAba.ImagemBackground = App.Current.Resources[Topo] as ImageSource;
                // Must run before the edit step below, since it rebuilds stkAtributos from the
                // model and would otherwise wipe the filled values.
                PreencherItemSelecionado();
                ucAlvosFilhos.SetListaDiscriminadores(ListaDiscriminadores);
                if (Pesquisa)
                {
                    btnPesquisarAlvosEnvolvidos.Visibility = Visibility.Visible;
                    btnConfirmar.Visibility = Visibility.Collapsed;
                }
                if (Editar)
                {
                    // Edit mode has no parent entity or involvement to show, so that card is
                    // hidden.
                    cardItemAlvoEnvolvido.Visibility = Visibility.Collapsed;
                    AtributoUIHelper.PreencherCamposDeEntidadeLigacaoNaUI(Entidade, stkAtributos, null);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Branches are tried in order: edit first, then an empty Envolvimento (related-entity
        /// mode), then the Alvos label; every branch ends by rebuilding the fields from
        /// EntidadeModelo.
        /// </summary>
        private void PreencherItemSelecionado()
        {
            if (Editar)
            {
                imgEntidadeIcone.Source = IconeHelper.GetIcone(Entidade.Icone);
                tblEntidadePadrao.Text = Entidade.GetEtiqueta();
                PreencherTelaEntidadePrincipal(EntidadeModelo);
            }
            else if (String.IsNullOrEmpty(Envolvimento))
            {
                imgAlvoEnvolvido.Source = IconeHelper.GetIcone(EntidadePai.Icone);
                tbItemAlvoEnvolvido.Text = EntidadePai.GetEtiqueta();
                imgEntidadeIcone.Source = IconeHelper.GetIcone(EntidadeModelo.Icones[0]);
                tblEntidadePadrao.Text = EntidadeModelo.NomeExibicao;
                PreencherTelaEntidadePrincipal(EntidadeModelo);
            }
            else if (Envolvimento == Lang.Label("Alvos"))
            {
                imgAlvoEnvolvido.Source = Application.Current.Resources["Alvo_OP"] as ImageSource;
                tbItemAlvoEnvolvido.Text = Envolvimento;
                imgEntidadeIcone.Source = IconeHelper.GetIcone(EntidadeModelo.Icones[0]);
                tblEntidadePadrao.Text = EntidadeModelo.NomeExibicao;
                PreencherTelaEntidadePrincipal(EntidadeModelo);
            }
            else
            {
                imgAlvoEnvolvido.Source = Application.Current.Resources["Envolvidos_OP"] as ImageSource;
                tbItemAlvoEnvolvido.Text = Envolvimento;
                imgEntidadeIcone.Source = IconeHelper.GetIcone(EntidadeModelo.Icones[0]);
                tblEntidadePadrao.Text = EntidadeModelo.NomeExibicao;
                PreencherTelaEntidadePrincipal(EntidadeModelo);
            }
        }

        /// <summary>
        /// Clears the panel and adds one field per model attribute followed by the default entity
        /// attributes, so repeated calls never duplicate fields.
        /// </summary>
        private void PreencherTelaEntidadePrincipal(EntidadeModelo entidadeModelo)
        {
            stkAtributos.Children.Clear();
            foreach (AtributoModelo atributoModelo in entidadeModelo.Atributos)
            {
                stkAtributos.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement);
            }
            foreach (AtributoModelo atributoPadraoEntidade in AtributoHelper.GetAtributosPadraoEntidade(true, true))
            {
                stkAtributos.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoPadraoEntidade, TipoObjeto.Entidade) as UIElement);
            }
            // Every field gets the same spacing: 20 left, 5 top, 40 right, 10 bottom.
            foreach (var child in stkAtributos.Children)
            {
                (child as FrameworkElement).Margin = new Thickness(20, 5, 40, 10);
            }
            // Forces the new fields to be measured and arranged before focus is moved to the first
            // one.
            stkAtributos.UpdateLayout();
            stkAtributos.Children.OfType<UIElement>().First().Focus();
        }

        private void cbbItemAlvoEnvolvido_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnPesquisarAlvosEnvolvidos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A fresh entity is built on every search and used only as a query probe carrying
                // the typed values.
                Entidade = new Entidade(EntidadeModelo, App.UsuarioLogado?.UsuarioID, EntidadeModelo.Icones[0]);
                // A false result stops the search here and leaves the window open with the typed
                // values.
                if (!AtributoUIHelper.InserirAtributosNoObjeto(Entidade, stkAtributos, validarCampos: true))
                {
                    return;
                }
                // Buscar alvos e envolvidos no banco
                List<Entidade> entidadesResultado = EntidadeBO.BuscaEntidadesPelosAtributos(Entidade, App.Modelo, App.UsuarioLogado, App.IPMaquina, Ferramenta.OperacoesTelefonicas, App.ConfiguracaoCaseboard.Conexao);
                // An empty result only informs the user; the window stays open so the parameters
                // can be changed.
                if (entidadesResultado.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_resultado_para_os_parametros_informados"), Lang.Label("Cadastro_Rapido"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }
                PesquisaRapidaResultado janela = new PesquisaRapidaResultado(entidadesResultado, new List<Ligacao>(), Entidade, null) { Owner = this };
                janela.ShowDialog();
                // If the result window is left without choosing to continue, this window stays
                // open and Entidade remains the probe.
                if (!janela.Continuar) return;
                // The chosen entity replaces the probe, so that is what Entidade holds once
                // DialogResult is true.
                Entidade = janela.EntidadeResultado;
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // In edit mode Entidade is already set and is updated in place; it is also reused
                // when an earlier attempt returned early, for example on a duplicate.
                if (Entidade == null)
                {
                    Entidade = new Entidade(EntidadeModelo, App.UsuarioLogado?.UsuarioID, EntidadeModelo.Icones[0]);
                }
                if (!AtributoUIHelper.InserirAtributosNoObjeto(Entidade, stkAtributos, validarCampos: true))
                {
                    return;
                }
                // Two entities with the same discriminator hash count as the same one, so a match
                // blocks confirmation and leaves the window open.
                if (ListaDiscriminadores.Any(x => x == Entidade.HashDiscriminadores))
                {
                    CbMessageBox.Show(Lang.Message("Entidade_ja_foi_adicionada_na_lista_de_alvos_envolvidos"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                // IdBanco of zero takes the insert path through CheckinHelper; any other value
                // updates the existing record through EntidadeBO.
                if (Entidade.IdBanco == 0)
                {
                    CheckinHelper.GravarEntidadeNoBanco(Entidade, null);
                }
                else
                {

                    EntidadeBO.Alterar(Entidade, App.UsuarioLogado, Ferramenta.OperacoesTelefonicas, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                }

                // Set only after the save succeeds; an exception jumps to the catch and leaves
                // DialogResult unset.
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void tvItens_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }
    }
}
