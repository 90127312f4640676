/*
 * Lets the user edit several selected entities and links in one dialog and writes the edits back
 * to each of them. The constructor stores the two selections. It then decides which tabs stay
 * visible, builds one input control per attribute from the first selected item's template, and
 * loads the label editors. It fills the side lists last. On confirm, each control is read back
 * through the AtributoModelo in its Tag, and every non-empty value is written into each selected
 * item's JObject attributes; custom labels are updated, and each item is redrawn. Template
 * attributes forced to Editavel = true while the dialog is built are restored when it closes. The
 * label tabs compose text with {display name} placeholders through drag and drop, double click and
 * a titles checkbox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System.Windows.Controls;
using MaterialDesignThemes.Wpf;
using _solrezo.Languages;
using System.Windows.Media;
using System.Windows.Documents;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class EditarEmLote : ChromelessWindow
    {
        /// <summary>
        /// The caller's selection lists, held by reference. Every later step reads them, and the
        /// first item of each list supplies the template for the whole group.
        /// </summary>
        private List<EntidadeVisual> EntidadesVisuaisSelecionadas;
        private List<LigacaoVisual> LigacoesVisuaisSelecionadas;

        /// <summary>
        /// Side-list rows, built once in CarregarEntidadesELigacoes and bound as the list's
        /// ItemsSource.
        /// </summary>
        private List<UCEntidadeEtiquetaLateral> ucEntidadesVisuais =
            new List<UCEntidadeEtiquetaLateral>();

        /// <summary>
        /// Link rows for the second side list, filled the same way as the entity rows.
        /// </summary>
        private List<UCLigacaoAB> ucLigacoesVisuais = new List<UCLigacaoAB>();

        /// <summary>
        /// Each template attribute whose Editavel flag this dialog overrode, paired with the value
        /// it had before. OnClosed walks this list to put every value back.
        /// </summary>
        private List<KeyValuePair<AtributoModelo, bool>> editavelOriginal =
            new List<KeyValuePair<AtributoModelo, bool>>();

        /// <summary>
        /// Shared by both PreviewDrop handlers and flipped on each drop event. The first event
        /// passes through, the second is marked handled and resets the flag, and the cycle repeats.
        /// Because both editors use the same flag, a drop on one editor affects how the next drop
        /// on the other is treated.
        /// </summary>
        bool dropped = false;

        /// <summary>
        /// Caret position recorded at the last drop on the normal label editor;
        /// listaDeCampos_GotMouseCapture puts the caret back there. It stays null until the first
        /// drop.
        /// </summary>
        private TextPointer posicaoDrop = null;
        /// <summary>
        /// Caret position of the last drop on the event-box label editor, used the same way by
        /// listaDeCamposCaixaDeEvento_GotMouseCapture.
        /// </summary>
        private TextPointer posicaoDropCaixaDeEvento = null;

        #region Iniciar

        /// <summary>
        /// InitializeComponent has to run first, because the named controls it creates are filled
        /// by the later calls. The selections must be stored before VisibilidadeDasAbas, which both
        /// reads them and builds the fields. With both lists empty, only the default fields are
        /// built.
        /// </summary>
        public EditarEmLote(
            List<EntidadeVisual> entidadesVisuaisSelecionadas,
            List<LigacaoVisual> ligacoesVisuaisSelecionadas
        )
        {
            InitializeComponent();

            EntidadesVisuaisSelecionadas = entidadesVisuaisSelecionadas;
            LigacoesVisuaisSelecionadas = ligacoesVisuaisSelecionadas;

            VisibilidadeDasAbas();

            CarregarEntidadesELigacoes();
        }

        /// <summary>
        /// Chooses the visible tabs and builds the fields in the same pass. A mixed selection of
        /// entities and links hides the specific, label and event-box label tabs, so only default
        /// attributes can be edited. Entities from more than one template are treated the same way.
        /// A single entity template keeps the tabs that match the kinds present. Links always lose
        /// the event-box tab, and they lose the specific and label tabs too when they come from
        /// more than one template.
        /// </summary>
        private void VisibilidadeDasAbas()
        {
            if (
                EntidadesVisuaisSelecionadas.Any()
                && LigacoesVisuaisSelecionadas.Any()
            )
            {
                tiEspecificos.Visibility = Visibility.Collapsed;
                tiEtiqueta.Visibility = Visibility.Collapsed;
                tiEtiquetaCaixaDeEvento.Visibility = Visibility.Collapsed;
            }
            else if (EntidadesVisuaisSelecionadas.Any())
            {
                // Groups by template name: two items of template A and one of template B give 2
                // groups, which is more than one, so the per-template tabs are hidden.
                if (
                    EntidadesVisuaisSelecionadas
                        .GroupBy(ent => ent.Entidade.EntidadeModelo.Nome)
                        .Count() > 1
                )
                {
                    tiEspecificos.Visibility = Visibility.Collapsed;
                    tiEtiqueta.Visibility = Visibility.Collapsed;
                    tiEtiquetaCaixaDeEvento.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // Splits the selection into event boxes and other entities. If both kinds are
                    // present, neither condition below matches and both label tabs stay visible.
                    int countEntidadeCbCounts = EntidadesVisuaisSelecionadas.Count(
                        ent => ent.TipoDeEntidade == TipoEntidade.CaixaDeEvento
                    );
                    int countOutrasEntidades = EntidadesVisuaisSelecionadas.Count(
                        ent => ent.TipoDeEntidade != TipoEntidade.CaixaDeEvento
                    );
                    if (countOutrasEntidades > 0 && countEntidadeCbCounts == 0)
                    {
                        tiEtiquetaCaixaDeEvento.Visibility = Visibility.Collapsed;
                    }
                    else if (
                        countOutrasEntidades == 0 && countEntidadeCbCounts > 0
                    )
                    {
                        tiEtiqueta.Visibility = Visibility.Collapsed;
                    }
                    // Runs only after visibility is settled, because
                    // PreencherTextoFormatacaoEtiquetas fills only the label tabs that are still
                    // Visible.
                    MontarCamposEspecificosEntidade();
                    PreencherTextoFormatacaoEtiquetas(TipoObjeto.Entidade);
                }
            }
            else if (LigacoesVisuaisSelecionadas.Any())
            {
                // Event-box labels exist only for entities, so this tab is hidden for every
                // link-only selection.
                tiEtiquetaCaixaDeEvento.Visibility = Visibility.Collapsed;
                if (
                    LigacoesVisuaisSelecionadas
                        .GroupBy(lig => lig.Ligacao.LigacaoModelo.Nome)
                        .Count() > 1
                )
                {
                    tiEspecificos.Visibility = Visibility.Collapsed;
                    tiEtiqueta.Visibility = Visibility.Collapsed;
                }
                else if (
                    LigacoesVisuaisSelecionadas.First().Ligacao.LigacaoModelo
                    != null
                )
                {
                    // Reached only when all links share one template name and that template is not
                    // null. With a null template, nothing but the default fields is built.
                    MontarCamposEspecificosLigacao();
                    PreencherTextoFormatacaoEtiquetas(TipoObjeto.Ligacao);
                }
            }

            // Runs in every branch, including the mixed and empty ones, so the default tab always
            // gets its controls.
            MontarCamposPadrao();
        }

        /// <summary>
        /// Orders rows by template name so items of the same template sit together. OrderBy is
        /// stable, so within one template the rows keep the caller's selection order.
        /// </summary>
        private void CarregarEntidadesELigacoes()
        {
            foreach (
                var ent in EntidadesVisuaisSelecionadas.OrderBy(
                    ent => ent.Entidade.EntidadeModelo.Nome
                )
            )
            {
                ucEntidadesVisuais.Add(new UCEntidadeEtiquetaLateral(ent));
            }

            foreach (
                var lig in LigacoesVisuaisSelecionadas.OrderBy(
                    lig => lig.Ligacao.LigacaoModelo.Nome
                )
            )
            {
                ucLigacoesVisuais.Add(new UCLigacaoAB(lig));
            }

            // The lists are bound after they are filled; later changes to the List objects would
            // not be seen by the ListViews, since a plain List raises no change notifications.
            lvEntidadesLigadas.ItemsSource = ucEntidadesVisuais;
            lvLigacoes.ItemsSource = ucLigacoesVisuais;
        }

        /// <summary>
        /// Builds controls for the first selected entity's template. This stands for the whole
        /// selection only because VisibilidadeDasAbas calls it when all selected entities share one
        /// template name. Only visible attributes are included. The control kind follows
        /// TipoDeDado, and each control carries its attribute in a Tag, or in a Button's Tag for
        /// file and photo panels, which AtualizarJAtributos reads back.
        /// </summary>
        private void MontarCamposEspecificosEntidade()
        {
            AtributoHelperGetParametros get = new AtributoHelperGetParametros
            {
                AplicarMascara = true,
                RetornarComoString = true,
                NomeObjeto = EntidadesVisuaisSelecionadas
                    .First()
                    .Entidade.EntidadeModelo.Nome
            };

            foreach (
                var atributo in EntidadesVisuaisSelecionadas
                    .First()
                    .Entidade
                    .EntidadeModelo
                    .Atributos
                    .Where(atr => atr.Visivel)
            )
            {
                // Discriminator attributes get no control. AtualizarJAtributos only walks
                // controls, so their stored values are never touched by a bulk edit.
                if (!atributo.Discriminador)
                {
                    // Editavel is set on the shared template object itself, not on a copy, so the
                    // original value is kept and put back when the dialog closes.
                    editavelOriginal.Add(new KeyValuePair<AtributoModelo, bool>(atributo, atributo.Editavel));
                    // The flag is changed before AtributoUIHelper builds the control.
                    atributo.Editavel = true;

                    get.AtributoModelo = atributo;
                    // Binario shares the default branch, so any TipoDeDado not listed below also
                    // gets a plain text box.
                    switch (atributo.Tipo)
                    {
                        case TipoDeDado.Binario:
                        default:
                            TextBox txtboxEntidadeBinara =
                                AtributoUIHelper.CriarTextBoxAtributo(atributo);

                            spAtributosEspecificos.Children.Add(
                                txtboxEntidadeBinara
                            );
                            break;

                        // Despite its name, CriarTextBlockAtributo returns a TextBox, so on
                        // confirm this control is read in the TextBox branch like the others.
                        case TipoDeDado.Texto:
                            TextBox textBoxEntidadeTexto =
                                AtributoUIHelper.CriarTextBlockAtributo(
                                    atributo
                                );

                            spAtributosEspecificos.Children.Add(
                                textBoxEntidadeTexto
                            );
                            break;

                        // Dates and times use a plain text box; whatever is typed is passed on as
                        // text when the values are saved.
                        case TipoDeDado.Hora:
                        case TipoDeDado.Data:
                        case TipoDeDado.DataHora:
                            TextBox tbDateEntidade =
                                AtributoUIHelper.CriarTextBoxAtributo(atributo);

                            spAtributosEspecificos.Children.Add(tbDateEntidade);
                            break;

                        // All numeric kinds share one text box; their text is handed to
                        // AtributoHelper.SetValorAtributo unchanged.
                        case TipoDeDado.NumeroInteiro:
                        case TipoDeDado.NumeroDecimal:
                        case TipoDeDado.Valor:
                        case TipoDeDado.NumeroLongo:
                            TextBox tbNumberEntidade =
                                AtributoUIHelper.CriarTextBoxAtributo(atributo);

                            spAtributosEspecificos.Children.Add(tbNumberEntidade);
                            break;

                        // SimNao becomes a CheckBox. On confirm its value is written only when
                        // IsChecked is not null, so an indeterminate box leaves the attribute as
                        // it is.
                        case TipoDeDado.SimNao:
#pragma warning disable CS0618
                            CheckBox cbLogicoEntidade =
                                AtributoUIHelper.CriarCheckBoxAtributo(atributo);
#pragma warning restore CS0618

                            get.RetornarComoString = false;
                            get.RetornarComoString = true;

                            spAtributosEspecificos.Children.Add(cbLogicoEntidade);
                            break;

                        // The ComboBox's SelectedItem text becomes the value; with nothing
                        // selected the attribute stays unchanged.
                        case TipoDeDado.Lista:
                            ComboBox cbListaEntidade =
                                AtributoUIHelper.CriarComboBoxAtributo(atributo);

                            spAtributosEspecificos.Children.Add(cbListaEntidade);
                            break;

                        // The panel starts with a null file, because no single stored file belongs
                        // to the whole selection. On confirm, the attribute is taken from the
                        // panel's Button Tag and the chosen file from the Grid's Tag.
                        case TipoDeDado.Arquivo:
#pragma warning disable CS0618
                            get.RetornarComoString = false;

                            Arquivo arquivoEntidade = null;

                            Grid stkArquivoEntidade =
                                AtributoUIHelper.CriarStackPanelArquivo(
                                    atributo,
                                    arquivoEntidade,
                                    TipoObjeto.Entidade
                                );
#pragma warning restore CS0618

                            spAtributosEspecificos.Children.Add(
                                stkArquivoEntidade
                            );
                            get.RetornarComoString = true;
                            break;

                        // Photo panels work like the file panel: they start empty, and a photo
                        // chosen later is found as a FotoFace in the Grid's Tag.
                        case TipoDeDado.FotoIdentificacao:
#pragma warning disable CS0618
                            get.RetornarComoString = false;

                            FotoFace fotoEntidade = null;

                            Grid stkFotoEntidade =
                                AtributoUIHelper.CriarStackPanelFotoIdentificacao(
                                    atributo,
                                    fotoEntidade,
                                    TipoObjeto.Entidade
                                );
#pragma warning restore CS0618

                            spAtributosEspecificos.Children.Add(
                                stkFotoEntidade
                            );
                            get.RetornarComoString = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Link counterpart of MontarCamposEspecificosEntidade, with the same rules. It reads the
        /// first selected link's template and is called only when all selected links share one
        /// template name and that template is not null.
        /// </summary>
        private void MontarCamposEspecificosLigacao()
        {
            AtributoHelperGetParametros get = new AtributoHelperGetParametros
            {
                AplicarMascara = true,
                RetornarComoString = true,
                NomeObjeto = LigacoesVisuaisSelecionadas
                    .First()
                    .Ligacao.LigacaoModelo.Nome
            };

            LigacaoModelo ligacaoModelo =
                LigacoesVisuaisSelecionadas.First().Ligacao.LigacaoModelo;

            foreach (
                var atributo in ligacaoModelo?.Atributos.Where(
                    atr => atr.Visivel
                )
            )
            {
                if (!atributo.Discriminador)
                {
                    // As in the entity builder, the previous Editavel value is recorded so
                    // OnClosed can restore it.
                    editavelOriginal.Add(new KeyValuePair<AtributoModelo, bool>(atributo, atributo.Editavel));
                    atributo.Editavel = true;

                    get.AtributoModelo = atributo;
                    switch (atributo.Tipo)
                    {
                        case TipoDeDado.Binario:
                        default:
                            TextBox txtboxLigacaoBinario =
                                AtributoUIHelper.CriarTextBoxAtributo(atributo);

                            spAtributosEspecificos.Children.Add(
                                txtboxLigacaoBinario
                            );
                            break;

                        case TipoDeDado.Texto:
                            TextBox textBoxLigacaoTexto =
                                AtributoUIHelper.CriarTextBlockAtributo(
                                    atributo
                                );

                            spAtributosEspecificos.Children.Add(
                                textBoxLigacaoTexto
                            );
                            break;

                        case TipoDeDado.Hora:
                        case TipoDeDado.Data:
                        case TipoDeDado.DataHora:
                            TextBox tbDateLigacao =
                                AtributoUIHelper.CriarTextBoxAtributo(atributo);

                            spAtributosEspecificos.Children.Add(tbDateLigacao);
                            break;

                        case TipoDeDado.NumeroInteiro:
                        case TipoDeDado.NumeroDecimal:
                        case TipoDeDado.Valor:
                        case TipoDeDado.NumeroLongo:
                            TextBox tbNumberLigacao =
                                AtributoUIHelper.CriarTextBoxAtributo(atributo);

                            spAtributosEspecificos.Children.Add(tbNumberLigacao);
                            break;

                        // As for entities, the CheckBox value is written on confirm only when it
                        // is checked or unchecked, not indeterminate.
                        case TipoDeDado.SimNao:
#pragma warning disable CS0618
                            CheckBox cbLogicoLigacao =
                                AtributoUIHelper.CriarCheckBoxAtributo(atributo);
#pragma warning restore CS0618

                            spAtributosEspecificos.Children.Add(cbLogicoLigacao);
                            break;

                        case TipoDeDado.Lista:
                            ComboBox cbListaLigacao =
                                AtributoUIHelper.CriarComboBoxAtributo(atributo);

                            spAtributosEspecificos.Children.Add(cbListaLigacao);
                            break;

                        // File panel for a link attribute; it starts with no file, and on confirm
                        // the value is read from the Grid's Tag.
                        case TipoDeDado.Arquivo:
#pragma warning disable CS0618
                            get.RetornarComoString = false;

                            Arquivo arquivoLigacao = null;

                            Grid stkArquivoLigacao =
                                AtributoUIHelper.CriarStackPanelArquivo(
                                    atributo,
                                    arquivoLigacao,
                                    TipoObjeto.Entidade
                                );
#pragma warning restore CS0618

                            spAtributosEspecificos.Children.Add(
                                stkArquivoLigacao
                            );
                            get.RetornarComoString = true;
                            break;

                        // Photo panel for a link attribute, built and read back the same way as
                        // the entity one.
                        case TipoDeDado.FotoIdentificacao:
#pragma warning disable CS0618
                            get.RetornarComoString = false;

                            FotoFace fotoLigacao = null;

                            Grid stkFotoLigacao =
                                AtributoUIHelper.CriarStackPanelFotoIdentificacao(
                                    atributo,
                                    fotoLigacao,
                                    TipoObjeto.Ligacao
                                );
#pragma warning restore CS0618

                            spAtributosEspecificos.Children.Add(stkFotoLigacao);
                            get.RetornarComoString = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds controls for the default attributes returned by
        /// AtributoHelper.GetAtributosPadraoEntidade. Only attributes that are both Visivel and
        /// Editavel get a control, and their Editavel flag is not changed, so nothing is added to
        /// editavelOriginal here. File and photo attributes get plain text boxes, not Grid panels,
        /// which is why the default loop in AtualizarJAtributos has no Grid branch.
        /// </summary>
        private void MontarCamposPadrao()
        {
            AtributoHelperGetParametros get = new AtributoHelperGetParametros
            {
                AplicarMascara = true,
                RetornarComoString = true
            };

            var attributesPadrao = AtributoHelper.GetAtributosPadraoEntidade(false, false);

            foreach (
                var atributo in attributesPadrao.Where(
                    atr => atr.Visivel && atr.Editavel
                )
            )
            {
                // The switch mirrors the specific builders; only the containing panel,
                // spAtributosPadrao, differs.
                get.AtributoModelo = atributo;
                switch (atributo.Tipo)
                {
                    case TipoDeDado.Binario:
                    default:
                        TextBox tbBinario =
                            AtributoUIHelper.CriarTextBoxAtributo(atributo);

                        spAtributosPadrao.Children.Add(tbBinario);
                        break;

                    case TipoDeDado.Texto:
                        TextBox tbTexto =
                            AtributoUIHelper.CriarTextBlockAtributo(atributo);

                        spAtributosPadrao.Children.Add(tbTexto);
                        break;

                    case TipoDeDado.Hora:
                    case TipoDeDado.Data:
                    case TipoDeDado.DataHora:
                        TextBox tbDatePadrao =
                            AtributoUIHelper.CriarTextBoxAtributo(atributo);

                        spAtributosPadrao.Children.Add(tbDatePadrao);
                        break;

                    case TipoDeDado.NumeroInteiro:
                    case TipoDeDado.NumeroDecimal:
                    case TipoDeDado.Valor:
                    case TipoDeDado.NumeroLongo:
                        TextBox tbNumberPadrao =
                            AtributoUIHelper.CriarTextBoxAtributo(atributo);

                        spAtributosPadrao.Children.Add(tbNumberPadrao);
                        break;

                    case TipoDeDado.SimNao:
#pragma warning disable CS0618
                        CheckBox cbLogico =
                            AtributoUIHelper.CriarCheckBoxAtributo(atributo);
#pragma warning restore CS0618

                        spAtributosPadrao.Children.Add(cbLogico);
                        break;

                    case TipoDeDado.Lista:
                        ComboBox cbLista =
                            AtributoUIHelper.CriarComboBoxAtributo(atributo);

                        spAtributosPadrao.Children.Add(cbLista);
                        break;

                    // Default file attributes are shown as a text box, so their value is read back
                    // as typed text.
                    case TipoDeDado.Arquivo:
                        TextBox tbArquivoPadrao =
                            AtributoUIHelper.CriarTextBoxAtributo(atributo);

                        spAtributosPadrao.Children.Add(tbArquivoPadrao);
                        break;

                    // Default photo attributes also get a text box; the typed text, not a FotoFace
                    // JSON object, is what gets stored.
                    case TipoDeDado.FotoIdentificacao:
                        TextBox tbFotoPadrao =
                            AtributoUIHelper.CriarTextBoxAtributo(atributo);

                        spAtributosPadrao.Children.Add(tbFotoPadrao);
                        break;
                }
            }
        }

        /// <summary>
        /// Loads each visible label tab. If every selected item has the same EtiquetaPersonalizada,
        /// that text is shown; if the items differ or all are null, the first template's
        /// EtiquetaPadrao is shown. The titles checkbox starts checked only when every field in the
        /// text already has the "Name: {Name}" form. For example, if ListarCamposEtiqueta yields
        /// Nome and Idade for "Nome: {Nome} {Idade}", Idade has no title, so the box starts
        /// unchecked.
        /// </summary>
        public void PreencherTextoFormatacaoEtiquetas(TipoObjeto objeto)
        {
            if (tiEtiqueta.Visibility == Visibility.Visible)
            {
                string textoEtiqueta = null;
                if (objeto == TipoObjeto.Entidade)
                {
                    PreencherListaDeAtributosParaEtiqueta(
                        ListarAtributosVisiveisEntidade()
                    );

                    // One group means all custom labels are equal. Two items with null and one
                    // with custom text give 2 groups, so the template default is used instead.
                    if (
                        EntidadesVisuaisSelecionadas
                            .GroupBy(
                                ent =>
                                    ent.Entidade.EtiquetaPersonalizada ?? null
                            )
                            .Count() == 1
                    )
                    {
                        textoEtiqueta =
                            EntidadesVisuaisSelecionadas
                                .First()
                                .Entidade
                                .EtiquetaPersonalizada;
                    }
                    // Also covers the case of a single group whose shared value is null.
                    if (textoEtiqueta == null)
                    {
                        textoEtiqueta =
                            EntidadesVisuaisSelecionadas
                                .First()
                                .Entidade
                                .EntidadeModelo
                                .EtiquetaPadrao;
                    }
                }
                else
                {
                    PreencherListaDeAtributosParaEtiqueta(
                        ListarAtributosVisiveisLigacao()
                    );

                    if (
                        LigacoesVisuaisSelecionadas
                            .GroupBy(
                                lig => lig.Ligacao.EtiquetaPersonalizada ?? null
                            )
                            .Count() == 1
                    )
                    {
                        textoEtiqueta =
                            LigacoesVisuaisSelecionadas
                                .First()
                                .Ligacao
                                .EtiquetaPersonalizada;
                    }
                    if (textoEtiqueta == null)
                    {
                        textoEtiqueta =
                            LigacoesVisuaisSelecionadas
                                .First()
                                .Ligacao
                                .LigacaoModelo
                                .EtiquetaPadrao;
                    }
                }

                var camposEtiqueta = ObjetoHelper.ListarCamposEtiqueta(
                    textoEtiqueta
                );

                // All returns true on an empty sequence. The Count check below keeps a label with
                // no fields from starting with titles checked.
                bool atributosComTitulo = camposEtiqueta.All(
                    campo => textoEtiqueta.Contains(campo + ": {" + campo + "}")
                );

                bool mostrarTitulos = atributosComTitulo
                    && camposEtiqueta.Count > 0;

                cbMostrarTitulos.IsChecked = mostrarTitulos;

                // Selecting everything and then assigning Selection.Text replaces the whole
                // document with the label as plain text, dropping any earlier formatting.
                rtbComposicaoEtiqueta.SelectAll();
                rtbComposicaoEtiqueta.Selection.Text = textoEtiqueta;
            }

            // The event-box tab reads the entity attribute list and fills its own field list and
            // the top and bottom combo boxes.
            if (tiEtiquetaCaixaDeEvento.Visibility == Visibility.Visible)
            {
                PreencherListaDeAtributosParaEtiquetaCaixaDeEvento(
                    ListarAtributosVisiveisEntidade()
                );

                // The grouping runs over every selected entity, including any that are not event
                // boxes, in the same way as the normal label tab.
                string textoEtiqueta = null;
                if (
                    EntidadesVisuaisSelecionadas
                        .GroupBy(
                            ent => ent.Entidade.EtiquetaPersonalizada ?? null
                        )
                        .Count() == 1
                )
                {
                    textoEtiqueta =
                        EntidadesVisuaisSelecionadas
                            .First()
                            .Entidade
                            .EtiquetaPersonalizada;
                }
                if (textoEtiqueta == null)
                {
                    textoEtiqueta =
                        EntidadesVisuaisSelecionadas
                            .First()
                            .Entidade
                            .EntidadeModelo
                            .EtiquetaPadrao;
                }

                var camposEtiqueta = ObjetoHelper.ListarCamposEtiqueta(
                    textoEtiqueta
                );

                bool atributosComTitulo = camposEtiqueta.All(
                    campo => textoEtiqueta.Contains(campo + ": {" + campo + "}")
                );

                bool mostrarTitulos = atributosComTitulo
                    && camposEtiqueta.Count > 0;

                cbMostrarTitulosCaixaDeEvento.IsChecked = mostrarTitulos;

                rtbComposicaoEtiquetaCaixaDeEvento.SelectAll();
                rtbComposicaoEtiquetaCaixaDeEvento.Selection.Text =
                    textoEtiqueta;
            }
        }

        /// <summary>
        /// Rebuilds the field list from a Nome to NomeExibicao map. The label's Name holds the
        /// attribute name and its Content holds the display name. The display name is what drag and
        /// double click insert, as "{display name}".
        /// </summary>
        public void PreencherListaDeAtributosParaEtiqueta(
            Dictionary<string, string> campos
        )
        {
            listaDeCampos.Items.Clear();
            foreach (var campo in campos)
            {
                Label label = new Label
                {
                    FontSize = 11,
                    FontFamily = new FontFamily("Roboto"),
                    Padding = new Thickness(0),
                    Name = campo.Key,
                    Content = campo.Value,
                    MinWidth = 145
                };

                // Mouse down captures the mouse on the label, move starts the drag while the left
                // button is held, and up releases the capture.
                label.MouseDown += label_MouseDown;
                label.MouseUp += label_MouseUp;
                label.MouseMove += label_MouseMove;

                listaDeCampos.Items.Add(label);
            }
        }

        /// <summary>
        /// Maps Nome to NomeExibicao for the first entity template's visible attributes, including
        /// discriminators, which get no edit control. Dictionary.Add throws on a repeated Nome.
        /// </summary>
        public Dictionary<string, string> ListarAtributosVisiveisEntidade()
        {
            var camposEtiqueta = new Dictionary<string, string>();
            foreach (
                AtributoModelo atr in EntidadesVisuaisSelecionadas
                    .First()
                    .Entidade
                    .EntidadeModelo
                    .Atributos
                    .Where(atr => atr.Visivel)
            )
            {
                camposEtiqueta.Add(atr.Nome, atr.NomeExibicao);
            }
            return camposEtiqueta;
        }

        /// <summary>
        /// Same map for the first selected link's template. It reads LigacaoModelo directly, so it
        /// needs a non-null template.
        /// </summary>
        public Dictionary<string, string> ListarAtributosVisiveisLigacao()
        {
            var camposEtiqueta = new Dictionary<string, string>();
            foreach (
                AtributoModelo atr in LigacoesVisuaisSelecionadas
                    .First()
                    .Ligacao
                    .LigacaoModelo
                    .Atributos
                    .Where(atr => atr.Visivel)
            )
            {
                camposEtiqueta.Add(atr.Nome, atr.NomeExibicao);
            }
            return camposEtiqueta;
        }

        /// <summary>
        /// Fills the event-box field list and gives both combo boxes the display names as items.
        /// The initial selection comes from the first event box in the selection. A non-empty
        /// custom top or bottom value wins over the template's EtiquetaSuperiorCaixaDeEvento or
        /// EtiquetaInferiorCaixaDeEvento. With no event box selected, the lists are filled but
        /// nothing is selected.
        /// </summary>
        public void PreencherListaDeAtributosParaEtiquetaCaixaDeEvento(
            Dictionary<string, string> campos
        )
        {
            listaDeCamposCaixaDeEvento.Items.Clear();
            foreach (var campo in campos)
            {
                Label label = new Label
                {
                    FontSize = 11,
                    FontFamily = new FontFamily("Roboto"),
                    Padding = new Thickness(0),
                    Name = campo.Key,
                    Content = campo.Value,
                    MinWidth = 145
                };

                label.MouseDown += label_MouseDown;
                label.MouseUp += label_MouseUp;
                label.MouseMove += label_MouseMove;

                listaDeCamposCaixaDeEvento.Items.Add(label);
            }

            // Each combo gets its own list, so changing one ItemsSource does not affect the other.
            cbEtiquetaSuperior.ItemsSource = campos
                .Select(x => x.Value)
                .ToList();
            cbEtiquetaInferior.ItemsSource = campos
                .Select(x => x.Value)
                .ToList();

            EntidadeVisual entidadeCaixaDeEvento =
                EntidadesVisuaisSelecionadas
                    .Where(
                        ent => ent.TipoDeEntidade == TipoEntidade.CaixaDeEvento
                    )
                    .FirstOrDefault() ?? null;

            // No event box means there are no per-item top and bottom values to show.
            if (entidadeCaixaDeEvento == null)
            {
                return;
            }

            if (
                !string.IsNullOrEmpty(
                    entidadeCaixaDeEvento.Entidade.EtiquetaSuperiorPersonalizada
                        ?? null
                )
            )
            {
                cbEtiquetaSuperior.SelectedItem =
                    entidadeCaixaDeEvento.Entidade.EtiquetaSuperiorPersonalizada;
            }
            else
            {
                cbEtiquetaSuperior.SelectedItem =
                    entidadeCaixaDeEvento
                        .Entidade
                        .EntidadeModelo
                        .EtiquetaSuperiorCaixaDeEvento;
            }

            if (
                !string.IsNullOrEmpty(
                    entidadeCaixaDeEvento.Entidade.EtiquetaInferiorPersonalizada
                        ?? null
                )
            )
            {
                cbEtiquetaInferior.SelectedItem =
                    entidadeCaixaDeEvento.Entidade.EtiquetaInferiorPersonalizada;
            }
            else
            {
                cbEtiquetaInferior.SelectedItem =
                    entidadeCaixaDeEvento
                        .Entidade
                        .EntidadeModelo
                        .EtiquetaInferiorCaixaDeEvento;
            }
        }

        /// <summary>
        /// Reads the editor's whole document as plain text. TextRange.Text ends each paragraph with
        /// a line break, so the result carries a trailing "\r\n" that callers may need to trim.
        /// </summary>
        public string RetornarTextoFormatacaoEtiquetas()
        {
            return new TextRange(
                this.rtbComposicaoEtiqueta.Document.ContentStart,
                this.rtbComposicaoEtiqueta.Document.ContentEnd
            ).Text;
        }

        /// <summary>
        /// Same read for the event-box label editor.
        /// </summary>
        public string RetornarTextoFormatacaoEtiquetasCaixaDeEvento()
        {
            return new TextRange(
                this.rtbComposicaoEtiquetaCaixaDeEvento.Document.ContentStart,
                this.rtbComposicaoEtiquetaCaixaDeEvento.Document.ContentEnd
            ).Text;
        }
        #endregion

        #region Atualizar

        /// <summary>
        /// Entities are updated before links; if either helper returns false, the rest is skipped
        /// and btnConfirmar_Click keeps the dialog open. Exceptions are not caught here and reach
        /// btnConfirmar_Click.
        /// </summary>
        private bool AtualizarDados()
        {
            if (EntidadesVisuaisSelecionadas.Any())
            {
                if (!AtualizarDadosDasEntidades())
                {
                    return false;
                }
            }
            if (LigacoesVisuaisSelecionadas.Any())
            {
                if (!AtualizarDadosDasLigacoes())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the same control values to every selected entity. For each one it reads the
        /// JObject attributes, overlays the edited values, and updates the label fields that match
        /// its kind. It then writes the JObject back with SetJAtributos, rebuilds the label,
        /// reinitialises the visual and redraws it. Items already processed stay changed if a later
        /// one throws.
        /// </summary>
        private bool AtualizarDadosDasEntidades()
        {
            AtributoHelperSetParametros setParamenters =
                new AtributoHelperSetParametros { GerarHash = false };

            foreach (var entidade in EntidadesVisuaisSelecionadas)
            {
                // NomeObjeto is switched per entity because one parameters object is reused across
                // the loop.
                setParamenters.NomeObjeto =
                    entidade.Entidade.EntidadeModelo.Nome;
                var jAtributos = entidade.Entidade.GetJAtributos();
                AtualizarJAtributos(setParamenters, jAtributos);
                // The normal label applies only to non-event-box entities, and only while its tab
                // is visible; with the tab hidden, the stored label is left alone.
                if (
                    entidade.TipoDeEntidade != TipoEntidade.CaixaDeEvento
                    && tiEtiqueta.Visibility == Visibility.Visible
                )
                {
                    // The text is compared with the template default. A match, ignoring any
                    // trailing paragraph break the editor added, clears the custom label so
                    // the item follows the default again.
                    rtbComposicaoEtiqueta.SelectAll();
                    if (
                        rtbComposicaoEtiqueta.Selection.Text.TrimEnd('\r', '\n')
                        != entidade.Entidade.EntidadeModelo.EtiquetaPadrao
                    )
                    {
                        entidade.Entidade.EtiquetaPersonalizada =
                            rtbComposicaoEtiqueta.Selection.Text;
                    }
                    else
                    {
                        entidade.Entidade.EtiquetaPersonalizada = null;
                    }
                }
                else if (
                    entidade.TipoDeEntidade == TipoEntidade.CaixaDeEvento
                    && tiEtiquetaCaixaDeEvento.Visibility == Visibility.Visible
                )
                {
                    // The event-box label text is compared with the template's EtiquetaPadrao, as
                    // the normal label is.
                    rtbComposicaoEtiquetaCaixaDeEvento.SelectAll();
                    if (
                        rtbComposicaoEtiquetaCaixaDeEvento.Selection.Text.TrimEnd('\r', '\n')
                        != entidade.Entidade.EntidadeModelo.EtiquetaPadrao
                    )
                    {
                        entidade.Entidade.EtiquetaPersonalizada =
                            rtbComposicaoEtiquetaCaixaDeEvento.Selection.Text;
                    }
                    else
                    {
                        entidade.Entidade.EtiquetaPersonalizada = null;
                    }

                    // Equal to the template default means no override. With template top "X",
                    // choosing "X" stores null, and choosing "Y" stores "Y". With no selection and
                    // a null default, both sides are null and null is stored.
                    if (
                        cbEtiquetaSuperior.SelectedItem?.ToString()
                        != entidade
                            .Entidade
                            .EntidadeModelo
                            .EtiquetaSuperiorCaixaDeEvento
                    )
                    {
                        entidade.Entidade.EtiquetaSuperiorPersonalizada =
                            cbEtiquetaSuperior.SelectedItem?.ToString();
                    }
                    else
                    {
                        entidade.Entidade.EtiquetaSuperiorPersonalizada = null;
                    }

                    // Bottom value, handled like the top one against
                    // EtiquetaInferiorCaixaDeEvento.
                    if (
                        cbEtiquetaInferior.SelectedItem?.ToString()
                        != entidade
                            .Entidade
                            .EntidadeModelo
                            .EtiquetaInferiorCaixaDeEvento
                    )
                    {
                        entidade.Entidade.EtiquetaInferiorPersonalizada =
                            cbEtiquetaInferior.SelectedItem?.ToString();
                    }
                    else
                    {
                        entidade.Entidade.EtiquetaInferiorPersonalizada = null;
                    }
                }
                // The JObject is written back only after all controls and labels are applied, and
                // drawing comes last so it sees the new data.
                entidade.Entidade.SetJAtributos(jAtributos, true);
                entidade.InserirEtiqueta();
                entidade.IniciarVisual();
                entidade.Desenhar();
            }
            return true;
        }

        /// <summary>
        /// Link counterpart: the same control values go to every selected link, the label is
        /// handled like the normal entity label, and AtualizarVisual refreshes each link after
        /// SetJAtributos.
        /// </summary>
        private bool AtualizarDadosDasLigacoes()
        {
            AtributoHelperSetParametros setParamenters =
                new AtributoHelperSetParametros { GerarHash = false };

            foreach (var ligacao in LigacoesVisuaisSelecionadas)
            {
                setParamenters.NomeObjeto =
                    ligacao.Ligacao.LigacaoModelo.Nome;
                var jAtributos = ligacao.Ligacao.GetJAtributos();
                AtualizarJAtributos(setParamenters, jAtributos);
                // Only a visible label tab changes link labels; in a mixed or multi-template
                // selection the label is left untouched.
                if (tiEtiqueta.Visibility == Visibility.Visible)
                {
                    rtbComposicaoEtiqueta.SelectAll();
                    if (
                        rtbComposicaoEtiqueta.Selection.Text.TrimEnd('\r', '\n')
                        != ligacao.Ligacao.LigacaoModelo.EtiquetaPadrao
                    )
                    {
                        ligacao.Ligacao.EtiquetaPersonalizada =
                            rtbComposicaoEtiqueta.Selection.Text;
                    }
                    else
                    {
                        ligacao.Ligacao.EtiquetaPersonalizada = null;
                    }
                }
                ligacao.Ligacao.SetJAtributos(jAtributos, true);
                ligacao.AtualizarVisual();
            }
            return true;
        }

        /// <summary>
        /// Copies control values into one item's JObject, first from the specific panel and then
        /// from the default panel. The attribute comes from the control's Tag, and the value comes
        /// from its text, selection or check state. A value is written only when it is non-empty,
        /// so a blank field means leave it unchanged, not clear it.
        /// </summary>
        private void AtualizarJAtributos(
            AtributoHelperSetParametros parametrosSet,
            JObject jAtributos
        )
        {
            foreach (var control in spAtributosEspecificos.Children)
            {
                // Covers every control built as a TextBox, including Texto, date, number and
                // Binario fields.
                if (control is TextBox)
                {
                    parametrosSet.AtributoModelo =
                        ((TextBox)control).Tag as AtributoModelo;
                    parametrosSet.ValorAtributo = ((TextBox)control).Text;
                }
                else if (control is ComboBox)
                {
                    parametrosSet.AtributoModelo =
                        ((ComboBox)control).Tag as AtributoModelo;
                    // SelectedItem?.ToString() gives null when nothing is picked, and null is
                    // skipped by the non-empty check.
                    parametrosSet.ValorAtributo = ((ComboBox)control)
                        .SelectedItem?.ToString();
                }
                else if (control is CheckBox)
                {
                    // bool?.ToString() gives "True" or "False". An unchecked box still yields the
                    // non-empty "False", so every definite check state is written to all selected
                    // items.
                    if (((CheckBox)control).IsChecked != null)
                    {
                        parametrosSet.AtributoModelo =
                            ((CheckBox)control).Tag as AtributoModelo;
#pragma warning disable CS0618
                        parametrosSet.ValorAtributo = ((CheckBox)control)
                            .IsChecked
                            ?.ToString();
#pragma warning restore CS0618
                    }
                }
                else if (control is Grid)
                {
                    // File and photo panels: the attribute is read from the first Button inside
                    // the Grid, and the value from the Grid's own Tag.
                    Grid stack = control as Grid;
                    if (stack == null)
                    {
                        continue;
                    }

                    Button button = stack.Children
                        .OfType<Button>()
                        .FirstOrDefault();

                    // A Grid with no Button carries no attribute, so it is skipped.
                    if (button == null)
                    {
                        continue;
                    }

                    parametrosSet.AtributoModelo =
                        button.Tag as AtributoModelo;

                    // A FotoFace or Arquivo in the Tag is stored as its JSON text from
                    // ToJObject(true). A null Tag gives "", which the non-empty check skips, so an
                    // untouched panel keeps the item's current file or photo.
                    if (stack.Tag != null)
                    {
                        if (stack.Tag is FotoFace)
                        {
                            FotoFace fotoDetalhe = stack.Tag as FotoFace;
                            fotoDetalhe.TipoObjeto = TipoObjeto.Entidade;
                            parametrosSet.ValorAtributo =
                                fotoDetalhe.ToJObject(true).ToString();
                        }
                        else if (stack.Tag is Arquivo)
                        {
                            Arquivo arquivoDetalhe = stack.Tag as Arquivo;
                            arquivoDetalhe.TipoObjeto = TipoObjeto.Entidade;
                            parametrosSet.ValorAtributo =
                                arquivoDetalhe.ToJObject(true).ToString();
                        }
                    }
                    else
                    {
                        parametrosSet.ValorAtributo = "";
                    }
                }
                // The old entry is removed before the new one is set, so the value replaces what
                // was stored instead of sitting beside it.
                if (!string.IsNullOrEmpty(parametrosSet.ValorAtributo))
                {
                    AtributoHelper.ExcluirAtributo(jAtributos, parametrosSet);
                    AtributoHelper.SetValorAtributo(jAtributos, parametrosSet);
                }
            }
            // Default controls carry their AtributoModelo in Tag, so the Editavel check
            // dereferences it directly. MontarCamposPadrao already kept only editable attributes,
            // so the check passes for controls it built.
            foreach (var control in spAtributosPadrao.Children)
            {
                if (control is TextBox)
                {
                    if (
                        (((TextBox)control).Tag as AtributoModelo).Editavel
                    )
                    {
                        parametrosSet.AtributoModelo =
                            ((TextBox)control).Tag as AtributoModelo;
                        parametrosSet.ValorAtributo = ((TextBox)control).Text;
                    }
                }
                else if (control is ComboBox)
                {
                    if (
                        (((ComboBox)control).Tag as AtributoModelo).Editavel
                    )
                    {
                        parametrosSet.AtributoModelo =
                            ((ComboBox)control).Tag as AtributoModelo;
                        parametrosSet.ValorAtributo = ((ComboBox)control)
                            .SelectedItem
                            ?.ToString();
                    }
                }
                else if (control is CheckBox)
                {
                    if (
                        (((CheckBox)control).Tag as AtributoModelo).Editavel
                    )
                    {
                        // As in the specific panel, an indeterminate box writes nothing, while
                        // "False" from an unchecked box is written.
                        if (((CheckBox)control).IsChecked != null)
                        {
                            parametrosSet.AtributoModelo =
                                ((CheckBox)control).Tag as AtributoModelo;
#pragma warning disable CS0618
                            parametrosSet.ValorAtributo = ((CheckBox)control)
                                .IsChecked
                                ?.ToString();
#pragma warning restore CS0618
                        }
                    }
                }

                // Same replace-if-non-empty step as for the specific controls.
                if (!string.IsNullOrEmpty(parametrosSet.ValorAtributo))
                {
                    AtributoHelper.ExcluirAtributo(jAtributos, parametrosSet);
                    AtributoHelper.SetValorAtributo(jAtributos, parametrosSet);
                }
            }
        }

        #endregion

        #region Eventos
        #region Tela preenchimento

        /// <summary>
        /// Restores the Editavel flags on the shared template attributes whether the dialog was
        /// confirmed or cancelled, then lets the base class finish closing.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            foreach (var par in editavelOriginal)
            {
                par.Key.Editavel = par.Value;
            }
            base.OnClosed(e);
        }

        /// <summary>
        /// Escape on the flipped back page returns to the front page instead of reaching the base
        /// handler. btnVoltar_Click ignores its arguments, so passing null is accepted.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape && flipper.IsFlipped)
                {
                    btnVoltar_Click(this, null);
                }
                else
                {
                    base.OnKeyDown(e);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Caseboard"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }

        /// <summary>
        /// The legend panel is shown only while the first tab, index 0, is selected.
        /// </summary>
        private void tbEditar_SelectedIndexChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e
        )
        {
            try
            {
                if (this.tbEditar.SelectedIndex != 0)
                {
                    this.stkLegenda.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.stkLegenda.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Caseboard"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }

        /// <summary>
        /// Setting DialogResult closes a window opened with ShowDialog; on a window opened another
        /// way WPF throws.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// The dialog closes only after a successful update. On an exception the message is shown
        /// and the dialog stays open, but items updated before the failure keep their changes.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (AtualizarDados())
                {
                    DialogResult = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Caseboard"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }

        /// <summary>
        /// Each counter reads "items/templates": five entities from two templates show "5/2". Focus
        /// goes to the first specific control; without one, the default tab is selected and its
        /// first control is focused. If that panel is empty too, First throws and the catch shows
        /// the message.
        /// </summary>
        private void ChromelessWindow_Loaded(
            object sender,
            RoutedEventArgs e
        )
        {
            try
            {
                if (EntidadesVisuaisSelecionadas.Count > 0)
                {
                    this.tbEntidades.Text =
                        EntidadesVisuaisSelecionadas.Count.ToString()
                        + "/"
                        + EntidadesVisuaisSelecionadas
                            .GroupBy(ent => ent.Entidade.EntidadeModelo.Nome)
                            .Count()
                            .ToString();
                }

                if (LigacoesVisuaisSelecionadas.Count > 0)
                {
                    this.tbLigacoes.Text =
                        LigacoesVisuaisSelecionadas.Count.ToString()
                        + "/"
                        + LigacoesVisuaisSelecionadas
                            .GroupBy(lig => lig.Ligacao.LigacaoModelo.Nome)
                            .Count()
                            .ToString();
                }

                if (spAtributosEspecificos.Children.Count > 0)
                {
                    spAtributosEspecificos.Children.OfType<UIElement>()
                        .First()
                        ?.Focus();
                }
                else
                {
                    this.tiPadrao.IsSelected = true;

                    spAtributosPadrao.Children.OfType<UIElement>()
                        .First()
                        ?.Focus();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Caseboard"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }
        #endregion
        #region Entidades e Ligações selecionadas
        /// <summary>
        /// Flips to the back page to list the selected entities. The title bar height and negative
        /// top margin are set the same way by all three flip handlers. With no entities, a message
        /// replaces the grid.
        /// </summary>
        private void btnEntidadesSelecionadas_Click(
            object sender,
            RoutedEventArgs e
        )
        {
            try
            {
                flipper.IsFlipped = true;

                this.TitleBarHeight = 30;
                flipper.Margin = new Thickness(0, -30, 0, 0);

                tbTituloBack.Text = Lang.Label("Entidades");
                if (EntidadesVisuaisSelecionadas.Count == 0)
                {
                    this.tbDadosVazios.Visibility = Visibility.Visible;
                    this.dgEntidadesLigadas.Visibility = Visibility.Collapsed;
                    this.tbDadosVazios.Text = Lang.Message(
                        "Nao_ha_entidades_selecionadas"
                    );
                }
                else
                {
                    this.tbDadosVazios.Visibility = Visibility.Collapsed;
                    this.dgEntidadesLigadas.Visibility = Visibility.Visible;
                }
                this.gridVisualizarDados.Visibility = Visibility.Collapsed;
                this.gridVisualizarLigacoes.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Caseboard"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }

        /// <summary>
        /// Back page for links; the entity grid and the data grid are hidden so only the link view
        /// or the empty message shows.
        /// </summary>
        private void btnLigacoesSelecionadas_Click(
            object sender,
            RoutedEventArgs e
        )
        {
            try
            {
                flipper.IsFlipped = true;

                this.TitleBarHeight = 30;
                flipper.Margin = new Thickness(0, -30, 0, 0);

                tbTituloBack.Text = Lang.Label("Ligacoes");
                if (LigacoesVisuaisSelecionadas.Count == 0)
                {
                    this.gridVisualizarLigacoes.Visibility =
                        Visibility.Collapsed;
                    this.tbDadosVazios.Visibility = Visibility.Visible;
                    this.tbDadosVazios.Text = Lang.Message(
                        "Nao_ha_ligacoes_selecionadas"
                    );
                }
                else
                {
                    this.tbDadosVazios.Visibility = Visibility.Collapsed;
                    this.gridVisualizarLigacoes.Visibility = Visibility.Visible;
                }
                this.dgEntidadesLigadas.Visibility = Visibility.Collapsed;
                this.gridVisualizarDados.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Caseboard"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }

        /// <summary>
        /// Returns to the front page and reapplies the same title bar height and margin as the flip
        /// handlers.
        /// </summary>
        private void btnVoltar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                flipper.IsFlipped = false;

                this.TitleBarHeight = 30;
                flipper.Margin = new Thickness(0, -30, 0, 0);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Caseboard"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }
        #endregion

        #region Etiquetas
        /// <summary>
        /// Starts a move drag carrying "{display name}" as a string, with the window as the drag
        /// source. DoDragDrop blocks until the drop ends, and any failure during the drag is shown
        /// as a message.
        /// </summary>
        private void label_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    var label = sender as Label;
                    DragDrop.DoDragDrop(
                        this,
                        "{" + label.Content.ToString() + "}",
                        DragDropEffects.Move
                    );
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Formatar_Etiqueta"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }

        /// <summary>
        /// Releases the capture taken when the button was pressed.
        /// </summary>
        private void label_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if ((sender as UIElement)?.IsMouseCaptured == true)
                {
                    // The capture taken in label_MouseDown is released here. The check reads the
                    // label's capture state.
                    Mouse.Capture(null);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Formatar_Etiqueta"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }

        /// <summary>
        /// Capturing the mouse on the label keeps MouseMove coming to it while the button is held,
        /// so the drag can start. The guard reads the window's capture state, not the label's.
        /// </summary>
        private void label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Label? label = sender as Label;

                if (!this.IsMouseCaptured)
                {
                    label.CaptureMouse();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Formatar_Etiqueta"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }

        /// <summary>
        /// Adds titles: each display name not yet titled anywhere has every "{Name}" replaced by
        /// "Name: {Name}". For example, "{Nome} - {Idade}" becomes "Nome: {Nome} - Idade: {Idade}".
        /// If one occurrence is already titled, other untitled occurrences of that name are left as
        /// they are. Entity attributes are used whenever entities are selected.
        /// </summary>
        private void cbMostrarTitulos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                string texto = RetornarTextoFormatacaoEtiquetas();
                if (EntidadesVisuaisSelecionadas.Any())
                {
                    foreach (
                        var nomeExibicao in ListarAtributosVisiveisEntidade()
                            .Values
                    )
                    {
                        if (
                            !texto.Contains(
                                nomeExibicao + ": {" + nomeExibicao + "}"
                            )
                        )
                        {
                            texto = texto.Replace(
                                "{" + nomeExibicao + "}",
                                nomeExibicao + ": {" + nomeExibicao + "}"
                            );
                        }
                    }
                }
                else if (LigacoesVisuaisSelecionadas.Any())
                {
                    foreach (
                        var nomeExibicao in ListarAtributosVisiveisLigacao()
                            .Values
                    )
                    {
                        if (
                            !texto.Contains(
                                nomeExibicao + ": {" + nomeExibicao + "}"
                            )
                        )
                        {
                            texto = texto.Replace(
                                "{" + nomeExibicao + "}",
                                nomeExibicao + ": {" + nomeExibicao + "}"
                            );
                        }
                    }
                }

                rtbComposicaoEtiqueta.SelectAll();
                // The text read back carries the editor's trailing line break, which is written
                // back with the rest.
                rtbComposicaoEtiqueta.Selection.Text = texto;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Formatar_Etiqueta"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }

        /// <summary>
        /// Removes titles by turning every "Name: {Name}" back into "{Name}", so "Nome: {Nome}"
        /// becomes "{Nome}". Placeholders that never had a title are unaffected.
        /// </summary>
        private void cbMostrarTitulos_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                string texto = RetornarTextoFormatacaoEtiquetas();
                if (EntidadesVisuaisSelecionadas.Any())
                {
                    foreach (
                        var nomeExibicao in ListarAtributosVisiveisEntidade()
                            .Values
                    )
                    {
                        texto = texto.Replace(
                            nomeExibicao + ": {" + nomeExibicao + "}",
                            "{" + nomeExibicao + "}"
                        );
                    }
                }
                else if (LigacoesVisuaisSelecionadas.Any())
                {
                    foreach (
                        var nomeExibicao in ListarAtributosVisiveisLigacao()
                            .Values
                    )
                    {
                        texto = texto.Replace(
                            nomeExibicao + ": {" + nomeExibicao + "}",
                            "{" + nomeExibicao + "}"
                        );
                    }
                }

                rtbComposicaoEtiqueta.SelectAll();
                rtbComposicaoEtiqueta.Selection.Text = texto;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Formatar_Etiqueta"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }

        /// <summary>
        /// Unchecks titles first, then replaces the editor text with the first selected item's
        /// template EtiquetaPadrao, taking entities before links.
        /// </summary>
        private void UsarEtiquetaPadrao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.cbMostrarTitulos.IsChecked = false;

                rtbComposicaoEtiqueta.SelectAll();

                if (EntidadesVisuaisSelecionadas.Any())
                {
                    rtbComposicaoEtiqueta.Selection.Text = EntidadesVisuaisSelecionadas
                        .First()
                        .Entidade
                        .EntidadeModelo
                        .EtiquetaPadrao;
                }
                else if (LigacoesVisuaisSelecionadas.Any())
                {
                    rtbComposicaoEtiqueta.Selection.Text = LigacoesVisuaisSelecionadas
                        .First()
                        .Ligacao
                        .LigacaoModelo
                        .EtiquetaPadrao;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Caseboard"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }

        /// <summary>
        /// Double click inserts "{display name}" for the selected label at the caret, then focuses
        /// the editor so typing continues there. A click with no selected Label inserts nothing.
        /// </summary>
        private void listaDeCampos_MouseDoubleClick(
            object sender,
            MouseButtonEventArgs e
        )
        {
            try
            {
                ListBox? listBox = sender as ListBox;
                if (listBox != null)
                {
                    Label? label = listBox.SelectedItem as Label;
                    if (label != null)
                    {
                        rtbComposicaoEtiqueta.CaretPosition.InsertTextInRun(
                            "{" + label.Content.ToString() + "}"
                        );
                    }
                }
                rtbComposicaoEtiqueta.Focus();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Formatar_Etiqueta"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }

        /// <summary>
        /// When the field list takes mouse capture, the caret is moved back to the last drop
        /// position, if there is one, so the editor keeps that place.
        /// </summary>
        private void listaDeCampos_GotMouseCapture(
            object sender,
            MouseEventArgs e
        )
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
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Caseboard"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }

        /// <summary>
        /// Records the caret at the drop and toggles the shared flag. Every second drop event is
        /// marked handled and does not reach the editor's default drop handling.
        /// </summary>
        private void rtbComposicaoEtiqueta_PreviewDrop(
            object sender,
            DragEventArgs e
        )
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
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Formatar_Etiqueta"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }

        /// <summary>
        /// Event-box version of the titles toggle. It always uses the entity attribute list, since
        /// this tab exists only for entity selections.
        /// </summary>
        private void cbMostrarTitulosCaixaDeEvento_Checked(
            object sender,
            RoutedEventArgs e
        )
        {
            try
            {
                string texto = RetornarTextoFormatacaoEtiquetasCaixaDeEvento();
                foreach (
                    var nomeExibicao in ListarAtributosVisiveisEntidade().Values
                )
                {
                    if (
                        !texto.Contains(
                            nomeExibicao + ": {" + nomeExibicao + "}"
                        )
                    )
                    {
                        texto = texto.Replace(
                            "{" + nomeExibicao + "}",
                            nomeExibicao + ": {" + nomeExibicao + "}"
                        );
                    }
                }

                rtbComposicaoEtiquetaCaixaDeEvento.SelectAll();
                rtbComposicaoEtiquetaCaixaDeEvento.Selection.Text = texto;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Formatar_Etiqueta"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }

        /// <summary>
        /// Event-box version of title removal, using the same entity display names.
        /// </summary>
        private void cbMostrarTitulosCaixaDeEvento_Unchecked(
            object sender,
            RoutedEventArgs e
        )
        {
            try
            {
                string texto = RetornarTextoFormatacaoEtiquetasCaixaDeEvento();
                foreach (
                    var nomeExibicao in ListarAtributosVisiveisEntidade().Values
                )
                {
                    texto = texto.Replace(
                        nomeExibicao + ": {" + nomeExibicao + "}",
                        "{" + nomeExibicao + "}"
                    );
                }

                rtbComposicaoEtiquetaCaixaDeEvento.SelectAll();
                rtbComposicaoEtiquetaCaixaDeEvento.Selection.Text = texto;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Formatar_Etiqueta"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }

        /// <summary>
        /// Resets the event-box tab to the first selected entity's template: default text, plus the
        /// top and bottom values from EtiquetaSuperiorCaixaDeEvento and
        /// EtiquetaInferiorCaixaDeEvento.
        /// </summary>
        private void UsarEtiquetaPadraoCaixaDeEvento_Click(
            object sender,
            RoutedEventArgs e
        )
        {
            try
            {
                this.cbMostrarTitulosCaixaDeEvento.IsChecked = false;

                rtbComposicaoEtiquetaCaixaDeEvento.SelectAll();

                rtbComposicaoEtiquetaCaixaDeEvento.Selection.Text =
                    EntidadesVisuaisSelecionadas
                        .First()
                        .Entidade
                        .EntidadeModelo
                        .EtiquetaPadrao;

                cbEtiquetaSuperior.SelectedItem =
                    EntidadesVisuaisSelecionadas
                        .First()
                        .Entidade
                        .EntidadeModelo
                        .EtiquetaSuperiorCaixaDeEvento;

                cbEtiquetaInferior.SelectedItem =
                    EntidadesVisuaisSelecionadas
                        .First()
                        .Entidade
                        .EntidadeModelo
                        .EtiquetaInferiorCaixaDeEvento;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Caseboard"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }

        /// <summary>
        /// Inserts "{display name}" at the event-box editor's caret, like the normal field list.
        /// </summary>
        private void listaDeCamposCaixaDeEvento_MouseDoubleClick(
            object sender,
            MouseButtonEventArgs e
        )
        {
            try
            {
                ListBox? listBox = sender as ListBox;
                if (listBox != null)
                {
                    Label? label = listBox.SelectedItem as Label;
                    if (label != null)
                    {
                        rtbComposicaoEtiquetaCaixaDeEvento.CaretPosition.InsertTextInRun(
                            "{" + label.Content.ToString() + "}"
                        );
                    }
                }
                rtbComposicaoEtiquetaCaixaDeEvento.Focus();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Formatar_Etiqueta"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }

        /// <summary>
        /// Puts the event-box editor's caret back at its last drop position when that field list
        /// takes capture.
        /// </summary>
        private void listaDeCamposCaixaDeEvento_GotMouseCapture(
            object sender,
            MouseEventArgs e
        )
        {
            try
            {
                if (posicaoDropCaixaDeEvento != null)
                {
                    rtbComposicaoEtiquetaCaixaDeEvento.Focus();
                    rtbComposicaoEtiquetaCaixaDeEvento.CaretPosition = posicaoDropCaixaDeEvento;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Caseboard"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }
        }

        /// <summary>
        /// Records the event-box editor's drop position and uses the same shared flag as the normal
        /// editor, so drops on either editor take turns being marked handled.
        /// </summary>
        private void rtbComposicaoEtiquetaCaixaDeEvento_PreviewDrop(
            object sender,
            DragEventArgs e
        )
        {
            try
            {
                var richTextBox = sender as RichTextBox;
                if (richTextBox != null)
                {
                    posicaoDropCaixaDeEvento = richTextBox.CaretPosition;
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
                CbMessageBox.Show(
                    ex.Message,
                    Lang.Label("Formatar_Etiqueta"),
                    MessageBoxBotao.OK,
                    MessageBoxImagem.Erro
                );
            }

        }

        #endregion

        #endregion
    }
}
