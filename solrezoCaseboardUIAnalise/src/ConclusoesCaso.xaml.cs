/*
 * Runs a WPF window where a user reviews one case entity, fills in its conclusion fields and
 * manages the files linked to its conclusion. The constructor loads the case by id and builds the
 * conclusions folder path. The Loaded handler then builds a ribbon with two routed commands and
 * fills four areas: editable conclusion fields, a read-only summary of the other attributes, the
 * involved entities and the conclusion files. Saving and concluding copy every generated field
 * back into the case's JSON attributes through the shared set-parameter object, recompute
 * discriminator hashes and persist with EntidadeBO.Alterar. Concluding then closes the window with
 * a true DialogResult. Files are added through the ArquivoEditar dialog and linked or unlinked
 * with ArquivoCasoHelper, and each list's empty-state panel is toggled from its item count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _solrezo.Languages;
using Syncfusion.SfSkinManager;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para ConclusoesCaso.xaml
    /// </summary>
    public partial class ConclusoesCaso : Syncfusion.Windows.Shared.ChromelessWindow
    {
        #region Atributos

        #region Criados
        public ItemPadrao ItemPadrao;
        public string TituloJanela { get { return Title;} set { Title = value; } }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public System.Windows.Media.Brush CorJanela { get; set; }
        /// <summary>
        /// Computed again on every read from the current CorJanela, so it follows any later change
        /// to that brush.
        /// </summary>
        public System.Windows.Media.Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }
        /// <summary>
        /// The case being edited, loaded once in the constructor; every loader and handler below
        /// reads and writes this same instance.
        /// </summary>
        private Entidade _entidadeCaso { get; set; }
        /// <summary>
        /// Case folder plus the localized "Conclusoes" label, so the folder name depends on the
        /// active UI language.
        /// </summary>
        private string _caminho { get; set; }
        public bool ConcluirCaso { get; set; }

        /// <summary>
        /// Routed commands given to the ribbon buttons; they only run because
        /// CarregarEventosRoteados binds them to this window.
        /// </summary>
        RoutedCommand btnSalvar = new RoutedCommand();
        RoutedCommand btnConcluirCaso = new RoutedCommand();

        /// <summary>
        /// Filled by PreencherAbasERibbons and handed to UCRibbonAreaAbas when the window loads.
        /// </summary>
        List<Aba> abas = new List<Aba>();
        /// <summary>
        /// Names of the model's conclusion attributes, in the order their fields are built in
        /// stkCampos.
        /// </summary>
        List<string> _camposInserir { get; set; } = new List<string>();

        /// <summary>
        /// Shared by every read in this window: values come back unmasked and as strings.
        /// CarregarCamposDeConclusaoDoCaso switches RetornarComoString off for file-type values and
        /// has to switch it back on.
        /// </summary>
        private AtributoHelperGetParametros _atributoHelperGetParametros { get; set; } = new AtributoHelperGetParametros() { AplicarMascara = false, RetornarComoString = true };
        /// <summary>
        /// Shared by both command handlers; each field overwrites AtributoModelo and ValorAtributo
        /// before every SetValorAtributo call.
        /// </summary>
        private AtributoHelperSetParametros _atributoHelperSetParametros { get; set; } = new AtributoHelperSetParametros() { GerarHash = false, MascaraCustomizada = "" };
        #endregion
        #endregion

        #region Inicializações
        /// <summary>
        /// Loads the case synchronously for the logged-in user, so a failed lookup throws out of
        /// the constructor before the window is shown. Commands are bound first so that they exist
        /// when the ribbon is built in Loaded.
        /// </summary>
        public ConclusoesCaso(int idCaso)
        {
            InitializeComponent();
            CarregarEventosRoteados();
            _entidadeCaso = EntidadeBO.RecuperarEntidadePeloID(GestorHelper.GetEntidadeModeloGestorDeCasos(), idCaso, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
            _caminho = Path.Combine(GestorHelper.GetAtributoDoCaso(_entidadeCaso, "Pasta do Caso"), Lang.Label("Conclusoes"));
            TituloJanela = Lang.Label("Conclusao_do_Caso");
            IconeJanela = "WorkFlow";
            Topo = "Topo_WorkFlow";
            // Looks up the workflow colour brush from application resources; it is reused for the
            // window background, the status bar and the ribbon.
            CorJanela = System.Windows.Application.Current.Resources["CorWorkflow"] as System.Windows.Media.SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
        }

        private void CarregarEventosRoteados()
        {
            // Binds each command to its handler at window level, so a ribbon button raising the
            // command anywhere inside the window reaches these handlers.
            this.CommandBindings.Add(new CommandBinding(btnSalvar, btnSalvar_Executed));
            this.CommandBindings.Add(new CommandBinding(btnConcluirCaso, btnConcluirCaso_Executed));
        }

        private void PreencherAbasERibbons()
        {
            Aba aba = new Aba("", false, true, "");

            // Both buttons go in the "Caso" group, each tied to one of the routed commands bound
            // in CarregarEventosRoteados.
            BotaoRibbonHelper.CriarBotao(aba, "Salvar",  Lang.Label("Caso"), Lang.Label("Salvar"), btnSalvar, false);
            BotaoRibbonHelper.CriarBotao(aba, "Check_List_Line",  Lang.Label("Caso"), Lang.Label("Concluir"), btnConcluirCaso, false); 

            abas.Add(aba);
        }

        /// <summary>
        /// Writes one paragraph per model attribute into rtbDados as name and string value.
        /// Attributes mapped to the standard names in atributosNaoVer are left out, because they
        /// are shown elsewhere or edited as conclusion fields.
        /// </summary>
        private void CarregarInformacoesDoCaso()
        {
            RichTextBoxHelper.LimparTexto(rtbDados);
            var jatributoss = _entidadeCaso.GetJAtributos();
            // Standard definition of the case entity, used to map each model attribute to its
            // interface name.
            var itemPadraCaso = (GestorHelper.ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Caso"));
            var atributosNaoVer = new List<string>()
            {
                "Nome",
                "Conclusões",
                "Destinatário",
                "Forma de Envio"
            };
            tbNomeCaso.Text = GestorHelper.GetAtributoDoCaso(_entidadeCaso, "Nome");
            foreach (var atributo in _entidadeCaso.EntidadeModelo.Atributos)
            {
                var attPadrao = itemPadraCaso.Atributos.FirstOrDefault(ent => ent.NomeNoCaseboard == atributo.Nome);
                // An attribute with no standard counterpart is always listed. Only a mapped
                // attribute whose interface name is excluded gets skipped.
                if (attPadrao != null && atributosNaoVer.Contains(attPadrao.NomeNaInterface)) continue;
                _atributoHelperGetParametros.AtributoModelo = atributo;
                RichTextBoxHelper.InserirParagrafo(rtbDados, atributo.NomeExibicao, AtributoHelper.GetValorAtributo(jatributoss, _atributoHelperGetParametros).ToString());
            }
        }

        /// <summary>
        /// Collects involved-entity ids for the case by envolvement type, converts them to long and
        /// binds the resolved entities to lbItens.
        /// </summary>
        private void CarregarEnvolvidosNoCaso()
        {
            var ids = new List<int>();
            ids.AddRange(WorkFlowBO.GetEntidadesEnvolvimentoDoCaso(_entidadeCaso.IdBanco, TipoEnvolvimento.Envolvido, App.ConfiguracaoCaseboard.Conexao));
            ids.AddRange(WorkFlowBO.GetEntidadesEnvolvimentoDoCaso(_entidadeCaso.IdBanco, TipoEnvolvimento.Alvo, App.ConfiguracaoCaseboard.Conexao));
            ids.AddRange(WorkFlowBO.GetEntidadesEnvolvimentoDoCaso(_entidadeCaso.IdBanco, TipoEnvolvimento.Envolvido, App.ConfiguracaoCaseboard.Conexao));
            var idsConvertidos = new List<long>();
            foreach (var id in ids)
            {
                // RecuperaEntidadesPelosIDs takes a list of long, so each int id is widened here.
                idsConvertidos.Add(Convert.ToInt64(id));
            }
            // With no ids, the method returns without querying and without touching lbItens or its
            // empty-state panel.
            if (idsConvertidos.Count.Equals(0)) return;
            // Reading Result blocks the UI thread until the asynchronous lookup finishes.
            var entidadesDoCaso = EntidadeBO.RecuperaEntidadesPelosIDs(App.Modelo, idsConvertidos, App.ConfiguracaoCaseboard.Conexao, App.UsuarioLogado).Result;
            lbItens.ItemsSource = entidadesDoCaso;
            AlterarVisibilidadeSplashEnvolvidos();
        }

        /// <summary>
        /// Rebuilds stkCampos from scratch. It creates one input per conclusion attribute of the
        /// case's model and preloads each input with the attribute's current value.
        /// </summary>
        private void CarregarCamposDeConclusaoDoCaso()
        {
            stkCampos.Children.Clear();
            // The "Modelo" attribute arrives as a string. A non-numeric value makes
            // Convert.ToInt32 throw, and the Loaded handler catches that and shows it in a message
            // box.
            var modelo = Convert.ToInt32(GestorHelper.GetAtributoDoCaso(_entidadeCaso, "Modelo"));
            _camposInserir = GestorHelper.GetCamposDeConclusaoDoModelo(modelo);

            var itemPadraCaso = GestorHelper.ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Caso");
            var jatributosCaso = _entidadeCaso.GetJAtributos();
            foreach (var atributo in _camposInserir)
            {
                var atributoModelo = _entidadeCaso.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributo);
                // The control type depends on the attribute: TextBox, ComboBox, CheckBox, or a
                // Grid for file-like values. The save handlers branch on these same types.
                var campoAdicionado = AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement;
                _atributoHelperGetParametros.AtributoModelo = atributoModelo;
                var valorAtributo = AtributoHelper.GetValorAtributo(jatributosCaso, _atributoHelperGetParametros).ToString();
                if (campoAdicionado is TextBox)
                {
                    ((TextBox)campoAdicionado).Text = valorAtributo;
                }
                if (campoAdicionado is ComboBox)
                {
                    ((ComboBox)campoAdicionado).Text = valorAtributo;
                }
                if (campoAdicionado is CheckBox)
                {
                    // Maps the stored string to the three checkbox states. For example, "" becomes
                    // indeterminate (null), "True" becomes checked, and any other text such as
                    // "False" becomes unchecked.
                    if (string.IsNullOrEmpty(valorAtributo)) ((CheckBox)campoAdicionado).IsChecked = null;
                    else if (valorAtributo == "True") ((CheckBox)campoAdicionado).IsChecked = true;
                    else ((CheckBox)campoAdicionado).IsChecked = false;
                }
                // File-like values are only filled in when a value exists. An empty Grid keeps a
                // null Tag, which the save handlers later store as "".
                if (campoAdicionado is Grid && !string.IsNullOrEmpty(valorAtributo))
                {
                    var campo = campoAdicionado as Grid;
                    // Expects the Grid's first child to be a Border wrapping an Image and its
                    // second child to be a TextBox; any other layout fails these casts.
                    var image = ((Border)campo.Children[0]).Child as Image;
                    var textBox = (TextBox)campo.Children[1];

                    // Switched off so that GetValorAtributo returns the typed object, not a
                    // string, for the cases below.
                    _atributoHelperGetParametros.RetornarComoString = false;
                    switch (atributoModelo.Tipo)
                    {
                        case TipoDeDado.Arquivo:
                            var arquivo = AtributoHelper.GetValorAtributo(jatributosCaso, _atributoHelperGetParametros) as Arquivo;
                            image.Source = ImagemHelper.FindIconForFilename(arquivo.Extensao, true);
                            // The Grid's Tag keeps the typed object so the save handlers can
                            // serialize it back; the attribute model is read from the Grid's
                            // button instead.
                            campo.Tag = arquivo;
                            textBox.Text = arquivo.NomeArquivo;
                            break;
                        case TipoDeDado.FotoIdentificacao:
                            _atributoHelperGetParametros.RetornarComoString = false;
                            var foto = AtributoHelper.GetValorAtributo(jatributosCaso, _atributoHelperGetParametros) as FotoFace;
                            image.Source = ReconhecimentoFacialHelper.GetFaceRecortada(foto);
                            campo.Tag = foto;
                            textBox.Text = foto.NomeArquivo;
                            break;
                        case TipoDeDado.Digital:
                            _atributoHelperGetParametros.RetornarComoString = false;
                            var digital = AtributoHelper.GetValorAtributo(jatributosCaso, _atributoHelperGetParametros) as Digital;
                            image.Source = DigitalHelper.GetImagemDigital(digital);
                            campo.Tag = digital;
                            textBox.Text = digital.NomeArquivo;
                            break;
                    }
                    // Restored because the same parameter object is reused by later iterations and
                    // by CarregarInformacoesDoCaso, which expects string results.
                    _atributoHelperGetParametros.RetornarComoString = true;
                }
                stkCampos.Children.Add(campoAdicionado);
            }
            // Runs after every field has been added, giving all of them the same spacing.
            foreach (var child in stkCampos.Children.OfType<FrameworkElement>())
            {
                child.Margin = new Thickness(5, 10, 5, 10);
            }
        }

        /// <summary>
        /// Shows the empty-state panel in place of lbItens when there are no items, and the list
        /// otherwise.
        /// </summary>
        private void AlterarVisibilidadeSplashEnvolvidos()
        {
            if (lbItens.Items.Count.Equals(0))
            {
                grdEnvolvidos.Visibility = Visibility.Visible;
                lbItens.Visibility = Visibility.Collapsed;
            }
            else
            {
                grdEnvolvidos.Visibility = Visibility.Collapsed;
                lbItens.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Same toggle as for the involved entities, applied to lbArquivos and its empty-state
        /// panel; it runs after each add or remove.
        /// </summary>
        private void AlterarVisibilidadeSplashArquivos()
        {
            if (lbArquivos.Items.Count.Equals(0))
            {
                grdArquivos.Visibility = Visibility.Visible;
                lbArquivos.Visibility = Visibility.Collapsed;
            }
            else
            {
                grdArquivos.Visibility = Visibility.Collapsed;
                lbArquivos.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Builds the ribbon and then runs the loaders in a fixed order. The conclusion fields are
        /// built before the summary because both share _atributoHelperGetParametros. If any step
        /// throws, the later steps are skipped and the message is shown.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PreencherAbasERibbons();
                // IconeJanela and Topo are resource keys set in the constructor; a missing key
                // gives a null image.
                var criarRibbon = new UCRibbonAreaAbas(abas) { CorJanela = CorJanela, ImagemIcone = System.Windows.Application.Current.Resources[IconeJanela] as ImageSource, ImagemBackground = System.Windows.Application.Current.Resources[Topo] as ImageSource };
                borderTopo.Child = criarRibbon;
                CarregarCamposDeConclusaoDoCaso();
                CarregarInformacoesDoCaso();
                CarregarEnvolvidosNoCaso();
                CarregarArquivosDeConclusaoDoCaso();
                imgIcone.Source = IconeHelper.GetIcone(_entidadeCaso.Icone);
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Fills lbArquivos through Items rather than ItemsSource, because the add and remove
        /// handlers change Items directly, and WPF rejects that once ItemsSource is set.
        /// </summary>
        private void CarregarArquivosDeConclusaoDoCaso()
        {
            lbArquivos.Items.Clear();
            var arquivos = ArquivoCasoHelper.GetArquivos(ArquivoCaso.Conclusao, _entidadeCaso.IdBanco);
            foreach (var arquivo in arquivos)
            {
                lbArquivos.Items.Add(arquivo);
            }
            AlterarVisibilidadeSplashArquivos();
        }
        #endregion

        #region Eventos
        /// <summary>
        /// Writes every field in stkCampos back into a copy of the case's JSON attributes, then
        /// persists the case and reports success. Any exception is shown and nothing further
        /// happens.
        /// </summary>
        private void btnSalvar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var jatributosCaso = _entidadeCaso.GetJAtributos();

                // The explicit FrameworkElement cast in the foreach throws if a child is not a
                // FrameworkElement.
                foreach (FrameworkElement campo in stkCampos.Children.OfType<UIElement>())
                {
                    // A default taken from the field's own Tag. Each branch below replaces it with
                    // the model for its control type.
                    _atributoHelperSetParametros.AtributoModelo = campo.Tag as AtributoModelo;
                    if (campo is TextBox)
                    {
                        _atributoHelperSetParametros.AtributoModelo = ((TextBox)campo).Tag as AtributoModelo;
                        _atributoHelperSetParametros.ValorAtributo = ((TextBox)campo).Text;
                        AtributoHelper.SetValorAtributo(jatributosCaso, _atributoHelperSetParametros);
                    }
                    else if (campo is ComboBox)
                    {
                        _atributoHelperSetParametros.AtributoModelo = ((ComboBox)campo).Tag as AtributoModelo;
                        _atributoHelperSetParametros.ValorAtributo = ((ComboBox)campo).Text;
                        AtributoHelper.SetValorAtributo(jatributosCaso, _atributoHelperSetParametros);
                    }
                    else if (campo is CheckBox)
                    {
                        var valorCheckBox = ((CheckBox)campo).IsChecked;
                        // An indeterminate checkbox is skipped, so the attribute keeps whatever
                        // value it already had.
                        if (valorCheckBox.HasValue)
                        {
                            _atributoHelperSetParametros.AtributoModelo = ((CheckBox)campo).Tag as AtributoModelo;
                            // bool.ToString gives "True" or "False", which matches the string
                            // CarregarCamposDeConclusaoDoCaso compares against on load.
                            _atributoHelperSetParametros.ValorAtributo = ((CheckBox)campo).IsChecked.HasValue ? ((CheckBox)campo).IsChecked.GetValueOrDefault().ToString() : null;
                            AtributoHelper.SetValorAtributo(jatributosCaso, _atributoHelperSetParametros);
                        }
                    }
                    else if (campo is Grid)
                    {
                        var grid = campo as Grid;
                        if (grid == null) continue;

                        // A Grid without a Button is skipped, because its attribute model is
                        // stored on that button.
                        var button = grid.Children.OfType<Button>().FirstOrDefault();
                        if (button == null) continue;

                        _atributoHelperSetParametros.AtributoModelo = button.Tag as AtributoModelo;

                        if (grid.Tag != null)
                        {
                            if (grid.Tag is Arquivo)
                            {
                                var arquivo = grid.Tag as Arquivo;
                                // TipoObjeto is set to Entidade on the object held in Tag before
                                // it is serialized to JSON as the attribute value. Digital uses
                                // the parameterless ToJObject.
                                arquivo.TipoObjeto = TipoObjeto.Entidade;
                                _atributoHelperSetParametros.ValorAtributo = arquivo.ToJObject(true).ToString();
                            }
                            else if (grid.Tag is FotoFace)
                            {
                                var fotoFace = grid.Tag as FotoFace;
                                fotoFace.TipoObjeto = TipoObjeto.Entidade;
                                _atributoHelperSetParametros.ValorAtributo = fotoFace.ToJObject(true).ToString();
                            }
                            else if (grid.Tag is Digital)
                            {
                                var digital = grid.Tag as Digital;
                                digital.TipoObjeto = TipoObjeto.Entidade;
                                _atributoHelperSetParametros.ValorAtributo = digital.ToJObject().ToString();
                            }
                        }
                        else
                        {
                            // A Grid with no attached object writes an empty string, clearing the
                            // stored file, photo or digital.
                            _atributoHelperSetParametros.ValorAtributo = "";
                        }
                        AtributoHelper.SetValorAtributo(jatributosCaso, _atributoHelperSetParametros);
                    }
                    if (!(campo is CheckBox) || ((CheckBox)campo).IsChecked.HasValue) AtributoHelper.SetValorAtributo(jatributosCaso, _atributoHelperSetParametros);
                }

                var atributosHelperGetParametrosT = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = _entidadeCaso.EntidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(_entidadeCaso)
                };
                // Recomputed only after all fields are written, so the discriminator hashes
                // reflect the new values.
                AtributoHelper.SetHashDiscriminadores(jatributosCaso, atributosHelperGetParametrosT);
                // Pushes the edited JSON back into the entity; EntidadeBO.Alterar then persists
                // it, tagged with the Workflow tool, the user and the machine IP.
                _entidadeCaso.SetJAtributos(jatributosCaso, true);

                EntidadeBO.Alterar(
                    _entidadeCaso,
                    App.UsuarioLogado,
                    Ferramenta.Workflow,
                    App.IPMaquina,
                    App.ConfiguracaoCaseboard.Conexao
                    );
                CbMessageBox.Show(Lang.Message("Dados_de_conclusao_salvos_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Performs the same field write-back and persistence as btnSalvar_Executed, then ends the
        /// dialog instead of showing a success message.
        /// </summary>
        private void btnConcluirCaso_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var jatributosCaso = _entidadeCaso.GetJAtributos();
                // ReSharper disable once SuspiciousTypeConversion.Global
                foreach (FrameworkElement campo in stkCampos.Children.OfType<UIElement>())
                {
                    _atributoHelperSetParametros.AtributoModelo = campo.Tag as AtributoModelo;
                    if (campo is TextBox)
                    {
                        _atributoHelperSetParametros.AtributoModelo = ((TextBox)campo).Tag as AtributoModelo;
                        _atributoHelperSetParametros.ValorAtributo = ((TextBox)campo).Text;
                        AtributoHelper.SetValorAtributo(jatributosCaso, _atributoHelperSetParametros);
                    }
                    else if (campo is ComboBox)
                    {
                        _atributoHelperSetParametros.AtributoModelo = ((ComboBox)campo).Tag as AtributoModelo;
                        _atributoHelperSetParametros.ValorAtributo = ((ComboBox)campo).Text;
                        AtributoHelper.SetValorAtributo(jatributosCaso, _atributoHelperSetParametros);
                    }
                    else if (campo is CheckBox)
                    {
                        var valorCheckBox = ((CheckBox)campo).IsChecked;
                        if (valorCheckBox.HasValue)
                        {
                            _atributoHelperSetParametros.AtributoModelo = ((CheckBox)campo).Tag as AtributoModelo;
                            _atributoHelperSetParametros.ValorAtributo = ((CheckBox)campo).IsChecked.HasValue ? ((CheckBox)campo).IsChecked.GetValueOrDefault().ToString() : null;
                            AtributoHelper.SetValorAtributo(jatributosCaso, _atributoHelperSetParametros);
                        }
                    }
                    else if (campo is Grid)
                    {
                        var grid = campo as Grid;
                        if (grid == null) continue;

                        var button = grid.Children.OfType<Button>().FirstOrDefault();
                        if (button == null) continue;

                        _atributoHelperSetParametros.AtributoModelo = button.Tag as AtributoModelo;

                        if (grid.Tag != null)
                        {
                            if (grid.Tag is Arquivo)
                            {
                                var arquivo = grid.Tag as Arquivo;
                                arquivo.TipoObjeto = TipoObjeto.Entidade;
                                _atributoHelperSetParametros.ValorAtributo = arquivo.ToJObject(true).ToString();
                            }
                            else if (grid.Tag is FotoFace)
                            {
                                var fotoFace = grid.Tag as FotoFace;
                                fotoFace.TipoObjeto = TipoObjeto.Entidade;
                                _atributoHelperSetParametros.ValorAtributo = fotoFace.ToJObject(true).ToString();
                            }
                            else if (grid.Tag is Digital)
                            {
                                var digital = grid.Tag as Digital;
                                digital.TipoObjeto = TipoObjeto.Entidade;
                                _atributoHelperSetParametros.ValorAtributo = digital.ToJObject().ToString();
                            }
                        }
                        else
                        {
                            _atributoHelperSetParametros.ValorAtributo = "";
                        }
                        AtributoHelper.SetValorAtributo(jatributosCaso, _atributoHelperSetParametros);
                    }
                    if (!(campo is CheckBox) || ((CheckBox)campo).IsChecked.HasValue) AtributoHelper.SetValorAtributo(jatributosCaso, _atributoHelperSetParametros);
                }

                var atributosHelperGetParametrosT = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = _entidadeCaso.EntidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(_entidadeCaso)
                };
                AtributoHelper.SetHashDiscriminadores(jatributosCaso, atributosHelperGetParametrosT);
                _entidadeCaso.SetJAtributos(jatributosCaso, true);

                EntidadeBO.Alterar(
                    _entidadeCaso,
                    App.UsuarioLogado,
                    Ferramenta.Workflow,
                    App.IPMaquina,
                    App.ConfiguracaoCaseboard.Conexao
                    );
                // A true DialogResult lets the code that opened this window with ShowDialog know
                // the case was concluded. WPF throws if the window was not opened as a dialog, and
                // that error is caught and shown below.
                this.DialogResult = true;
                Close();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        

        /// <summary>
        /// Lets the user pick files, describe them in ArquivoEditar, show them in lbArquivos and
        /// link them to the case under the conclusions folder.
        /// </summary>
        private void btnAdicionar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var openFile = new OpenFileDialog();
                openFile.Title = Lang.Label("Abrir");
                openFile.Multiselect = true;
                openFile.Filter = Lang.Label("Todos_os_Arquivos");
                var showDialog = openFile.ShowDialog();
                if (showDialog != true) return;
                var mesmoAtributo = false;
                // Built again from the case's current "Pasta do Caso" attribute, with the same
                // expression as _caminho.
                var caminho = Path.Combine(GestorHelper.GetAtributoDoCaso(_entidadeCaso, "Pasta do Caso"), Lang.Label("Conclusoes"));
                // Only shown for two or more files. Yes applies the same attributes to all of
                // them, Cancel aborts, and No continues with per-file attributes.
                if (!openFile.FileNames.Count().Equals(1))
                {
                    switch (CbMessageBox.Show(Lang.Message("Voce_selecionou_varios_arquivos_para_adicao_Deseja_adicionar_os_atributos_em_lote"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta))
                    {
                        case MessageBoxResult.Yes:
                            mesmoAtributo = true;
                            break;
                        case MessageBoxResult.Cancel:
                            return;
                    }
                }
                var arquivoEditar = new ArquivoEditar(openFile.FileNames, _entidadeCaso.IdBanco, caminho, true, mesmoAtributo);
                showDialog = arquivoEditar.ShowDialog();

                // Only files the user confirmed in ArquivoEditar, listed in ArquivosInserir, are
                // added and linked.
                if (showDialog != true) return;
                foreach (var arquivoTarefa in arquivoEditar.ArquivosInserir)
                {
                    lbArquivos.Items.Add(arquivoTarefa);
                }
                // Makes sure the conclusions folder exists before VincularArquivosNoCaso receives
                // the path.
                if (!Directory.Exists(_caminho))
                {
                    Directory.CreateDirectory(_caminho);
                }
                ArquivoCasoHelper.VincularArquivosNoCaso(arquivoEditar.ArquivosInserir, caminho, _entidadeCaso, openFile.FileNames);
                AlterarVisibilidadeSplashArquivos();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Asks for confirmation, then unlinks the selected file from the case and removes it from
        /// the list. Only an explicit No cancels.
        /// </summary>
        private void btnRemover_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var msg = CbMessageBox.Show(Lang.Message("Deseja_remover_este_arquivo_da_conclusao_do_caso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                if (msg == MessageBoxResult.No) return;
                // btnRemover is only enabled while an item is selected, as set in
                // lbArquivos_SelectionChanged.
                var arquivo = lbArquivos.SelectedItem as ArquivoTarefa;
                ArquivoCasoHelper.RemoverArquivoVinculadoAoCaso(arquivo);
                lbArquivos.Items.Remove(arquivo);
                AlterarVisibilidadeSplashArquivos();
            }
            catch (Exception ecx)
            {
                CbMessageBox.Show(ecx.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Keeps btnRemover enabled only while lbArquivos has a selection, including after an item
        /// is removed and the selection becomes null.
        /// </summary>
        private void lbArquivos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lbArquivos.SelectedItem == null)
                {
                    btnRemover.IsEnabled = false;
                }
                else
                {
                    btnRemover.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
    }
}
