/*
 * Edits how one board entity is fed from a web service: which source column or fixed text fills
 * each attribute, plus the entity's icon, highlight shape, colour and label template. The
 * constructor reads the BindsWebService it receives and builds combo boxes for the model's visible
 * attributes and for the standard attributes, preselecting any binds already stored, then fills
 * the label composer and the draggable field list. The colour picker, the icon-style combo and the
 * icon dialog all rebuild the preview image from the file name kept in imgIconeAtual.Tag and the
 * current brush. On confirm, AtualizarBindsEntidade rebuilds BindAtributos from the controls and
 * writes label, highlight, colour and icon back to the EntidadeVisual. btnConfirmar_Click then
 * checks required and discriminator attributes before closing with DialogResult true.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class EntidadeEditarWebServices : ChromelessWindow
    {
        /// <summary>
        /// Toggled by rtbComposicaoEtiqueta_PreviewDrop: a drop that finds it false sets it and
        /// passes through, and the next drop finds it true, is marked handled and resets it.
        /// </summary>
        private bool dropped = false;
        /// <summary>
        /// Caret position recorded at the last PreviewDrop on the composer;
        /// listaDeCampos_GotMouseCapture moves the caret back here.
        /// </summary>
        private TextPointer posicaoDrop;
        /// <summary>
        /// Static command given to cppCor.SelectedCommand in the constructor and bound to
        /// CppCorContornoFormaGeometrica_Executed, so a colour pick also runs the icon rebuild
        /// through the command path.
        /// </summary>
        public static RoutedCommand btnCorContornoFormaGeometrica = new RoutedCommand();

        /// <summary>
        /// Bind being edited. Its ObjetoBoard is cast to EntidadeVisual throughout, so any other
        /// board object type makes those casts yield null and the calls on them throw.
        /// </summary>
        public BindsWebService BindObjetoWebService { get; set; }
        /// <summary>
        /// Working slot: PreencherBindAtributo stores each bind it creates here, and
        /// MontarCamposPadrao may overwrite it from a date/time button's Tag.
        /// </summary>
        private BindAtributoWebService BindAtributoWebService { get; set; }

        /// <summary>
        /// Model definition looked up by name; supplies the visible attributes, the field list and
        /// the default label text.
        /// </summary>
        private EntidadeModelo EntidadeModelo { get; set; }

        /// <summary>
        /// Source column names offered as items in every attribute combo box, taken from the bind's
        /// Campos.
        /// </summary>
        private List<string> CamposArquivo { get; set; }

        /// <summary>
        /// Steps run in a fixed order: model lookup, icon preview, highlight and colour, icon
        /// style, attribute controls, field list, label text, then colour-picker wiring. Any
        /// exception is shown in a message box and the window stays partly built.
        /// </summary>
        public EntidadeEditarWebServices(BindsWebService bindObjetoImporter)
        {
            try
            {
                InitializeComponent();

                BindObjetoWebService = bindObjetoImporter;
                // The model is found in App.Modelo by the name of the entity's own model, so
                // attributes and default label come from the application model rather than from
                // the entity instance.
                EntidadeModelo = ModeloHelper.GetEntidade(App.Modelo, (BindObjetoWebService.ObjetoBoard as EntidadeVisual).Entidade.EntidadeModelo.Nome);
                CamposArquivo = bindObjetoImporter.Campos;

                var entidadeVisual = BindObjetoWebService.ObjetoBoard as EntidadeVisual;

                // imgIcone keeps the icon as it was on opening; imgIconeAtual is the editable
                // preview, and its Tag holds the icon file name that the style handlers and
                // AtualizarBindsEntidade read.
                imgIcone.Source = IconeHelper.GetIcone(entidadeVisual.Entidade.Icone, entidadeVisual.CorIcone);

                imgIconeAtual.Source = IconeHelper.GetIcone(entidadeVisual.Entidade.Icone, entidadeVisual.CorIcone);
                imgIconeAtual.Tag = entidadeVisual.Entidade.Icone;

                tbNomeEntidade.Text = entidadeVisual.Entidade.NomeExibicao;

                // Loads highlight shape and colour before the SelectedBrushChanged handler is
                // attached further down, so this initial colour does not pass through
                // CppCorLinhaFormaGeometrica_SelectedBrushChanged.
                CarregaVisuais();
                tbIcone.Text = Lang.Icons((BindObjetoWebService.ObjetoBoard as EntidadeVisual).Entidade.Icone);
                // The file-name suffix picks the style combo index: _3D.png gives 0, _2D.png 1,
                // _Mono.png 2, _Line.png 3, and any other name falls back to 0; for example a name
                // ending in _Mono.png selects index 2.
                if ((BindObjetoWebService.ObjetoBoard as EntidadeVisual).Entidade.Icone.EndsWith("_3D.png"))
                {
                    cbTipoIcone.SelectedIndex = 0;
                }
                else if ((BindObjetoWebService.ObjetoBoard as EntidadeVisual).Entidade.Icone.EndsWith("_2D.png"))
                {
                    cbTipoIcone.SelectedIndex = 1;
                }
                else if ((BindObjetoWebService.ObjetoBoard as EntidadeVisual).Entidade.Icone.EndsWith("_Mono.png"))
                {
                    cbTipoIcone.SelectedIndex = 2;
                }
                else if ((BindObjetoWebService.ObjetoBoard as EntidadeVisual).Entidade.Icone.EndsWith("_Line.png"))
                {
                    cbTipoIcone.SelectedIndex = 3;
                }
                else
                {
                    cbTipoIcone.SelectedIndex = 0;
                }

                string iconeselecionado = imgIconeAtual.Tag.ToString();

                if ((BindObjetoWebService.ObjetoBoard as EntidadeVisual).Entidade.Icone != iconeselecionado)
                {
                    (BindObjetoWebService.ObjetoBoard as EntidadeVisual).Entidade.Icone = iconeselecionado;

                    // The style is taken from the first matching substring, checked in the order
                    // 3D, 2D, Mono, Line; a name with none of them leaves EstiloDeIcone unchanged.
                    if (iconeselecionado.Contains("_3D."))
                    {
                        (BindObjetoWebService.ObjetoBoard as EntidadeVisual).EstiloDeIcone = EstiloIcone.Perspectiva;
                    }
                    else if (iconeselecionado.Contains("_2D."))
                    {
                        (BindObjetoWebService.ObjetoBoard as EntidadeVisual).EstiloDeIcone = EstiloIcone.Plano;
                    }
                    else if (iconeselecionado.Contains("_Mono."))
                    {
                        (BindObjetoWebService.ObjetoBoard as EntidadeVisual).EstiloDeIcone = EstiloIcone.Monocromatico;
                    }
                    else if (iconeselecionado.Contains("_Line."))
                    {
                        (BindObjetoWebService.ObjetoBoard as EntidadeVisual).EstiloDeIcone = EstiloIcone.Outline;
                    }
                }

                // Specific attributes go into spAtributosEspecificos and standard ones into
                // spAtributosPadrao; AtualizarBindsEntidade walks the two panels in that same
                // order. PreencherTextoFormatacaoEtiquetas runs after MontarCamposPadrao and
                // overwrites the composer whenever a custom or default label exists.
                MontarCamposEspecificos();
                MontarCamposPadrao();
                PreencherCamposEtiqueta(ListarCamposVisiveis());
                PreencherTextoFormatacaoEtiquetas();

                // Colour changes reach the preview by two routes, the command binding and the
                // SelectedBrushChanged event; both handlers perform the same rebuild.
                CommandBindings.Add(new System.Windows.Input.CommandBinding(btnCorContornoFormaGeometrica, CppCorContornoFormaGeometrica_Executed));
                cppCor.SelectedBrushChanged += CppCorLinhaFormaGeometrica_SelectedBrushChanged;
                cppCor.SelectedCommand = btnCorContornoFormaGeometrica;
            }
            catch (Exception ex)
            {
                // Uses the Web_Services title so construction errors can be told apart from the
                // other handlers' messages.
                CbMessageBox.Show(ex.Message, Lang.Label("Web_Services"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Rebuilds the preview in the new brush. It does nothing while no image is shown. The
        /// Source is cleared first, the name in Tag is converted to the style at the current combo
        /// index (an index outside 0 to 3, such as -1, keeps the name as is), the image is
        /// regenerated with the brush, and Tag is updated so later rebuilds and the save read the
        /// converted name.
        /// </summary>
        private void CppCorLinhaFormaGeometrica_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e)
        {
            try
            {
                if (imgIconeAtual.Source != null)
                {
                    imgIconeAtual.Source = null;
                    var iconeSelecionado = imgIconeAtual.Tag?.ToString();

                    Brush cor = cppCor.SelectedBrush;

                    switch (cbTipoIcone.SelectedIndex)
                    {
                        case 0:
                            iconeSelecionado = IconeHelper.GetIconeDeOutroEstilo(iconeSelecionado, EstiloIcone.Perspectiva);
                            break;
                        case 1:
                            iconeSelecionado = IconeHelper.GetIconeDeOutroEstilo(iconeSelecionado, EstiloIcone.Plano);
                            break;
                        case 2:
                            iconeSelecionado = IconeHelper.GetIconeDeOutroEstilo(iconeSelecionado, EstiloIcone.Monocromatico);
                            break;
                        case 3:
                            iconeSelecionado = IconeHelper.GetIconeDeOutroEstilo(iconeSelecionado, EstiloIcone.Outline);
                            break;
                    }

                    imgIconeAtual.Source = IconeHelper.GetIcone(iconeSelecionado, cor);
                    imgIconeAtual.Tag = iconeSelecionado;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Command path of the same rebuild; it runs only when the parameter is a
        /// ColorSelectedCommandArgs and an image is shown, and it reads the colour from
        /// cppCor.SelectedBrush rather than from the argument.
        /// </summary>
        private void CppCorContornoFormaGeometrica_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if ((e.Parameter is ColorSelectedCommandArgs) && (imgIconeAtual.Source != null))
                {
                    imgIconeAtual.Source = null;
                    var iconeSelecionado = imgIconeAtual.Tag?.ToString();

                    Brush cor = cppCor.SelectedBrush;

                    switch (cbTipoIcone.SelectedIndex)
                    {
                        case 0:
                            iconeSelecionado = IconeHelper.GetIconeDeOutroEstilo(iconeSelecionado, EstiloIcone.Perspectiva);
                            break;
                        case 1:
                            iconeSelecionado = IconeHelper.GetIconeDeOutroEstilo(iconeSelecionado, EstiloIcone.Plano);
                            break;
                        case 2:
                            iconeSelecionado = IconeHelper.GetIconeDeOutroEstilo(iconeSelecionado, EstiloIcone.Monocromatico);
                            break;
                        case 3:
                            iconeSelecionado = IconeHelper.GetIconeDeOutroEstilo(iconeSelecionado, EstiloIcone.Outline);
                            break;
                    }

                    imgIconeAtual.Source = IconeHelper.GetIcone(iconeSelecionado, cor);
                    imgIconeAtual.Tag = iconeSelecionado;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// For each visible model attribute, sets Editavel on the model object and builds either a
        /// plain combo or a date/time panel listing CamposArquivo. Stored binds whose NomeAtributo
        /// matches are applied: a TextoFixo bind becomes typed text, and any other bind selects its
        /// column. When several binds share a name, the last one applied wins.
        /// </summary>
        private void MontarCamposEspecificos()
        {
            (BindObjetoWebService.ObjetoBoard as EntidadeVisual).Entidade.GetJAtributos();

            foreach (AtributoModelo atributoModelo in EntidadeModelo.Atributos.Where(atr => atr.Visivel).ToList())
            {
                atributoModelo.Editavel = true;

                switch (atributoModelo.Tipo)
                {
                    case TipoDeDado.DataHora:
                    case TipoDeDado.Data:
                    case TipoDeDado.Hora:
                        var stackPanelDataHora = AtributoUIHelper.CriarComboBoxAtributoDataHoraImportacao(atributoModelo, CamposArquivo);

                        // Every ComboBox in the panel receives the same stored value. The panel's
                        // first Button gets the matching bind as its Tag, and
                        // AtualizarBindsEntidade later reads that Tag as the date/time
                        // configuration.
                        foreach (var comboBoxDataHora in stackPanelDataHora.Children.OfType<ComboBox>().ToList())
                        {
                            foreach (BindAtributoWebService bindAtributoWebService in BindObjetoWebService.BindAtributos.Where(atr => atr.NomeAtributo == atributoModelo.Nome).ToList())
                            {
                                if (bindAtributoWebService.TextoFixo)
                                {
                                    comboBoxDataHora.Text = bindAtributoWebService.NomeColunaFonteDeDados;
                                }
                                else
                                {
                                    comboBoxDataHora.SelectedItem = bindAtributoWebService.NomeColunaFonteDeDados;
                                }

                                var btnConfiguraDataHora = stackPanelDataHora.Children.OfType<Button>().FirstOrDefault();

                                if (btnConfiguraDataHora != null)
                                {
                                    btnConfiguraDataHora.Tag = bindAtributoWebService;
                                }
                            }
                        }

                        // Controls added here are later saved with Padrao false.
                        spAtributosEspecificos.Children.Add(stackPanelDataHora);
                        break;

                    default:
                        var comboBox = AtributoUIHelper.CriarComboBoxAtributoImportacao(atributoModelo, CamposArquivo);

                        foreach (BindAtributoWebService bindAtributoWebService in BindObjetoWebService.BindAtributos.Where(atr => atr.NomeAtributo == atributoModelo.Nome).ToList())
                        {
                            if (bindAtributoWebService.TextoFixo)
                            {
                                comboBox.Text = bindAtributoWebService.NomeColunaFonteDeDados;
                            }
                            else
                            {
                                comboBox.SelectedItem = bindAtributoWebService.NomeColunaFonteDeDados;
                            }
                        }

                        spAtributosEspecificos.Children.Add(comboBox);
                        break;
                }
            }
        }

        /// <summary>
        /// Standard attributes come from AtributoHelper.GetAtributosPadraoEntidade(false, false),
        /// filtered to those both visible and editable. Their controls go into spAtributosPadrao
        /// and are saved with Padrao true. Stored binds are applied exactly as in
        /// MontarCamposEspecificos.
        /// </summary>
        private void MontarCamposPadrao()
        {
            (BindObjetoWebService.ObjetoBoard as EntidadeVisual).Entidade.GetJAtributos();

            foreach (AtributoModelo atributoModelo in AtributoHelper.GetAtributosPadraoEntidade(false, false).Where(atr => atr.Visivel && atr.Editavel).ToList())
            {
                switch (atributoModelo.Tipo)
                {
                    case TipoDeDado.Memorando:
                        // The Memorando attribute (EtiquetaPersonalizada) drives the label composer rather than a combo
                        // box. If there is no custom label, SelectAll alone leaves the current
                        // text untouched.
                        rtbComposicaoEtiqueta.SelectAll();

                        if (BindObjetoWebService.EtiquetaPersonalizada != null)
                        {
                            rtbComposicaoEtiqueta.Selection.Text = BindObjetoWebService.EtiquetaPersonalizada;
                        }

                        break;
                    case TipoDeDado.Texto:
                    case TipoDeDado.Identificador:
                    case TipoDeDado.NumeroInteiro:
                    case TipoDeDado.NumeroDecimal:
                    case TipoDeDado.NumeroLongo:
                    case TipoDeDado.Valor:
                    case TipoDeDado.Arquivo:
                    case TipoDeDado.FotoIdentificacao:
                    case TipoDeDado.SimNao:
                    case TipoDeDado.Latitude:
                    case TipoDeDado.Longitude:
                    case TipoDeDado.Lista:
                    case TipoDeDado.ListaPadrao:
                    case TipoDeDado.Hiperlink:
                    // Because default is grouped here, every type other than Memorando and the
                    // three date/time types gets a plain combo box.
                    default:
                        var comboBoxAtributo = AtributoUIHelper.CriarComboBoxAtributoImportacao(atributoModelo, CamposArquivo);

                        foreach (BindAtributoWebService bindAtributoWebService in BindObjetoWebService.BindAtributos.Where(atr => atr.NomeAtributo == atributoModelo.Nome).ToList())
                        {
                            if (bindAtributoWebService.TextoFixo)
                            {
                                comboBoxAtributo.Text = bindAtributoWebService.NomeColunaFonteDeDados;
                            }
                            else
                            {
                                comboBoxAtributo.SelectedItem = bindAtributoWebService.NomeColunaFonteDeDados;
                            }
                        }

                        spAtributosPadrao.Children.Add(comboBoxAtributo);
                        break;

                    // Date and time attributes get a panel whose combo boxes all receive the
                    // stored value.
                    case TipoDeDado.DataHora:
                    case TipoDeDado.Data:
                    case TipoDeDado.Hora:

                        var stackPanelDataHora = AtributoUIHelper.CriarComboBoxAtributoDataHoraImportacao(atributoModelo, CamposArquivo);

                        foreach (var comboBoxData in stackPanelDataHora.Children.OfType<ComboBox>().ToList())
                        {
                            foreach (BindAtributoWebService bindAtributoWebService in BindObjetoWebService.BindAtributos.Where(atr => atr.NomeAtributo == atributoModelo.Nome).ToList())
                            {
                                if (bindAtributoWebService.TextoFixo)
                                {
                                    comboBoxData.Text = bindAtributoWebService.NomeColunaFonteDeDados;
                                }
                                else
                                {
                                    comboBoxData.SelectedItem = bindAtributoWebService.NomeColunaFonteDeDados;
                                }
                            }
                        }

                        // This method puts no Tag on the buttons itself, so only a Tag already set
                        // when the helper returns is copied into BindAtributoWebService; with
                        // several tagged buttons the last one wins.
                        foreach (var btnConfiguraDataHora in stackPanelDataHora.Children.OfType<Button>().ToList())
                        {
                            if (btnConfiguraDataHora.Tag != null)
                            {
                                BindAtributoWebService = btnConfiguraDataHora.Tag as BindAtributoWebService;
                            }
                        }

                        spAtributosPadrao.Children.Add(stackPanelDataHora);
                        break;
                }
            }
        }

        /// <summary>
        /// The list always starts with an empty DestaquesCBB at index 0, which stands for no
        /// highlight; AtualizarBindsEntidade treats index 0 as not highlighted. The other eight
        /// entries pair a localized name, an enum value and an image resource.
        /// </summary>
        private void CarregaVisuais()
        {
            ObservableCollection<DestaquesCBB> destaques = new ObservableCollection<DestaquesCBB>();
            destaques.Add(new DestaquesCBB());
            destaques.Add(new DestaquesCBB() { Nome = Lang.Label("Alvo"), destaque = DestaquesPadrao.Alvo, Icone = Application.Current.Resources["Destaque_Alvo_cbb"] as ImageSource });
            destaques.Add(new DestaquesCBB() { Nome = Lang.Label("Brasao"), destaque = DestaquesPadrao.Brasao, Icone = Application.Current.Resources["Destaque_Brasao_cbb"] as ImageSource });
            destaques.Add(new DestaquesCBB() { Nome = Lang.Label("Circulo"), destaque = DestaquesPadrao.Circulo, Icone = Application.Current.Resources["Destaque_Circulo_cbb"] as ImageSource });
            destaques.Add(new DestaquesCBB() { Nome = Lang.Label("Engrenagem"), destaque = DestaquesPadrao.Engrenagem, Icone = Application.Current.Resources["Destaque_Engrenagem_cbb"] as ImageSource });
            destaques.Add(new DestaquesCBB() { Nome = Lang.Label("Escudo"), destaque = DestaquesPadrao.Escudo, Icone = Application.Current.Resources["Destaque_Escudo_cbb"] as ImageSource });
            destaques.Add(new DestaquesCBB() { Nome = Lang.Label("Estrela"), destaque = DestaquesPadrao.Estrela, Icone = Application.Current.Resources["Destaque_Estrela_cbb"] as ImageSource });
            destaques.Add(new DestaquesCBB() { Nome = Lang.Label("Poligono"), destaque = DestaquesPadrao.Poligono, Icone = Application.Current.Resources["Destaque_Poligono_cbb"] as ImageSource });
            destaques.Add(new DestaquesCBB() { Nome = Lang.Label("Quadrado"), destaque = DestaquesPadrao.Quadrado, Icone = Application.Current.Resources["Destaque_Quadrado_cbb"] as ImageSource });

            // Clearing ItemsSource before assigning makes the combo drop its previous items even
            // when the same source is assigned.
            cbFormasDestaques.ItemsSource = null;
            cbFormasDestaques.ItemsSource = destaques;
            cbFormasDestaques.SelectedIndex = 0;

            // A highlighted entity is matched by stripping "Destaque_" from NomeDestaque and
            // comparing it with each entry's enum name, so "Destaque_Estrela" selects the Estrela
            // entry; First throws if nothing matches, which the constructor's catch reports. The
            // picker shows the highlight colour when highlighted and the icon colour otherwise.
            if ((BindObjetoWebService.ObjetoBoard as EntidadeVisual).Destacado)
            {
                //Carrega Destaque
                cbFormasDestaques.SelectedItem = (cbFormasDestaques.ItemsSource as ObservableCollection<DestaquesCBB>).First(forma => forma.destaque.ToString() == (BindObjetoWebService.ObjetoBoard as EntidadeVisual).NomeDestaque.Replace("Destaque_", ""));

                //Carrega Cor
                cppCor.SelectedBrush = (BindObjetoWebService.ObjetoBoard as EntidadeVisual).CorDestaque;
            }
            else
            {
                cppCor.SelectedBrush = (BindObjetoWebService.ObjetoBoard as EntidadeVisual).CorIcone;
            }
        }

        /// <summary>
        /// Replaces the field list with one Label per entry: Name gets the key and Content the
        /// display text. The mouse handlers let each label be dragged into the composer.
        /// </summary>
        public void PreencherCamposEtiqueta(Dictionary<string, string> campos)
        {
            listaDeCampos.Items.Clear();

            foreach (var campo in campos)
            {
                Label label = new Label();
                label.FontSize = 11;
                label.FontFamily = new FontFamily("Roboto");
                label.Padding = new Thickness(0);
                label.Name = campo.Key;
                label.Content = campo.Value;
                label.MinWidth = 145;
                label.MouseDown += label_MouseDown;
                label.MouseUp += label_MouseUp;
                label.MouseMove += label_MouseMove;

                listaDeCampos.Items.Add(label);
            }
        }

        /// <summary>
        /// Maps each visible attribute's Nome to its NomeExibicao in model order. Dictionary.Add
        /// throws if two visible attributes share a Nome.
        /// </summary>
        public Dictionary<string, string> ListarCamposVisiveis()
        {
            Dictionary<string, string> campos = new Dictionary<string, string>();

            foreach (var atributo in EntidadeModelo.Atributos.Where(atr => atr.Visivel))
            {
                campos.Add(atributo.Nome, atributo.NomeExibicao);
            }

            return campos;
        }

        /// <summary>
        /// The bind's custom label takes priority over the model's default; if both are null or
        /// empty the composer keeps whatever it already holds.
        /// </summary>
        public void PreencherTextoFormatacaoEtiquetas()
        {
            if (!string.IsNullOrEmpty(BindObjetoWebService.EtiquetaPersonalizada))
            {
                rtbComposicaoEtiqueta.SelectAll();
                rtbComposicaoEtiqueta.Selection.Text = BindObjetoWebService.EtiquetaPersonalizada;
            }
            else if (!string.IsNullOrEmpty(EntidadeModelo.EtiquetaPadrao))
            {
                rtbComposicaoEtiqueta.SelectAll();
                rtbComposicaoEtiqueta.Selection.Text = EntidadeModelo.EtiquetaPadrao;
            }
        }

        /// <summary>
        /// Returns (true, "") for an empty combo without creating a bind. It returns (false,
        /// attribute name) when a date/time configuration is present but not marked as configured
        /// by the user. Otherwise it appends a new bind to BindObjetoWebService.BindAtributos and
        /// returns (true, ""). The combo's Tag must be its AtributoModelo.
        /// </summary>
        private (bool atributoValido, string colunaAtributo) PreencherBindAtributo(ComboBox cbAtributo, bool atributoPadrao, BindAtributoImporter bindConfigDataHora = null)
        {
            // An empty control means the attribute is simply unbound, so it is accepted and no
            // bind is added.
            if (cbAtributo.SelectedItem == null && string.IsNullOrEmpty(cbAtributo.Text))
            {
                return (true, "");
            }

            // A null configuration skips this check; this covers plain combo boxes and buttons
            // whose Tag is not a BindAtributoImporter, since the as-cast then yields null.
            if (bindConfigDataHora != null && !bindConfigDataHora.DataHoraConfiguradaPeloUsuario)
            {
                return (false, ((AtributoModelo)cbAtributo.Tag).Nome);
            }

            BindAtributoWebService = new BindAtributoWebService();
            BindAtributoWebService.NomeAtributo = ((AtributoModelo)cbAtributo.Tag).Nome;
            BindAtributoWebService.Padrao = atributoPadrao;

            // The bind is added before its value is set. The early return above guarantees that
            // one of the two branches below always fills it.
            BindObjetoWebService.BindAtributos.Add(BindAtributoWebService);

            // A selected column wins over typed text: a selection stores the column name with
            // TextoFixo false, and otherwise the typed text is stored as a fixed value with
            // TextoFixo true.
            if (cbAtributo.SelectedItem != null)
            {
                BindAtributoWebService.TextoFixo = false;
                BindAtributoWebService.NomeColunaFonteDeDados = cbAtributo.SelectedItem.ToString();
            }
            else if (!string.IsNullOrEmpty(cbAtributo.Text))
            {
                BindAtributoWebService.TextoFixo = true;
                BindAtributoWebService.NomeColunaFonteDeDados = cbAtributo.Text;
            }
            
            // Copies every date/time parsing setting onto the bind so the bind alone carries the
            // format used when reading the column.
            if (bindConfigDataHora != null)
            {
                BindAtributoWebService.DataHoraConfiguradaPeloUsuario = bindConfigDataHora.DataHoraConfiguradaPeloUsuario;
                BindAtributoWebService.PossuiData = bindConfigDataHora.PossuiData;
                BindAtributoWebService.PossuiHora = bindConfigDataHora.PossuiHora;
                BindAtributoWebService.SeparadorDataHora = bindConfigDataHora.SeparadorDataHora;
                BindAtributoWebService.FormatoDataSelecionada = bindConfigDataHora.FormatoDataSelecionada;
                BindAtributoWebService.SeparadorData = bindConfigDataHora.SeparadorData;
                BindAtributoWebService.Ano4Digitos = bindConfigDataHora.Ano4Digitos;
                BindAtributoWebService.DiaComZero = bindConfigDataHora.DiaComZero;
                BindAtributoWebService.MesComZero = bindConfigDataHora.MesComZero;
                BindAtributoWebService.FormatoHoraSelecionada = bindConfigDataHora.FormatoHoraSelecionada;
                BindAtributoWebService.SeparadorHora = bindConfigDataHora.SeparadorHora;
                BindAtributoWebService.AMPM = bindConfigDataHora.AMPM;
                BindAtributoWebService.Hora24 = bindConfigDataHora.Hora24;
                BindAtributoWebService.HoraComZero = bindConfigDataHora.HoraComZero;
                BindAtributoWebService.OrdemDataHora = bindConfigDataHora.OrdemDataHora;
                BindAtributoWebService.FormatoDataHora = bindConfigDataHora.FormatoDataHora;
                BindAtributoWebService.FormatoData = bindConfigDataHora.FormatoData;
                BindAtributoWebService.FormatoHora = bindConfigDataHora.FormatoHora;
            }

            return (true, "");
        }

        /// <summary>
        /// Snapshots and clears BindAtributos, then rebuilds it from the specific panel followed by
        /// the standard panel. If a date/time attribute is unconfigured, it restores the snapshot,
        /// warns and returns false before anything else on the entity is touched. Otherwise it
        /// writes label, highlight, colour and icon, then saves the JSON that was read at the
        /// start.
        /// </summary>
        private bool AtualizarBindsEntidade()
        {
            //JSON do Objeto
            JObject jsonObjeto = (BindObjetoWebService.ObjetoBoard as EntidadeVisual).Entidade.GetJAtributos();

            // Binds Atributos
            var bindsAnteriores = BindObjetoWebService.BindAtributos.ToList();
            // Because the list is cleared, any attribute whose control is left empty loses its
            // previous bind.
            BindObjetoWebService.BindAtributos.Clear();

            //Campos Especificos //spAtributosEspecificos
            foreach (var atributoEspecifico in spAtributosEspecificos.Children)
            {
                if (atributoEspecifico is ComboBox)
                {
                    PreencherBindAtributo((ComboBox)atributoEspecifico, false);
                }
                else if (atributoEspecifico is StackPanel)
                {
                    // Uses the first ComboBox and first Button of the panel; the Button must
                    // exist, since its Tag is read without a null check.
                    var comboBoxSimNao = ((StackPanel)atributoEspecifico).Children.OfType<ComboBox>().FirstOrDefault();
                    var btnConfiguraDataHora = ((StackPanel)atributoEspecifico).Children.OfType<Button>().FirstOrDefault();

                    (bool atributoValido, string colunaAtributo) verificaPreenchimentoBind = PreencherBindAtributo(comboBoxSimNao, false, btnConfiguraDataHora.Tag as BindAtributoImporter);

                    if (!verificaPreenchimentoBind.atributoValido)
                    {
                        // Assigning the snapshot copy discards the binds appended so far in this
                        // pass, leaving the list as it was before the call.
                        BindObjetoWebService.BindAtributos = bindsAnteriores;
                        CbMessageBox.Show(Lang.Message("A_configuracao_de_Data_Hora_do_atributo_p0_nao_foi_realizada", verificaPreenchimentoBind.colunaAtributo), MessageBoxImagem.Aviso);
                        return false;
                    }
                }
            }

            //Campos Padrão 
            foreach (var atributoPadrao in spAtributosPadrao.Children)
            {
                if (atributoPadrao is ComboBox)
                {
                    PreencherBindAtributo((ComboBox)atributoPadrao, true);
                }
                else if (atributoPadrao is StackPanel)
                {
                    var comboBoxDataHora = ((StackPanel)atributoPadrao).Children.OfType<ComboBox>().FirstOrDefault();
                    var btnConfiguraDataHora = ((StackPanel)atributoPadrao).Children.OfType<Button>().FirstOrDefault();

                    (bool atributoValido, string colunaAtributo) verificaPreenchimentoBind = PreencherBindAtributo(comboBoxDataHora, true, btnConfiguraDataHora.Tag as BindAtributoImporter);

                    if (!verificaPreenchimentoBind.atributoValido)
                    {
                        BindObjetoWebService.BindAtributos = bindsAnteriores;
                        CbMessageBox.Show(Lang.Message("A_configuracao_de_Data_Hora_do_atributo_p0_nao_foi_realizada", verificaPreenchimentoBind.colunaAtributo), MessageBoxImagem.Aviso);
                        return false;
                    }
                }
            }

            //Composicao Etiqueta //rtbComposicaoEtiqueta
            rtbComposicaoEtiqueta.SelectAll();

            // A RichTextBox's text ends with a paragraph break, so trailing CR and LF are trimmed
            // before comparing with the model default. For example, default "{Nome}" against text
            // "{Nome}\r\n" counts as unchanged and clears the custom label. A changed label is
            // stored untrimmed.
            if (rtbComposicaoEtiqueta.Selection.Text.TrimEnd('\r', '\n') != (BindObjetoWebService.ObjetoBoard as EntidadeVisual).Entidade.EntidadeModelo.EtiquetaPadrao)
            {
                BindObjetoWebService.EtiquetaPersonalizada = rtbComposicaoEtiqueta.Selection.Text;
            }
            else
            {
                BindObjetoWebService.EtiquetaPersonalizada = null;
            }

            (BindObjetoWebService.ObjetoBoard as EntidadeVisual).Entidade.EtiquetaPersonalizada = (BindObjetoWebService.ObjetoBoard as EntidadeVisual).Entidade.EntidadeModelo.NomeExibicao;

            //Destaques 
            if (cbFormasDestaques.SelectedIndex > 0)
            {
                (BindObjetoWebService.ObjetoBoard as EntidadeVisual).Destacado = true;
                (BindObjetoWebService.ObjetoBoard as EntidadeVisual).NomeDestaque = "Destaque_" + (cbFormasDestaques.SelectedItem as EntidadeEditarWebServices.DestaquesCBB).destaque.ToString();
                (BindObjetoWebService.ObjetoBoard as EntidadeVisual).CorDestaque = cppCor.SelectedBrush;
            }
            else
            {
                (BindObjetoWebService.ObjetoBoard as EntidadeVisual).Destacado = false;
                (BindObjetoWebService.ObjetoBoard as EntidadeVisual).NomeDestaque = null;
                (BindObjetoWebService.ObjetoBoard as EntidadeVisual).CorDestaque = null;
            }

            (BindObjetoWebService.ObjetoBoard as EntidadeVisual).CorIcone = cppCor.SelectedBrush;

            //Imagens
            var iconeSelecionado = imgIconeAtual.Tag.ToString();
            // The icon is written only when the preview name differs from the entity's current
            // icon; the bind's Icone, the entity's Icone and EstiloDeIcone then change together,
            // with the style chosen by the same substring order as the constructor.
            if ((BindObjetoWebService.ObjetoBoard as EntidadeVisual).Entidade.Icone != iconeSelecionado)
            {
                BindObjetoWebService.Icone = iconeSelecionado;
                (BindObjetoWebService.ObjetoBoard as EntidadeVisual).Entidade.Icone = iconeSelecionado;

                if (iconeSelecionado.Contains("_3D."))
                {
                    (BindObjetoWebService.ObjetoBoard as EntidadeVisual).EstiloDeIcone = EstiloIcone.Perspectiva;
                }
                else if (iconeSelecionado.Contains("_2D."))
                {
                    (BindObjetoWebService.ObjetoBoard as EntidadeVisual).EstiloDeIcone = EstiloIcone.Plano;
                }
                else if (iconeSelecionado.Contains("_Mono."))
                {
                    (BindObjetoWebService.ObjetoBoard as EntidadeVisual).EstiloDeIcone = EstiloIcone.Monocromatico;
                }
                else if (iconeSelecionado.Contains("_Line."))
                {
                    (BindObjetoWebService.ObjetoBoard as EntidadeVisual).EstiloDeIcone = EstiloIcone.Outline;
                }
            }

            //Salva o Json
            (BindObjetoWebService.ObjetoBoard as EntidadeVisual).Entidade.SetJAtributos(jsonObjeto, true);

            // A true result lets btnConfirmar_Click go on to its required and discriminator
            // checks.
            return true;
        }

        /// <summary>
        /// Returns the composer's whole document text, including the trailing paragraph break.
        /// </summary>
        public string RetornarTextoFormatacaoEtiquetas()
        {
            return new TextRange(rtbComposicaoEtiqueta.Document.ContentStart, rtbComposicaoEtiqueta.Document.ContentEnd).Text;
        }

        /// <summary>
        /// Closes without calling AtualizarBindsEntidade, so the bind list is not rebuilt.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Runs the save first, then refuses to close if no bind exists or a required attribute is
        /// unbound, and asks for confirmation when only discriminators are unbound.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool camposObrigatorios = false;
                bool camposDiscriminadores = false;

                // AtualizarBindsEntidade shows its own warning when it fails, so this simply
                // returns.
                if (!AtualizarBindsEntidade())
                {
                    return;
                }

                // Each early return from here on leaves the label, highlight, colour and icon that
                // AtualizarBindsEntidade already wrote to the entity in place.
                if (!BindObjetoWebService.BindAtributos.Any())
                {
                    CbMessageBox.Show(Lang.Message("Deve_associar_ao_menos_uma_coluna_a_um_campo_para_aplicar_as_configuracoes", MessageBoxBotao.Confirmacao, MessageBoxImage.Information));
                    return;
                }

                // A required attribute without a bind stops the scan at once; a discriminator
                // without a bind only sets a flag and the scan continues. Both are matched by
                // NomeAtributo against Nome.
                foreach (var atributo in (BindObjetoWebService.ObjetoBoard as EntidadeVisual).Entidade.EntidadeModelo.Atributos)
                {
                    var atribPadrao = BindObjetoWebService.BindAtributos.FirstOrDefault(atr => atr.NomeAtributo == atributo.Nome);

                    if (atributo.Obrigatorio && atribPadrao == null)
                    {
                        camposObrigatorios = true;
                        break;
                    }

                    if (atributo.Discriminador && atribPadrao == null)
                    {
                        camposDiscriminadores = true;
                    }
                }

                if (camposObrigatorios)
                {
                    CbMessageBox.Show(Lang.Message("Um_ou_mais_campos_obrigatorios_nao_foram_preenchidos"), Lang.Label("Caseboard"), MessageBoxBotao.OK);
                    return;
                }

                // Missing discriminators only prompt: answering No cancels, and any other answer
                // proceeds to close with DialogResult true.
                if (camposDiscriminadores && CbMessageBox.Show(Lang.Message("Um_ou_mais_campos_discriminadores_nao_foram_preenchidos_Deseja_continuar_mesmo_assim"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao) == MessageBoxResult.No)
                {
                    return;
                }

                DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Inserts the double-clicked field as a token, e.g. a label showing Idade inserts
        /// "{Idade}" at the caret, then returns focus to the composer.
        /// </summary>
        private void listaDeCampos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var listBox = sender as ListBox;

                if (listBox != null && listBox.SelectedItem is Label selectedItem)
                {
                    rtbComposicaoEtiqueta.CaretPosition.InsertTextInRun("{" + selectedItem.Content.ToString() + "}");
                }

                rtbComposicaoEtiqueta.Focus();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// When the field list takes mouse capture, it focuses the composer and puts its caret back
        /// at the last drop position, if a drop has happened.
        /// </summary>
        private void listaDeCampos_GotMouseCapture(object sender, MouseEventArgs e)
        {
            try
            {
                if (posicaoDrop != null)
                {
                    rtbComposicaoEtiqueta.Focus();
                    rtbComposicaoEtiqueta.CaretPosition = posicaoDrop;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Records the caret position, then alternates: the first drop of a pair passes through to
        /// the RichTextBox and the second is marked handled. For example, three drops in a row give
        /// pass, blocked, pass.
        /// </summary>
        private void rtbComposicaoEtiqueta_PreviewDrop(object sender, DragEventArgs e)
        {
            try
            {
                var richTextBox = sender as RichTextBox;

                if (richTextBox != null)
                {
                    posicaoDrop = richTextBox.CaretPosition;
                }

                if (dropped == false)
                {
                    dropped = true;
                }
                else
                {
                    e.Handled = true;
                    dropped = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Starts a drag whenever the mouse moves over a label with the left button down. The
        /// payload is the brace-wrapped display text with a copy effect, and the window is given as
        /// the drag source.
        /// </summary>
        private void label_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    Label label = sender as Label;
                    DragDrop.DoDragDrop(this, "{" + label.Content.ToString() + "}", DragDropEffects.Copy);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void label_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (((UIElement)sender).IsMouseCaptured)
                {
                    // Releases the capture that the label took in label_MouseDown.
                    Mouse.Capture(null);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Captures the mouse on the label unless the window already holds capture; label_MouseUp
        /// releases it.
        /// </summary>
        private void label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Label label = sender as Label;

                if (!this.IsMouseCaptured)
                {
                    label.CaptureMouse();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Prefixes each token with its field name, e.g. "{Idade}" becomes "Idade: {Idade}". A
        /// field whose prefixed form already appears anywhere in the text is skipped entirely, so
        /// other bare occurrences of that token stay bare.
        /// </summary>
        private void cbMostrarTitulos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                string textoEtiqueta = RetornarTextoFormatacaoEtiquetas();

                foreach (var campo in ListarCamposVisiveis().Values)
                {
                    if (!textoEtiqueta.Contains(campo + ": {" + campo + "}"))
                    {
                        textoEtiqueta = textoEtiqueta.Replace("{" + campo + "}", campo + ": {" + campo + "}");
                    }
                }

                rtbComposicaoEtiqueta.SelectAll();
                rtbComposicaoEtiqueta.Selection.Text = textoEtiqueta;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Undoes the prefixing: each "Name: {Name}" goes back to "{Name}", for every occurrence of
        /// every visible field.
        /// </summary>
        private void cbMostrarTitulos_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                string textoEtiqueta = RetornarTextoFormatacaoEtiquetas();

                foreach (var campo in ListarCamposVisiveis().Values)
                {
                    textoEtiqueta = textoEtiqueta.Replace(campo + ": {" + campo + "}", "{" + campo + "}");
                }

                rtbComposicaoEtiqueta.SelectAll();
                rtbComposicaoEtiqueta.Selection.Text = textoEtiqueta;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the icon picker as a modal child for this model. Only a true DialogResult updates
        /// the preview, which is regenerated without a brush, and sets Tag, the localized icon name
        /// and the style index by the same suffix rules as the constructor.
        /// </summary>
        private void btnTrocarIcone_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                IconesAdicionar win = new IconesAdicionar();
                win.Owner = this;
                win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                win.EntidadeSelecionada = EntidadeModelo;

                win.ShowDialog();

                if (win.DialogResult == true)
                {
                    imgIconeAtual.Source = null;

                    imgIconeAtual.Source = IconeHelper.GetIcone(win.IconeSelecionado);
                    imgIconeAtual.Tag = win.IconeSelecionado;

                    tbIcone.Text = Lang.Icons(win.IconeSelecionado);

                    if (win.IconeSelecionado.EndsWith("_3D.png"))
                    {
                        cbTipoIcone.SelectedIndex = 0;
                    }
                    else if (win.IconeSelecionado.EndsWith("_2D.png"))
                    {
                        cbTipoIcone.SelectedIndex = 1;
                    }
                    else if (win.IconeSelecionado.EndsWith("_Mono.png"))
                    {
                        cbTipoIcone.SelectedIndex = 2;
                    }
                    else if (win.IconeSelecionado.EndsWith("_Line.png"))
                    {
                        cbTipoIcone.SelectedIndex = 3;
                    }
                    else
                    {
                        cbTipoIcone.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnTrocarImagemExibicao_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// The legend panel stays visible only while the first tab is selected; it is hidden, not
        /// collapsed, so its space remains.
        /// </summary>
        private void tbEditar_SelectedIndexChanged(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                if (tbEditar.SelectedIndex != 0)
                {
                    stkLegenda.Visibility = Visibility.Hidden;
                }
                else
                {
                    stkLegenda.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Same rebuild as the colour handlers, run when the style changes: it converts the name in
        /// Tag to the chosen style and redraws it in the current brush.
        /// </summary>
        private void cbTipoIcone_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (imgIconeAtual.Source != null)
                {
                    imgIconeAtual.Source = null;
                    var iconeSelecionado = imgIconeAtual.Tag?.ToString();

                    Brush cor = cppCor.SelectedBrush;

                    switch (cbTipoIcone.SelectedIndex)
                    {
                        case 0:
                            iconeSelecionado = IconeHelper.GetIconeDeOutroEstilo(iconeSelecionado, EstiloIcone.Perspectiva);
                            break;
                        case 1:
                            iconeSelecionado = IconeHelper.GetIconeDeOutroEstilo(iconeSelecionado, EstiloIcone.Plano);
                            break;
                        case 2:
                            iconeSelecionado = IconeHelper.GetIconeDeOutroEstilo(iconeSelecionado, EstiloIcone.Monocromatico);
                            break;
                        case 3:
                            iconeSelecionado = IconeHelper.GetIconeDeOutroEstilo(iconeSelecionado, EstiloIcone.Outline);
                            break;
                    }

                    imgIconeAtual.Source = IconeHelper.GetIcone(iconeSelecionado, cor);
                    imgIconeAtual.Tag = iconeSelecionado;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Item type of the highlight combo. The destaque value's enum name is what
        /// AtualizarBindsEntidade appends to "Destaque_" and what CarregaVisuais matches against. A
        /// default instance has a null Nome and Icone and is the blank first entry.
        /// </summary>
        public class DestaquesCBB
        {
            public string Nome { get; set; }
            public ImageSource Icone { get; set; }
            public DestaquesPadrao destaque { get; set; }
        }
    }
}
