/*
 * A WPF dialog edits one diagram link: the link's model-specific attributes, its standard
 * attributes, its line appearance and its label template. The constructor reads the link's
 * attribute JSON, builds one input control per visible attribute into two panels and records the
 * JSON text as a snapshot. Each control's Tag is read back as its AtributoModelo, and each control
 * is wired to a focus handler that recounts filled fields. On confirm, AtualizarDadosLigacao walks
 * the same panels in order, writes every value back into the JSON, recomputes the discriminator
 * hash and applies the appearance settings. The click handler then rejects a hash already used by
 * another link on the owning board, and calls the persistence layer only for a stored link whose
 * JSON differs from the snapshot. A flip side shows a read-only summary of the link or of either
 * linked entity, selected through itemSelecionado.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Syncfusion.Windows.Shared;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class LigacaoEditar : ChromelessWindow
    {
        #region DECLARACOES  
        /// <summary>
        /// Toggled on every PreviewDrop into the label editor. The first drop passes through and
        /// sets it; the next drop is marked handled and clears it, so drops are let through and
        /// blocked in alternation.
        /// </summary>
        private bool dropped = false;
        /// <summary>
        /// Caret position in the label editor captured at the last drop. It is restored when the
        /// field list captures the mouse.
        /// </summary>
        private TextPointer posicaoDrop;
        /// <summary>
        /// Denominator of the "filled/total" counter. It counts every visible model attribute plus
        /// each visible standard attribute marked Editavel, and is incremented only while the two
        /// panels are being built.
        /// </summary>
        private int quantAtributos;
        /// <summary>
        /// Numerator of the counter. AtualizarContagemDeAtributosPreenchidos resets it to zero and
        /// recomputes it from the controls' current contents.
        /// </summary>
        private int quantAtributosPreenchido;

        /// <summary>
        /// Records what the flip side is showing: the link itself or entity A or B.
        /// cbMostrarVazios_Checked reads it to redraw the same view.
        /// </summary>
        private ItemSelecionado itemSelecionado = ItemSelecionado.Ligacao;

        /// <summary>
        /// JSON text of the link's attributes as they were when the dialog opened. It is used to
        /// undo attribute edits after a duplicate-discriminator rejection, and to detect whether
        /// anything changed before persisting.
        /// </summary>
        private string strAtributosAoAbrir = string.Empty;

        public LigacaoVisual LigacaoVisual { get; set; }        
        /// <summary>
        /// Model taken from the link itself. It can be null, in which case the constructor skips
        /// the model-specific panel.
        /// </summary>
        public LigacaoModelo LigacaoModelo { get; set; }
        #endregion

        #region CONSTRUTORES 
        /// <summary>
        /// Opens the editor for the given link. If any step throws, the message is shown in a box
        /// and the window stays constructed with whatever was built up to that point.
        /// </summary>
        public LigacaoEditar(LigacaoVisual ligacaoVisual)
        {
            InitializeComponent();
            try
            {
                this.LigacaoVisual = ligacaoVisual;
                this.LigacaoModelo = this.LigacaoVisual.Ligacao.LigacaoModelo;
                // The snapshot is taken before any control exists, so it reflects the stored
                // state, not anything typed in this dialog.
                this.strAtributosAoAbrir = ligacaoVisual.Ligacao.GetJAtributos().ToString();

                this.imgIcone.Source = Application.Current.Resources["LigacaoAzul"] as System.Windows.Media.ImageSource;
                this.tbNomeEntidade.Text = this.LigacaoVisual.Ligacao.NomeExibicao;

                if (this.LigacaoModelo != null)
                    this.MontarAtributosEspecificos();

                // Order matters: the specific panel is built first, so while it runs
                // quantAtributos holds only model attributes. Its "last attribute" margin test
                // compares against that count, and running the standard panel first would inflate
                // quantAtributos and the test would never match.
                this.MontarAtributosPadrao();
                this.PreencherAtributosVisuais();
                this.PreencherTextoFormatacaoEtiquetas();

                // Computes the initial counter so the label shows a value such as "3/7" before any
                // control has lost focus.
                this.AtualizarContagemDeAtributosPreenchidos();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region METODOS PRIVADOS 

        /// <summary>
        /// Builds one control per visible model attribute into spAtributosEspecificos, filled with
        /// unmasked values from the link JSON. A single parameter object is reused for every
        /// attribute. RetornarComoString is switched to false only around the types that need a
        /// typed value, then set back so the next attribute reads as a string again.
        /// </summary>
        private void MontarAtributosEspecificos()
        {
            // No mask is applied, so the boxes hold raw editable values. The standard panel and
            // the entity summary read with AplicarMascara = true instead.
            AtributoHelperGetParametros param = new AtributoHelperGetParametros { AplicarMascara = false, RetornarComoString = true, NomeObjeto = this.LigacaoVisual.Ligacao.LigacaoModelo.Nome };
            Newtonsoft.Json.Linq.JObject jAtributos = this.LigacaoVisual.Ligacao.GetJAtributos();

            // Total of visible model attributes, used to recognise the last control. With 4
            // visible attributes, quantAtributos reaches 4 on the fourth one, and only that
            // control gets the extra bottom margin.
            int quantidadeAtributos = this.LigacaoModelo != null ? this.LigacaoModelo.Atributos.Where(atr => atr.Visivel).Count() : 0;

            foreach (AtributoModelo atributoModelo in this.LigacaoModelo?.Atributos.Where(atr => atr.Visivel))
            {
                // Setting Editavel on the model object makes every visible model attribute count
                // toward both the denominator and the filled count, since the counter filters on
                // Editavel. The change is made on the AtributoModelo instance itself, so other
                // holders of the same instance see it.
                atributoModelo.Editavel = true;

                this.quantAtributos++;

                param.AtributoModelo = atributoModelo;

                // The margin for the last item is applied only in the Valor/default, text and
                // date/time/hyperlink branches. A last attribute of any other type keeps the
                // margin given by the helper.
                switch (atributoModelo.Tipo)
                {
                    // Valor shares the default branch, so any type not listed below also becomes a
                    // plain text box.
                    case TipoDeDado.Valor:
                    default:
                        TextBox txtbNumero = AtributoUIHelper.CriarTextBoxAtributo(atributoModelo);
                        txtbNumero.LostFocus += Atributo_LostFocus;

                        txtbNumero.Text = AtributoHelper.GetValorAtributo(jAtributos, param)?.ToString();

                        if (quantidadeAtributos == this.quantAtributos)
                            txtbNumero.Margin = new Thickness(20, 0, 20, 17);

                        this.spAtributosEspecificos.Children.Add(txtbNumero);
                        break;
                    case TipoDeDado.Identificador:
                        // The identifier field comes from CriarCampoAtributo typed as a general
                        // control. The direct cast throws InvalidCastException if that helper
                        // returns anything other than a TextBox, and the constructor's catch would
                        // then show it.
                        TextBox txtbCPF = (TextBox)AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Ligacao);
                        txtbCPF.Width = 330;
                        txtbCPF.LostFocus += Atributo_LostFocus;

                        txtbCPF.Text = AtributoHelper.GetValorAtributo(jAtributos, param)?.ToString();

                        this.spAtributosEspecificos.Children.Add(txtbCPF);
                        break;
                    case TipoDeDado.NumeroDecimal:
                    case TipoDeDado.Texto:
                    case TipoDeDado.Memorando:
                        TextBox txtbTexto = AtributoUIHelper.CriarTextBoxAtributo(atributoModelo);
                        txtbTexto.LostFocus += Atributo_LostFocus;

                        txtbTexto.Text = AtributoHelper.GetValorAtributo(jAtributos, param)?.ToString();

                        if (quantidadeAtributos == this.quantAtributos)
                            txtbTexto.Margin = new Thickness(20, 0, 20, 17);

                        this.spAtributosEspecificos.Children.Add(txtbTexto);
                        break;
                    case TipoDeDado.Data:
                    case TipoDeDado.Hora:
                    case TipoDeDado.DataHora:
                    case TipoDeDado.Hiperlink:
                        TextBox txtbData = AtributoUIHelper.CriarTextBoxAtributo(atributoModelo);
                        txtbData.LostFocus += Atributo_LostFocus;

                        txtbData.Text = AtributoHelper.GetValorAtributo(jAtributos, param)?.ToString();

                        if (quantidadeAtributos == this.quantAtributos)
                            txtbData.Margin = new Thickness(20, 0, 20, 17);

                        this.spAtributosEspecificos.Children.Add(txtbData);
                        break;
                    case TipoDeDado.SimNao:
                        CheckBox chbxLogico = AtributoUIHelper.CriarCheckBoxAtributo(atributoModelo);
                        chbxLogico.LostFocus += Atributo_LostFocus;

                        // A checkbox needs a typed value. The (bool?) unboxing turns a missing
                        // value into null, which leaves the box indeterminate, and throws if the
                        // stored value is not a boolean.
                        param.RetornarComoString = false;
                        chbxLogico.IsChecked = (bool?)AtributoHelper.GetValorAtributo(jAtributos, param);
                        param.RetornarComoString = true;

                        this.spAtributosEspecificos.Children.Add(chbxLogico);
                        break;
                    // The list value is matched against the combo box's items as a string.
                    case TipoDeDado.Lista:
                        ComboBox cbLista = AtributoUIHelper.CriarComboBoxAtributo(atributoModelo);
                        cbLista.LostFocus += Atributo_LostFocus;

                        cbLista.SelectedItem = AtributoHelper.GetValorAtributo(jAtributos, param)?.ToString();

                        this.spAtributosEspecificos.Children.Add(cbLista);
                        break;
                    // File, photo and fingerprint values are read as typed objects. The `as` cast
                    // yields null when the value is absent or of another type.
                    // AtualizarDadosLigacao later reads the value back from the Grid's Tag and the
                    // AtributoModelo from the first Button inside it.
                    case TipoDeDado.Arquivo:
                        param.RetornarComoString = false;
                        Arquivo ArquivoAtributoVisual = AtributoHelper.GetValorAtributo(jAtributos, param) as Arquivo;
                        Grid spArquivo = AtributoUIHelper.CriarStackPanelArquivo(atributoModelo, ArquivoAtributoVisual, TipoObjeto.Entidade);
                        // LostFocus is a bubbling routed event, so focus leaving any child of the
                        // Grid reaches this handler.
                        spArquivo.LostFocus += Atributo_LostFocus;
                        this.spAtributosEspecificos.Children.Add(spArquivo);
                        param.RetornarComoString = true;
                        break;
                    case TipoDeDado.FotoIdentificacao:
                        param.RetornarComoString = false;
                        FotoFace FotoAtributoVisual = AtributoHelper.GetValorAtributo(jAtributos, param) as FotoFace;
                        Grid spFoto = AtributoUIHelper.CriarStackPanelFotoIdentificacao(atributoModelo, FotoAtributoVisual, TipoObjeto.Ligacao);
                        spFoto.LostFocus += Atributo_LostFocus;
                        this.spAtributosEspecificos.Children.Add(spFoto);
                        param.RetornarComoString = true;
                        break;
                    case TipoDeDado.Digital:
                        param.RetornarComoString = false;
                        Digital digitalAtributoVisual = AtributoHelper.GetValorAtributo(jAtributos, param) as Digital;
                        Grid spDigital = AtributoUIHelper.CriarStackPanelDigital(atributoModelo, digitalAtributoVisual, TipoObjeto.Ligacao);
                        spDigital.LostFocus += Atributo_LostFocus;
                        this.spAtributosEspecificos.Children.Add(spDigital);
                        param.RetornarComoString = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the visible standard link attributes into spAtributosPadrao using masked values.
        /// Unlike the specific panel it has no margin handling, no file/photo/fingerprint cases,
        /// and separate integer and long number cases.
        /// </summary>
        private void MontarAtributosPadrao()
        {
            // The model name is taken with ?. here because this panel is built even when the link
            // has no model.
            AtributoHelperGetParametros param = new AtributoHelperGetParametros { AplicarMascara = true, RetornarComoString = true, NomeObjeto = this.LigacaoVisual.Ligacao.LigacaoModelo?.Nome };
            Newtonsoft.Json.Linq.JObject jAtributos = this.LigacaoVisual.Ligacao.GetJAtributos();

            foreach (AtributoModelo atributoModelo in AtributoHelper.GetAtributosPadraoLigacao(false, false).Where(atr => atr.Visivel))
            {
                // Standard attributes that are not editable are still shown but are left out of
                // the denominator. The counter and the save routine skip them as well.
                if (atributoModelo.Editavel)
                    this.quantAtributos++;

                param.AtributoModelo = atributoModelo;

                switch (atributoModelo.Tipo)
                {
                    case TipoDeDado.Valor:
                    default:
                        TextBox TextoAtributoPadrao = AtributoUIHelper.CriarTextBoxAtributo(atributoModelo);
                        TextoAtributoPadrao.LostFocus += Atributo_LostFocus;

                        TextoAtributoPadrao.Text = AtributoHelper.GetValorAtributo(jAtributos, param)?.ToString();

                        this.spAtributosPadrao.Children.Add(TextoAtributoPadrao);
                        break;
                    // The identifier here is built by CriarTextBlockAtributo, which returns a
                    // TextBox, so the save and counter loops treat it like any other text box.
                    case TipoDeDado.Identificador:
                        TextBox txtbCPF = AtributoUIHelper.CriarTextBlockAtributo(atributoModelo);
                        txtbCPF.LostFocus += Atributo_LostFocus;

                        txtbCPF.Text = AtributoHelper.GetValorAtributo(jAtributos, param)?.ToString();

                        this.spAtributosPadrao.Children.Add(txtbCPF);
                        break;
                    case TipoDeDado.NumeroDecimal:
                    case TipoDeDado.Texto:
                    case TipoDeDado.Memorando:
                        TextBox txtbTexto = AtributoUIHelper.CriarTextBoxAtributo(atributoModelo);
                        txtbTexto.LostFocus += Atributo_LostFocus;

                        txtbTexto.Text = AtributoHelper.GetValorAtributo(jAtributos, param)?.ToString();

                        this.spAtributosPadrao.Children.Add(txtbTexto);
                        break;
                    case TipoDeDado.Data:
                    case TipoDeDado.Hora:
                    case TipoDeDado.DataHora:
                    case TipoDeDado.Hiperlink:
                        TextBox txtbData = AtributoUIHelper.CriarTextBoxAtributo(atributoModelo);
                        txtbData.LostFocus += Atributo_LostFocus;

                        txtbData.Text = AtributoHelper.GetValorAtributo(jAtributos, param)?.ToString();

                        this.spAtributosPadrao.Children.Add(txtbData);
                        break;
                    case TipoDeDado.SimNao:
                        CheckBox chbxLogico = AtributoUIHelper.CriarCheckBoxAtributo(atributoModelo);
                        chbxLogico.LostFocus += Atributo_LostFocus;

                        param.RetornarComoString = false;
                        chbxLogico.IsChecked = (bool?)AtributoHelper.GetValorAtributo(jAtributos, param);
                        param.RetornarComoString = true;

                        this.spAtributosPadrao.Children.Add(chbxLogico);
                        break;
                    case TipoDeDado.Lista:
                        ComboBox cbLista = AtributoUIHelper.CriarComboBoxAtributo(atributoModelo);
                        cbLista.LostFocus += Atributo_LostFocus;

                        cbLista.SelectedItem = AtributoHelper.GetValorAtributo(jAtributos, param)?.ToString();

                        this.spAtributosPadrao.Children.Add(cbLista);
                        break;
                    case TipoDeDado.NumeroInteiro:
                        TextBox txtbLigacaoModelo = AtributoUIHelper.CriarTextBoxAtributo(atributoModelo);
                        txtbLigacaoModelo.LostFocus += Atributo_LostFocus;

                        txtbLigacaoModelo.Text = AtributoHelper.GetValorAtributo(jAtributos, param)?.ToString();

                        this.spAtributosPadrao.Children.Add(txtbLigacaoModelo);
                        break;
                    case TipoDeDado.NumeroLongo:
                        TextBox txtbEntidadeModelo = AtributoUIHelper.CriarTextBoxAtributo(atributoModelo);
                        txtbEntidadeModelo.LostFocus += Atributo_LostFocus;

                        txtbEntidadeModelo.Text = AtributoHelper.GetValorAtributo(jAtributos, param)?.ToString();

                        this.spAtributosPadrao.Children.Add(txtbEntidadeModelo);
                        break;
                }
            }
        }

        /// <summary>
        /// Copies the link's stored appearance into the colour picker and the thickness, line-style
        /// and direction combo boxes.
        /// </summary>
        private void PreencherAtributosVisuais()
        {
            this.cppCorLinha.SelectedBrush = this.LigacaoVisual.Ligacao.Cor;

            // Thickness is stored 1-based and the combo index is 0-based, so thickness 3 selects
            // index 2. The save routine adds the 1 back.
            this.cbEspessura.SelectedIndex = this.LigacaoVisual.Ligacao.Espessura - 1;

            // First throws InvalidOperationException when no item carries the stored style or
            // direction. The constructor's catch then reports it and the remaining steps after
            // this call are skipped.
            this.cbEstiloDaLinha.cbEstilosLinha.SelectedItem = this.cbEstiloDaLinha.cbEstilosLinha.Items.OfType<EstiloDeLinha>().First(est => est.EstiloLinha == this.LigacaoVisual.Ligacao.EstiloDaLinha);
            // Directions are matched through each ComboBoxItem's Tag, compared as text with the
            // stored Direcao string.
            this.cbDirecao.SelectedItem = this.cbDirecao.Items.OfType<ComboBoxItem>().First(dir => dir.Tag.ToString() == this.LigacaoVisual.Ligacao.Direcao);
        }

        /// <summary>
        /// Refills the field list of the label editor with one Label per entry. The dictionary key
        /// becomes the element Name and the display name becomes the content that is dragged or
        /// double-clicked into the template.
        /// </summary>
        public void PreencherListaDeAtributosParaEtiqueta(Dictionary<string, string> campos)
        {
            this.listaDeCampos.Items.Clear();
            foreach (KeyValuePair<string, string> campo in campos)
            {
                Label lbLabel = new Label();
                lbLabel.FontSize = 11;
                lbLabel.FontFamily = new System.Windows.Media.FontFamily("Roboto");
                lbLabel.Padding = new Thickness(0);
                // WPF rejects Name values that are not valid element names, so attribute keys must
                // satisfy that rule or this call throws.
                lbLabel.Name = campo.Key;
                lbLabel.Content = campo.Value;
                lbLabel.MinWidth = 145;

                // Mouse down captures the mouse on the label, move with the left button held
                // starts a drag, and mouse up releases the capture.
                lbLabel.MouseDown += label_MouseDown;
                lbLabel.MouseUp += label_MouseUp;
                lbLabel.MouseMove += label_MouseMove;

                this.listaDeCampos.Items.Add(lbLabel);
            }
        }

        /// <summary>
        /// Maps the internal Nome of each visible model attribute to its NomeExibicao. The result
        /// is empty when there is no model, and Dictionary.Add throws if two visible attributes
        /// share a Nome.
        /// </summary>
        public Dictionary<string, string> ListarAtributosVisiveis()
        {
            Dictionary<string, string> campos = new Dictionary<string, string>();

            foreach (AtributoModelo atributo in this.LigacaoModelo?.Atributos.Where(atr => atr.Visivel) ?? Enumerable.Empty<AtributoModelo>())
            {
                campos.Add(atributo.Nome, atributo.NomeExibicao);
            }
            return campos;
        }

        /// <summary>
        /// Loads the field list and the label template into the composition editor, and sets the
        /// "show titles" checkbox according to whether the template already uses the "Name: {Name}"
        /// form for its fields.
        /// </summary>
        public void PreencherTextoFormatacaoEtiquetas()
        {
            this.PreencherListaDeAtributosParaEtiqueta(this.ListarAtributosVisiveis());

            // A custom label wins unless it is null or empty, in which case the model's default
            // template is used for the title detection.
            string textoEtiqueta = string.IsNullOrEmpty(this.LigacaoVisual.Ligacao.EtiquetaPersonalizada) ? this.LigacaoVisual.Ligacao.LigacaoModelo?.EtiquetaPadrao : this.LigacaoVisual.Ligacao.EtiquetaPersonalizada;

            List<string> camposEtiqueta = ObjetoHelper.ListarCamposEtiqueta(textoEtiqueta);

            // The Count check is needed because All returns true on an empty list. For fields A
            // and B, "A: {A} B: {B}" gives true, while "A: {A} {B}" gives false.
            bool showTitulos = camposEtiqueta.All(campo => textoEtiqueta.Contains(campo + ": {" + campo + "}")) && camposEtiqueta.Count > 0;
            this.cbMostrarTitulos.IsChecked = showTitulos;

            // This test is only against null, so an empty but non-null custom label takes this
            // branch and puts an empty text in the editor. The line above fell back to the model
            // default for the same value.
            if (this.LigacaoVisual.Ligacao.EtiquetaPersonalizada != null)
            {
                this.rtbComposicaoEtiqueta.SelectAll();
                this.rtbComposicaoEtiqueta.Selection.Text = this.LigacaoVisual.Ligacao.EtiquetaPersonalizada;
            }
            else if (this.LigacaoModelo?.EtiquetaPadrao != null)
            {
                this.rtbComposicaoEtiqueta.SelectAll();
                this.rtbComposicaoEtiqueta.Selection.Text = this.LigacaoModelo.EtiquetaPadrao;
            }
        }

        /// <summary>
        /// Writes every control back into the link's JSON and appearance properties. It returns
        /// false at the first empty required field in the specific panel, before the label, hash or
        /// appearance are touched. Values written into jAtributos before that return remain written
        /// into jAtributos, and the method needs a non-null LigacaoModelo because it reads its Nome
        /// and EtiquetaPadrao.
        /// </summary>
        private bool AtualizarDadosLigacao()
        {
            // GerarHash is false for each per-attribute write. The discriminator hash is computed
            // once, after all values are in place.
            AtributoHelperSetParametros param = new AtributoHelperSetParametros {AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(LigacaoVisual.Ligacao), GerarHash = false, NomeObjeto = this.LigacaoVisual.Ligacao.LigacaoModelo.Nome };
            Newtonsoft.Json.Linq.JObject jAtributos = this.LigacaoVisual.Ligacao.GetJAtributos();

            // Controls are read back by their runtime type, and each TextBox, ComboBox and
            // CheckBox must carry its AtributoModelo in Tag.
            foreach (object ctrl in this.spAtributosEspecificos.Children)
            {
                if (ctrl is TextBox)
                {
                    param.AtributoModelo = (ctrl as TextBox).Tag as AtributoModelo;

                    // Required text fields are rejected when empty. The message box names no
                    // field, and the method stops on the first failure.
                    if (param.AtributoModelo.Obrigatorio && string.IsNullOrEmpty((ctrl as TextBox).Text))
                    {
                        CbMessageBox.Show(Languages.Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                        return false;
                    }
                    else
                    {
                        param.ValorAtributo = (ctrl as TextBox).Text;
                        // The attribute is removed before it is set, so the new value replaces the
                        // old entry rather than adding to it, including when the new value is
                        // empty.
                        AtributoHelper.ExcluirAtributo(jAtributos, param);
                        AtributoHelper.SetValorAtributo(jAtributos, param);
                    }
                }
                else if (ctrl is ComboBox)
                {
                    param.AtributoModelo = (ctrl as ComboBox).Tag as AtributoModelo;

                    if (param.AtributoModelo.Obrigatorio && string.IsNullOrEmpty((ctrl as ComboBox).Text))
                    {
                        CbMessageBox.Show(Languages.Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                        return false;
                    }
                    else
                    {
                        param.ValorAtributo = (ctrl as ComboBox).SelectedItem?.ToString();
                        AtributoHelper.ExcluirAtributo(jAtributos, param);
                        AtributoHelper.SetValorAtributo(jAtributos, param);
                    }
                }
                else if (ctrl is CheckBox)
                {
                    // An indeterminate checkbox is skipped entirely: its attribute is neither
                    // removed nor rewritten, so the previous JSON value stays.
                    if ((ctrl as CheckBox).IsChecked != null)
                    {
                        param.AtributoModelo = (ctrl as CheckBox).Tag as AtributoModelo;

                        if (param.AtributoModelo.Obrigatorio && (ctrl as CheckBox).IsChecked == null)
                        {
                            CbMessageBox.Show(Languages.Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                            return false;
                        }
                        else
                        {
                            param.ValorAtributo = (ctrl as CheckBox).IsChecked?.ToString();
                            AtributoHelper.ExcluirAtributo(jAtributos, param);
                            AtributoHelper.SetValorAtributo(jAtributos, param);
                        }
                    }
                }
                else if (ctrl is Grid)
                {
                    Grid SpArquivo = ctrl as Grid;

                    if (SpArquivo != null)
                    {
                        // File-like panels are recognised by a Button child whose Tag holds the
                        // AtributoModelo. A Grid without a button is ignored.
                        Button bt = SpArquivo.Children.OfType<Button>().FirstOrDefault();
                        if (bt != null)
                        {
                            param.AtributoModelo = bt.Tag as AtributoModelo;

                            if (param.AtributoModelo.Obrigatorio && SpArquivo.Tag == null)
                            {
                                CbMessageBox.Show(Languages.Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                                return false;
                            }
                            else
                            {
                                // The Grid's Tag holds the chosen file, photo or fingerprint
                                // object. Before serialisation its TipoObjeto is set to Ligacao,
                                // and the object's JSON text becomes the attribute value.
                                if (SpArquivo.Tag != null)
                                {
                                    if (SpArquivo.Tag is Arquivo)
                                    {
                                        Arquivo ArquivoAtributoVisual = SpArquivo.Tag as Arquivo;
                                        ArquivoAtributoVisual.TipoObjeto = TipoObjeto.Ligacao;
                                        param.ValorAtributo = ArquivoAtributoVisual.ToJObject(true).ToString();
                                    }
                                    else if (SpArquivo.Tag is FotoFace)
                                    {
                                        FotoFace FotoAtributoVisual = SpArquivo.Tag as FotoFace;
                                        FotoAtributoVisual.TipoObjeto = TipoObjeto.Ligacao;
                                        param.ValorAtributo = FotoAtributoVisual.ToJObject(true).ToString();
                                    }
                                    else if (SpArquivo.Tag is Digital)
                                    {
                                        Digital digitalAtributoVisual = SpArquivo.Tag as Digital;
                                        digitalAtributoVisual.TipoObjeto = TipoObjeto.Ligacao;
                                        param.ValorAtributo = digitalAtributoVisual.ToJObject().ToString();
                                    }
                                }
                                else
                                {
                                    // A panel with nothing attached stores an empty string, after
                                    // the required check above has passed.
                                    param.ValorAtributo = "";
                                }

                                AtributoHelper.ExcluirAtributo(jAtributos, param);
                                AtributoHelper.SetValorAtributo(jAtributos, param);
                            }
                        }
                    }
                }
            }

            // Standard attributes have no required-field check and are written only when Editavel.
            // An indeterminate checkbox again leaves the stored value untouched.
            foreach (object ctrl in this.spAtributosPadrao.Children)
            {
                if (ctrl is TextBox)
                {
                    if (((ctrl as TextBox).Tag as AtributoModelo).Editavel)
                    {
                        param.AtributoModelo = (ctrl as TextBox).Tag as AtributoModelo;

                        param.ValorAtributo = (ctrl as TextBox).Text;
                        AtributoHelper.ExcluirAtributo(jAtributos, param);
                        AtributoHelper.SetValorAtributo(jAtributos, param);
                    }
                }
                else if (ctrl is ComboBox)
                {
                    if (((ctrl as ComboBox).Tag as AtributoModelo).Editavel)
                    {
                        param.AtributoModelo = (ctrl as ComboBox).Tag as AtributoModelo;

                        param.ValorAtributo = (ctrl as ComboBox).SelectedItem?.ToString();
                        AtributoHelper.ExcluirAtributo(jAtributos, param);
                        AtributoHelper.SetValorAtributo(jAtributos, param);
                    }
                }
                else if (ctrl is CheckBox)
                {
                    if (((ctrl as CheckBox).Tag as AtributoModelo).Editavel)
                    {
                        if ((ctrl as CheckBox).IsChecked != null)
                        {
                            param.AtributoModelo = (ctrl as CheckBox).Tag as AtributoModelo;
                            param.ValorAtributo = (ctrl as CheckBox).IsChecked?.ToString();
                            AtributoHelper.ExcluirAtributo(jAtributos, param);
                            AtributoHelper.SetValorAtributo(jAtributos, param);
                        }
                    }
                }
            }

            this.rtbComposicaoEtiqueta.SelectAll();
            // The editor's text ends with a paragraph break, so it is trimmed before the
            // comparison. If the default is "{Nome}", the editor returns "{Nome}\r\n", the trimmed
            // text matches, and the custom label is cleared so the link follows the model default.
            if (this.rtbComposicaoEtiqueta.Selection.Text.TrimEnd('\r', '\n') != this.LigacaoModelo.EtiquetaPadrao)
            {
                // A differing template is stored as the untrimmed editor text.
                this.LigacaoVisual.Ligacao.EtiquetaPersonalizada = this.rtbComposicaoEtiqueta.Selection.Text;
            }
            else
            {
                this.LigacaoVisual.Ligacao.EtiquetaPersonalizada = null;
            }

            // The hash is built from the discriminator attributes of the now-updated JSON. The
            // confirm handler compares it across the links on the board.
            AtributoHelperGetParametros paramHash = new AtributoHelperGetParametros {RetornarComoString = true, NomeObjeto = this.LigacaoVisual.Ligacao.LigacaoModelo.Nome, AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(this.LigacaoVisual.Ligacao) };
            AtributoHelper.SetHashDiscriminadores(jAtributos, paramHash);
            this.LigacaoVisual.Ligacao.SetJAtributos(jAtributos, true);

            // Appearance is applied to the link only after the attributes, so an early false
            // return leaves colour, thickness, direction and style unchanged.
            this.LigacaoVisual.Ligacao.Cor = this.cppCorLinha.SelectedBrush;
            this.LigacaoVisual.Ligacao.Espessura = this.cbEspessura.SelectedIndex + 1;
            // The selected direction item's Tag string becomes the stored Direcao, mirroring how
            // PreencherAtributosVisuais matched it.
            this.LigacaoVisual.Ligacao.Direcao = ((this.cbDirecao.SelectedItem as ComboBoxItem).Tag).ToString();
            this.LigacaoVisual.Ligacao.EstiloDaLinha = ((EstiloDeLinha)this.cbEstiloDaLinha.cbEstilosLinha.SelectedItem).EstiloLinha;

            return true;
        }

        /// <summary>
        /// Recounts filled controls in both panels and writes "filled/total" to the counter label.
        /// A text box counts when non-empty, a combo box when it has a selection and a checkbox
        /// when not indeterminate, so unchecked counts as filled. Only attributes marked Editavel
        /// are counted, and Grid-based panels are not examined here.
        /// </summary>
        private void AtualizarContagemDeAtributosPreenchidos()
        {
            this.quantAtributosPreenchido = 0;

            foreach (object ctrl in this.spAtributosEspecificos.Children)
            {
                if (ctrl is TextBox)
                {
                    AtributoModelo atrModelo = (ctrl as TextBox).Tag as AtributoModelo;
                    if (!string.IsNullOrEmpty((ctrl as TextBox).Text) && atrModelo.Editavel)
                    {
                        this.quantAtributosPreenchido++;
                    }
                }
                else if (ctrl is ComboBox)
                {
                    AtributoModelo atrModelo = (ctrl as ComboBox).Tag as AtributoModelo;
                    if ((ctrl as ComboBox).SelectedItem != null && atrModelo.Editavel)
                    {
                        this.quantAtributosPreenchido++;
                    }
                }
                else if (ctrl is CheckBox)
                {
                    AtributoModelo atrModelo = (ctrl as CheckBox).Tag as AtributoModelo;
                    if ((ctrl as CheckBox).IsChecked != null && atrModelo.Editavel)
                    {
                        this.quantAtributosPreenchido++;
                    }
                }
            }

            foreach (object ctrl in this.spAtributosPadrao.Children)
            {
                if (ctrl is TextBox)
                {
                    AtributoModelo atrModelo = (ctrl as TextBox).Tag as AtributoModelo;
                    if (!string.IsNullOrEmpty((ctrl as TextBox).Text) && atrModelo.Editavel)
                    {
                        this.quantAtributosPreenchido++;
                    }
                }
                else if (ctrl is ComboBox)
                {
                    AtributoModelo atrModelo = (ctrl as ComboBox).Tag as AtributoModelo;
                    if ((ctrl as ComboBox).SelectedItem != null && atrModelo.Editavel)
                    {
                        this.quantAtributosPreenchido++;
                    }
                }
                else if (ctrl is CheckBox)
                {
                    AtributoModelo atrModelo = (ctrl as CheckBox).Tag as AtributoModelo;
                    if ((ctrl as CheckBox).IsChecked != null && atrModelo.Editavel)
                    {
                        this.quantAtributosPreenchido++;
                    }
                }
            }

            // For example, 5 counted attributes with 3 non-empty text boxes and one unchecked
            // checkbox shows "4/5".
            this.tbPercentualPreenchido.Text = this.quantAtributosPreenchido.ToString() + "/" + this.quantAtributos.ToString() ;
        }

        /// <summary>
        /// Redraws the flip-side summary of this link from the controls' current contents, so it
        /// reflects unsaved edits. Each control gives one paragraph: a bold "Name: " followed by
        /// its value.
        /// </summary>
        private void PreencherVisualizacaoDosDadosPreenchidos()
        {
            // The nullable result is compared with true below, so an indeterminate "show empty"
            // box hides empty attributes.
            bool? mostrarVazios = this.cbMostrarVazios.IsChecked;

            // Selecting all and assigning empty text clears the previous summary before the
            // paragraphs are appended.
            this.rtbAtributosPreenchidos.SelectAll();
            this.rtbAtributosPreenchidos.Selection.Text = "";

            foreach (object ctrl in this.spAtributosEspecificos.Children)
            {
                string nome = string.Empty;
                string valor = string.Empty;

                if (ctrl is TextBox)
                {
                    AtributoModelo atrModelo = (ctrl as TextBox).Tag as AtributoModelo;

                    nome = atrModelo.NomeExibicao;
                    valor = (ctrl as TextBox).Text;
                }
                else if (ctrl is ComboBox)
                {
                    AtributoModelo atrModelo = (ctrl as ComboBox).Tag as AtributoModelo;

                    nome = atrModelo.NomeExibicao;
                    // The combo box's displayed Text is shown here, whereas the save routine
                    // stores SelectedItem.ToString().
                    valor = (ctrl as ComboBox).Text;
                }
                else if (ctrl is CheckBox)
                {
                    AtributoModelo atrModelo = (ctrl as CheckBox).Tag as AtributoModelo;

                    nome = atrModelo.NomeExibicao;
                    // A checked or unchecked box shows the bool's ToString text, and an
                    // indeterminate box counts as empty.
                    valor = (ctrl as CheckBox).IsChecked == null ? "" : (ctrl as CheckBox).IsChecked.ToString();
                }


                Paragraph paragrafo = new Paragraph();
                paragrafo.LineHeight = 7;
                paragrafo.Inlines.Add(new Bold(new Run(nome + ": ")));

                // Empty values are added in dark grey only when "show empty" is checked. Otherwise
                // the paragraph is built and discarded.
                if (!string.IsNullOrEmpty(valor))
                {
                    paragrafo.Inlines.Add(new Run(valor));
                    this.rtbAtributosPreenchidos.Document.Blocks.Add(paragrafo);
                }
                else
                {
                    if (mostrarVazios == true)
                    {
                        paragrafo.Foreground = System.Windows.Media.Brushes.DarkGray;
                        this.rtbAtributosPreenchidos.Document.Blocks.Add(paragrafo);
                    }
                }
            }

            // The standard panel is listed the same way, with no Editavel filter, so read-only
            // standard attributes appear in the summary too.
            foreach (object ctrl in this.spAtributosPadrao.Children)
            {
                string nome = string.Empty;
                string valor = string.Empty;

                if (ctrl is TextBox)
                {
                    AtributoModelo atrModelo = (ctrl as TextBox).Tag as AtributoModelo;

                    nome = atrModelo.NomeExibicao;
                    valor = (ctrl as TextBox).Text;
                }
                else if (ctrl is ComboBox)
                {
                    AtributoModelo atrModelo = (ctrl as ComboBox).Tag as AtributoModelo;

                    nome = atrModelo.NomeExibicao;
                    valor = (ctrl as ComboBox).Text;
                }
                else if (ctrl is CheckBox)
                {
                    AtributoModelo atrModelo = (ctrl as CheckBox).Tag as AtributoModelo;

                    nome = atrModelo.NomeExibicao;
                    valor = (ctrl as CheckBox).IsChecked == null ? "" : (ctrl as CheckBox).IsChecked.ToString();
                }

                Paragraph paragrafo = new Paragraph();
                paragrafo.LineHeight = 7;
                paragrafo.Inlines.Add(new Bold(new Run(nome + ": ")));

                if (!string.IsNullOrEmpty(valor))
                {
                    paragrafo.Inlines.Add(new Run(valor));
                    this.rtbAtributosPreenchidos.Document.Blocks.Add(paragrafo);
                }
                else
                {
                    if (mostrarVazios == true)
                    {
                        paragrafo.Foreground = System.Windows.Media.Brushes.DarkGray;
                        this.rtbAtributosPreenchidos.Document.Blocks.Add(paragrafo);
                    }
                }
            }

            // The counter label is rewritten from the stored numbers without recounting.
            this.tbPercentualPreenchido.Text = this.quantAtributosPreenchido.ToString() + "/" + this.quantAtributos.ToString();
        }

        /// <summary>
        /// Fills the flip side with one linked entity's data, read from that entity's own JSON with
        /// masks applied rather than from any control in this dialog.
        /// </summary>
        private void PreencherVisualizacaoDosDadosPreenchidosEntidade(EntidadeVisual entidadeVisual)
        {
            bool? mostrarVazios = this.cbMostrarVazios.IsChecked;

            this.rtbAtributosPreenchidos.SelectAll();
            this.rtbAtributosPreenchidos.Selection.Text = "";

            AtributoHelperGetParametros param = new AtributoHelperGetParametros { AplicarMascara = true, RetornarComoString = true, NomeObjeto = entidadeVisual.Entidade.EntidadeModelo.Nome };
            Newtonsoft.Json.Linq.JObject jAtributos = entidadeVisual.Entidade.GetJAtributos();

            // The entity's attributes come from the application model looked up by the entity
            // model's name, and all of them are listed, not only the visible ones.
            foreach (AtributoModelo atributoModelo in ModeloHelper.GetEntidade(App.Modelo, entidadeVisual.Entidade.EntidadeModelo.Nome).Atributos)
            {
                param.AtributoModelo = atributoModelo;

                string nome = atributoModelo.NomeExibicao;
                string valor = AtributoHelper.GetValorAtributo(jAtributos, param)?.ToString();

                // A filled file attribute is shown as a localised "filled" label instead of its
                // stored text.
                if (atributoModelo.Tipo == TipoDeDado.Arquivo && !string.IsNullOrEmpty(valor))
                {
                    valor = Languages.Lang.Label("Preenchido");
                }

                Paragraph paragrafo = new Paragraph();
                paragrafo.LineHeight = 7;
                paragrafo.Inlines.Add(new Bold(new Run(nome + ": ")));

                if (!string.IsNullOrEmpty(valor))
                {
                    paragrafo.Inlines.Add(new Run(valor));
                    this.rtbAtributosPreenchidos.Document.Blocks.Add(paragrafo);
                }
                else
                {
                    if (mostrarVazios == true)
                    {
                        paragrafo.Foreground = System.Windows.Media.Brushes.DarkGray;
                        this.rtbAtributosPreenchidos.Document.Blocks.Add(paragrafo);
                    }
                }
            }

            // The link's visible standard attributes are then read from the entity's JSON, still
            // using the entity model name set in param.
            foreach (AtributoModelo atributoModelo in AtributoHelper.GetAtributosPadraoLigacao(false, false).Where(atr => atr.Visivel))
            {
                param.AtributoModelo = atributoModelo;

                string nome = atributoModelo.NomeExibicao;
                string valor = AtributoHelper.GetValorAtributo(jAtributos, param)?.ToString();

                Paragraph paragrafo = new Paragraph();
                paragrafo.LineHeight = 7;
                paragrafo.Inlines.Add(new Bold(new Run(nome + ": ")));

                if (!string.IsNullOrEmpty(valor))
                {
                    paragrafo.Inlines.Add(new Run(valor));
                    this.rtbAtributosPreenchidos.Document.Blocks.Add(paragrafo);
                }
                else
                {
                    if (mostrarVazios == true)
                    {
                        paragrafo.Foreground = System.Windows.Media.Brushes.DarkGray;
                        this.rtbAtributosPreenchidos.Document.Blocks.Add(paragrafo);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the whole editor content as plain text, including the trailing paragraph break.
        /// The title toggles rewrite the editor from this text.
        /// </summary>
        public string RetornarTextoFormatacaoEtiquetas()
        {
            return new TextRange(this.rtbComposicaoEtiqueta.Document.ContentStart, this.rtbComposicaoEtiqueta.Document.ContentEnd).Text;
        }

        #endregion

        #region EVENTOS 

        #region WINDOW 
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Applies the Syncfusion MaterialLight theme to the colour picker only.
                Syncfusion.SfSkinManager.SfSkinManager.SetTheme(this.cppCorLinha, new Syncfusion.SfSkinManager.Theme("MaterialLight"));

                // Focus goes to the first model-specific control when there is one. Otherwise the
                // standard tab is selected and its first control is focused, and First throws if
                // that panel is empty too, which the catch reports.
                if (this.spAtributosEspecificos.Children.Count > 0)
                {
                    this.spAtributosEspecificos.Children.OfType<UIElement>().First()?.Focus();
                }
                else
                {
                    this.tiPadrao.IsSelected = true;
                    this.spAtributosPadrao.Children.OfType<UIElement>().First()?.Focus();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and returns false
            // to the caller.
            this.DialogResult = false;
        }

        /// <summary>
        /// Applies the edits, rejects a duplicate discriminator hash, persists if needed, then
        /// closes with a true result. A false from AtualizarDadosLigacao leaves the dialog open for
        /// correction.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.AtualizarDadosLigacao())
                {
                    // The duplicate check runs only when the owner is the link-analysis window and
                    // the new hash is non-empty. It matches any other link on the board (different
                    // Guid) with the same hash.
                    if (this.Owner is AnaliseDeVinculos && !string.IsNullOrEmpty(this.LigacaoVisual.Ligacao.HashDiscriminadores) && (this.Owner as AnaliseDeVinculos).Board.GetLigacoesVisuais().Any(lig => lig.Ligacao.HashDiscriminadores == this.LigacaoVisual.Ligacao.HashDiscriminadores && lig.Ligacao.Guid != this.LigacaoVisual.Ligacao.Guid))
                    {
                        CbMessageBox.Show(Languages.Lang.Message("O_diagrama_ja_possui_uma_ligacao_com_os_mesmos_discriminadores"));
                        // Only the attribute JSON is restored from the snapshot. The label,
                        // colour, thickness, direction and style already applied by
                        // AtualizarDadosLigacao stay on the link, and the dialog remains open.
                        if (!string.IsNullOrEmpty(this.strAtributosAoAbrir))
                        {
                            this.LigacaoVisual.Ligacao.SetJAtributos(Newtonsoft.Json.Linq.JObject.Parse(this.strAtributosAoAbrir), true);
                        }
                        return;
                    }

                    // Persistence runs only for a link that already has a database id (IdBanco not
                    // 0) and whose attribute JSON text differs from the snapshot. A change limited
                    // to appearance or label does not trigger this call.
                    if (this.LigacaoVisual.Ligacao.IdBanco != 0 && this.LigacaoVisual.Ligacao.GetJAtributos().ToString() != this.strAtributosAoAbrir)
                    {
                        BLL.LigacaoBO.Alterar(this.LigacaoVisual.Ligacao, App.UsuarioLogado, Ferramenta.AnaliseDeVinculos, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao, false);
                    }

                    this.DialogResult = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region ATRIBUTOS/FORMATACAO 
        /// <summary>
        /// Every control of both panels is wired here, so the "filled/total" label updates whenever
        /// focus leaves an attribute control.
        /// </summary>
        private void Atributo_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                this.AtualizarContagemDeAtributosPreenchidos();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void UsarEtiquetaPadrao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The title checkbox is cleared and the model default replaces the editor text. On
                // confirm, AtualizarDadosLigacao then finds the text equal to the default and
                // stores a null custom label.
                this.cbMostrarTitulos.IsChecked = false;
                this.rtbComposicaoEtiqueta.SelectAll();
                this.rtbComposicaoEtiqueta.Selection.Text = this.LigacaoModelo.EtiquetaPadrao;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void listaDeCampos_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                ListBox lb = sender as ListBox;
                if (lb != null)
                {
                    Label lbItem = lb.SelectedItem as Label;
                    if (lbItem != null)
                    {
                        // Inserts the label's display name wrapped in braces at the caret. A field
                        // shown as "Data" becomes "{Data}". The placeholder uses the display name,
                        // not the attribute key.
                        this.rtbComposicaoEtiqueta.CaretPosition.InsertTextInRun("{" + lbItem.Content.ToString() + "}");
                    }
                }
                this.rtbComposicaoEtiqueta.Focus();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void listaDeCampos_GotMouseCapture(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // When the field list takes mouse capture after a drop, focus returns to the
                // editor with the caret at the last drop point.
                if (this.posicaoDrop != null)
                {
                    this.rtbComposicaoEtiqueta.Focus();
                    this.rtbComposicaoEtiqueta.CaretPosition = this.posicaoDrop;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void rtbComposicaoEtiqueta_PreviewDrop(object sender, DragEventArgs e)
        {
            try
            {
                RichTextBox rtb = sender as RichTextBox;
                if (rtb != null)
                {
                    // The caret is recorded before the alternation below decides whether this drop
                    // is allowed.
                    this.posicaoDrop = rtb.CaretPosition;
                }

                // The first drop sets the flag and proceeds. The next one is marked handled, which
                // stops the RichTextBox from inserting the text, and the flag resets, so the cycle
                // repeats.
                if (!this.dropped)
                {
                    this.dropped = true;
                }
                else
                {
                    e.Handled = true;
                    this.dropped = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void label_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // A drag starts only while the left button is held during the move. The payload is
                // the braced display name, offered as a copy.
                if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    Label lbLabel = sender as Label;
                    // DoDragDrop blocks until the drop finishes or is cancelled, and the window
                    // itself is passed as the drag source.
                    DragDrop.DoDragDrop(this, "{" + lbLabel.Content.ToString() + "}", DragDropEffects.Copy);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void label_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Releases the capture taken on mouse down, so the label stops receiving mouse
                // events after the button is released.
                if (((UIElement)sender).IsMouseCaptured)
                {
                    System.Windows.Input.Mouse.Capture(null);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void label_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                Label lbLabel = sender as Label;
                // This tests whether the window holds mouse capture, then captures on the label,
                // so the label keeps getting move events for starting a drag.
                if (!IsMouseCaptured)
                {
                    lbLabel.CaptureMouse();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Converts each bare "{X}" placeholder into "X: {X}" for every visible attribute display
        /// name. For example, "{Nome} - {Cidade}" becomes "Nome: {Nome} - Cidade: {Cidade}".
        /// </summary>
        private void cbMostrarTitulos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                string text = this.RetornarTextoFormatacaoEtiquetas();

                foreach (string campoExibicao in this.ListarAtributosVisiveis().Values)
                {
                    // If the titled form of a name already appears anywhere, that name is skipped
                    // entirely, so a second bare "{X}" elsewhere in the same text is left as it
                    // is.
                    if (!text.Contains(campoExibicao + ": {" + campoExibicao + "}"))
                    {
                        text = text.Replace("{" + campoExibicao + "}", campoExibicao + ": {" + campoExibicao + "}");
                    }
                }

                this.rtbComposicaoEtiqueta.SelectAll();
                this.rtbComposicaoEtiqueta.Selection.Text = text;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void cbMostrarTitulos_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                string text = this.RetornarTextoFormatacaoEtiquetas();

                foreach (string campoExibicao in this.ListarAtributosVisiveis().Values)
                {
                    // Turns each "X: {X}" back into "{X}". For example, "Nome: {Nome}" becomes
                    // "{Nome}", and text typed any other way around the placeholder is kept.
                    text = text.Replace(campoExibicao + ": {" + campoExibicao + "}", "{" + campoExibicao + "}");
                }

                this.rtbComposicaoEtiqueta.SelectAll();
                this.rtbComposicaoEtiqueta.Selection.Text = text;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void tbEditar_SelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // The legend is shown only on the first tab. Hidden keeps its layout space, so the
                // other tabs do not move.
                if (this.tbEditar.SelectedIndex != 0)
                {
                    this.stkLegenda.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    this.stkLegenda.Visibility = System.Windows.Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region BACK

        private void btnEntidadeA_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Turning the flipper shows the back side. The title bar height and negative top
                // margin are set together with it.
                flipper.IsFlipped = true;
                TitleBarHeight = 30;
                flipper.Margin = new Thickness(0, -30, 0, 0);
                tbTituloBack.Text = Languages.Lang.Label("Entidades_Ligadas");
                itemSelecionado = ItemSelecionado.EntidadeA;

                // itemSelecionado is set before the fill, so toggling "show empty" later redraws
                // the same entity.
                PreencherVisualizacaoDosDadosPreenchidosEntidade(this.LigacaoVisual.EntidadeVisualA);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same as the entity A button, but for the second entity of the link.
        /// </summary>
        private void btnEntidadeB_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                flipper.IsFlipped = true;
                TitleBarHeight = 30;
                flipper.Margin = new Thickness(0, -30, 0, 0);
                tbTituloBack.Text = Languages.Lang.Label("Entidades_Ligadas");
                itemSelecionado = ItemSelecionado.EntidadeB;

                PreencherVisualizacaoDosDadosPreenchidosEntidade(this.LigacaoVisual.EntidadeVisualB);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Shows the link's own summary, built from the current control contents rather than the
        /// saved JSON.
        /// </summary>
        private void btnAtributosPreenchidos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                flipper.IsFlipped = true;
                TitleBarHeight = 30;
                flipper.Margin = new Thickness(0, -30, 0, 0);
                tbTituloBack.Text = Languages.Lang.Label("Atributos_Preenchidos");
                itemSelecionado = ItemSelecionado.Ligacao;

                PreencherVisualizacaoDosDadosPreenchidos();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnVoltar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Returns to the front side, reapplying the same title bar height and margin used
                // when flipping to the back.
                flipper.IsFlipped = false;
                TitleBarHeight = 30;
                flipper.Margin = new Thickness(0, -30, 0, 0);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void cbMostrarVazios_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The IsLoaded guard skips redraws while the window is still being initialised.
                // Once loaded, the view matching itemSelecionado is rebuilt with the new "show
                // empty" setting.
                if (this.IsLoaded)
                {
                    switch (itemSelecionado)
                    {
                        case ItemSelecionado.EntidadeA:
                            PreencherVisualizacaoDosDadosPreenchidosEntidade(this.LigacaoVisual.EntidadeVisualA);
                            break;
                        case ItemSelecionado.EntidadeB:
                            PreencherVisualizacaoDosDadosPreenchidosEntidade(this.LigacaoVisual.EntidadeVisualB);
                            break;
                        default:
                            PreencherVisualizacaoDosDadosPreenchidos();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        /// <summary>
        /// Escape on the back side returns to the front instead of reaching the base handler.
        /// Passing null as event args works because the back-button handler does not read them.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == System.Windows.Input.Key.Escape && this.flipper.IsFlipped)
                {
                    this.btnVoltar_Click(this, null);
                }
                else
                {
                    base.OnKeyDown(e);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
    }
}
