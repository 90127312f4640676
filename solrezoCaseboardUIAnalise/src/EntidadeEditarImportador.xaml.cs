/*
 * Edits how one board entity maps to the columns of an imported file and how that entity looks on
 * the board. The constructor reads the EntidadeVisual held in BindObjetoImporter.ObjetoBoard and
 * fills the window: an icon preview, a highlight-shape list, one color picker, a combo box or
 * date/time panel per attribute, and a rich text box holding the label template. While the window
 * is open, style and color changes only redraw imgIconeAtual, whose Tag carries the current icon
 * file name. Confirmar calls AtualizarBindsEntidade, which rebuilds
 * BindObjetoImporter.BindAtributos from the controls and copies label, highlight, color and icon
 * onto the entity. It then checks required and discriminator attributes before closing with
 * DialogResult true.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections;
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
    /// <summary>
    /// Interaction logic for EntidadeEditarImportador.xaml
    /// </summary>
    public partial class EntidadeEditarImportador : ChromelessWindow
    {
        /// <summary>
        /// Static command shared by every instance of the window; the constructor makes it cppCor's
        /// SelectedCommand and binds it to CppCorContornoFormaGeometrica_Executed through this
        /// window's CommandBindings.
        /// </summary>
        public static RoutedCommand btnCorContornoFormaGeometrica = new RoutedCommand();

        /// <summary>
        /// Item type of cbFormasDestaques: the localized name, the preview image and the
        /// DestaquesPadrao value. CarregaVisuais puts one empty instance first, and index 0 is read
        /// as "no highlight".
        /// </summary>
        public class DestaquesCBB
        {
            public string Nome { get; set; }
            public ImageSource Icone { get; set; }
            public DestaquesPadrao destaque { get; set; }
        }

        /// <summary>
        /// Toggled on each PreviewDrop on the label editor, so that drops alternate between being
        /// let through and being marked handled.
        /// </summary>
        private bool dropped;
        /// <summary>
        /// Caret position recorded at the last drop on the label editor;
        /// listaDeCampos_GotMouseCapture puts the caret back there.
        /// </summary>
        private TextPointer posicaoDrop;
        /// <summary>
        /// The import mapping being edited, received from the caller and changed in place: its
        /// BindAtributos list is rebuilt, and EtiquetaPersonalizada and Icone are set on confirm.
        /// </summary>
        public BindObjetoImporter BindObjetoImporter { get; set; }
        /// <summary>
        /// Working reference. PreencherBindAtributo replaces it with each new bind it creates, and
        /// MontarCamposPadrao copies a date/time button's Tag into it.
        /// </summary>
        private BindAtributoImporter BindAtributoImporter { get; set; }
        /// <summary>
        /// Model looked up in App.Modelo by the entity's model name; it supplies the visible
        /// attributes, the field list and the default label template.
        /// </summary>
        private EntidadeModelo EntidadeModelo { get; set; }
        /// <summary>
        /// Column names of the imported file, offered as choices in every attribute combo box and
        /// passed on to ConfigurarIconeDaEntidade.
        /// </summary>
        private List<string> CamposArquivo { get; set; }
        /// <summary>
        /// Replaced by the constructor argument and handed unchanged to ConfigurarIconeDaEntidade;
        /// nothing else here reads it.
        /// </summary>
        public Hashtable DataTablesParaImportacao = new();

        public EntidadeEditarImportador(BindObjetoImporter bindObjetoImporter, Hashtable dataTablesParaImportacao, List<string> camposArquivo)
        {
            // All setup runs inside one try. If any step throws, the message is shown and the
            // window is still built with whatever was filled before the failure.
            try
            {
                // Must run first so that the named controls used below exist.
                InitializeComponent();

                BindObjetoImporter = bindObjetoImporter;
                // ObjetoBoard is assumed to be an EntidadeVisual; if it is not, the cast yields
                // null and the member access throws into the catch below.
                EntidadeModelo = ModeloHelper.GetEntidade(App.Modelo, (BindObjetoImporter.ObjetoBoard as EntidadeVisual).Entidade.EntidadeModelo.Nome);
				DataTablesParaImportacao = dataTablesParaImportacao;
                CamposArquivo = camposArquivo;

                var item = BindObjetoImporter.ObjetoBoard as EntidadeVisual;
                // Both previews start from the entity's icon tinted with its CorIcone.
                imgIcone.Source = IconeHelper.GetIcone(item.Entidade.Icone, item.CorIcone);
                imgIconeAtual.Source = IconeHelper.GetIcone(item.Entidade.Icone, item.CorIcone);
                // The Tag keeps the icon file name, which the style and color handlers read to
                // build the next variant.
                imgIconeAtual.Tag = item.Entidade.Icone;
                tbNomeEntidade.Text = item.Entidade.NomeExibicao;

				// Runs before the brush handler is attached further down, so the brush it gives
				// cppCor does not trigger a redraw of the preview.
				CarregaVisuais();

                tbIcone.Text = Lang.Icons(((EntidadeVisual)BindObjetoImporter.ObjetoBoard).Entidade.Icone);
                // The file name suffix picks the style combo index: _3D.png gives 0, _2D.png gives
                // 1, _Mono.png gives 2, _Line.png gives 3, and any other suffix falls back to 0.
                // For example, a name ending in "_Line.png" selects index 3.
                if(((EntidadeVisual)BindObjetoImporter.ObjetoBoard).Entidade.Icone.EndsWith("_3D.png"))
                {
                    cbTipoIcone.SelectedIndex = 0;
                }
                else if(((EntidadeVisual)BindObjetoImporter.ObjetoBoard).Entidade.Icone.EndsWith("_2D.png"))
                {
                    cbTipoIcone.SelectedIndex = 1;
                }
                else if(((EntidadeVisual)BindObjetoImporter.ObjetoBoard).Entidade.Icone.EndsWith("_Mono.png"))
                {
                    cbTipoIcone.SelectedIndex = 2;
                }
                else if(((EntidadeVisual)BindObjetoImporter.ObjetoBoard).Entidade.Icone.EndsWith("_Line.png"))
                {
                    cbTipoIcone.SelectedIndex = 3;
                }
                else
                {
                    cbTipoIcone.SelectedIndex = 0;
                }

                // Compares the name in the preview's Tag with the entity's icon. When they differ,
                // the entity takes that name and its EstiloDeIcone is set from the style marker in
                // it.
                var icone = imgIconeAtual.Tag.ToString();
                if(((EntidadeVisual)BindObjetoImporter.ObjetoBoard).Entidade.Icone != icone)
                {
                    ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).Entidade.Icone = icone;

                    // Checks for markers such as "_3D." anywhere in the name; a name with none of
                    // the four leaves EstiloDeIcone unchanged.
                    if(icone.Contains("_3D."))
                    {
                        ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).EstiloDeIcone = global::_solrezo.Caseboard.Entities.EstiloIcone.Perspectiva;
                    }
                    else if(icone.Contains("_2D."))
                    {
                        ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).EstiloDeIcone = global::_solrezo.Caseboard.Entities.EstiloIcone.Plano;
                    }
                    else if(icone.Contains("_Mono."))
                    {
                        ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).EstiloDeIcone = global::_solrezo.Caseboard.Entities.EstiloIcone.Monocromatico;
                    }
                    else if(icone.Contains("_Line."))
                    {
                        ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).EstiloDeIcone = global::_solrezo.Caseboard.Entities.EstiloIcone.Outline;
                    }
                }
                
                // Specific attributes are built first, then standard ones; both preselect their
                // controls from the current BindAtributos. MontarCamposPadrao may write
                // EtiquetaPersonalizada into the editor, and PreencherTextoFormatacaoEtiquetas
                // then sets the final template text.
                MontarCamposEspecificos();
                MontarCamposPadrao();
                // The field list shows display names, while each Label's Name keeps the attribute
                // name.
                PreencherCamposEtiqueta(ListarCamposVisiveis());
                PreencherTextoFormatacaoEtiquetas();

                // Color changes reach the preview through both the command binding and the
                // SelectedBrushChanged event, and both handlers perform the same redraw.
                this.CommandBindings.Add(new CommandBinding(btnCorContornoFormaGeometrica, CppCorContornoFormaGeometrica_Executed));
                cppCor.SelectedBrushChanged += CppCorLinhaFormaGeometrica_SelectedBrushChanged;
                cppCor.SelectedCommand = btnCorContornoFormaGeometrica;
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Redraws the preview in the style chosen in cbTipoIcone with the newly selected brush.
        /// Nothing happens while the preview has no image.
        /// </summary>
        private void CppCorLinhaFormaGeometrica_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e)
        {
            try
            {
                if(imgIconeAtual.Source != null)
                {
                    imgIconeAtual.Source = null;
                    // The Tag may be missing, in which case a null name is handed to
                    // GetIconeDeOutroEstilo.
                    var icone = imgIconeAtual.Tag?.ToString();
                    var br = cppCor.SelectedBrush;

                    // Maps the combo index to a style: 0 Perspectiva, 1 Plano, 2 Monocromatico, 3
                    // Outline. Any other index, such as -1 with no selection, keeps the name as it
                    // is.
                    switch(cbTipoIcone.SelectedIndex)
                    {
                        case 0:
                            icone = IconeHelper.GetIconeDeOutroEstilo(icone, EstiloIcone.Perspectiva);
                            break;
                        case 1:
                            icone = IconeHelper.GetIconeDeOutroEstilo(icone, EstiloIcone.Plano);
                            break;
                        case 2:
                            icone = IconeHelper.GetIconeDeOutroEstilo(icone, EstiloIcone.Monocromatico);
                            break;
                        case 3:
                            icone = IconeHelper.GetIconeDeOutroEstilo(icone, EstiloIcone.Outline);
                            break;
                    }

                    // The Tag is updated to the converted name, so the next style or color change
                    // starts from it and so does AtualizarBindsEntidade.
                    imgIconeAtual.Source = IconeHelper.GetIcone(icone, br);
                    imgIconeAtual.Tag = icone;
                }
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Performs the same redraw as the brush-changed handler, but only when the picker's
        /// command carries a ColorSelectedCommandArgs parameter.
        /// </summary>
        private void CppCorContornoFormaGeometrica_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Any other parameter, including null, is ignored.
                if(e.Parameter is not ColorSelectedCommandArgs)
                {
                    return;
                }

                if(imgIconeAtual.Source != null)
                {
                    imgIconeAtual.Source = null;
                    var icone = imgIconeAtual.Tag?.ToString();
                    var br = cppCor.SelectedBrush;

                    switch(cbTipoIcone.SelectedIndex)
                    {
                        case 0:
                            icone = IconeHelper.GetIconeDeOutroEstilo(icone, EstiloIcone.Perspectiva);
                            break;
                        case 1:
                            icone = IconeHelper.GetIconeDeOutroEstilo(icone, EstiloIcone.Plano);
                            break;
                        case 2:
                            icone = IconeHelper.GetIconeDeOutroEstilo(icone, EstiloIcone.Monocromatico);
                            break;
                        case 3:
                            icone = IconeHelper.GetIconeDeOutroEstilo(icone, EstiloIcone.Outline);
                            break;
                    }

                    imgIconeAtual.Source = IconeHelper.GetIcone(icone, br);
                    imgIconeAtual.Tag = icone;
                }
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Validates and applies the mapping, then closes the dialog with DialogResult true.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var atributosInvalidos = false;
                var discriminadoresInvalidos = false;

                // A false result means a date/time attribute has not been configured. The earlier
                // binds have already been restored and a warning shown, so the window stays open.
                if(AtualizarBindsEntidade() == false)
                {
                    return;
                }

                // Reached only after AtualizarBindsEntidade has rebuilt the binds and written the
                // visual settings to the entity. Those writes stay in place even when this check
                // or the ones below keep the window open.
                if(!BindObjetoImporter.BindAtributos.Any())
                {
                    CbMessageBox.Show(Lang.Message("Deve_associar_ao_menos_uma_coluna_a_um_campo_para_aplicar_as_configuracoes", MessageBoxBotao.Confirmacao, MessageBoxImage.Information));
                    return;
                }

                // Walks the attributes of the entity's own EntidadeModelo. A required attribute
                // with no bind stops the loop, while a missing discriminator only sets a flag and
                // the loop goes on.
                foreach(AtributoModelo atributo in ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).Entidade.EntidadeModelo.Atributos)
                {
                    var atr = BindObjetoImporter.BindAtributos.FirstOrDefault(atr => atr.NomeAtributo == atributo.Nome);
                    // For example, a required attribute "Nome" with no bind whose NomeAtributo
                    // equals "Nome" sets atributosInvalidos and ends the loop. The required-field
                    // message then wins over any discriminator warning.
                    if(atributo.Obrigatorio && atr == null)
                    {
                        atributosInvalidos = true;
                        break;
                    }
                    if(atributo.Discriminador && atr == null)
                    {
                        discriminadoresInvalidos = true;
                    }
                }

                if(atributosInvalidos)
                {
                    CbMessageBox.Show(Lang.Message("Um_ou_mais_campos_obrigatorios_nao_foram_preenchidos"), Lang.Label("Caseboard"), MessageBoxBotao.OK);
                    return;
                }

                if(discriminadoresInvalidos)
                {
                    // A missing discriminator is only a warning: answering No keeps the window
                    // open, and any other answer confirms.
                    var result = CbMessageBox.Show(Lang.Message("Um_ou_mais_campos_discriminadores_nao_foram_preenchidos_Deseja_continuar_mesmo_assim"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao);
                    if(result == MessageBoxResult.No)
                    {
                        return;
                    }
                }
                // Tells the caller of ShowDialog that the mapping was applied.
                this.DialogResult = true;
                this.Close();
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Closes with DialogResult false. Cancel does not undo anything an earlier Confirmar
        /// already wrote to the binds or to the entity.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.DialogResult = false;
                this.Close();
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// While the left button is down, starts a copy drag whose data is the label's text wrapped
        /// in braces. A field shown as "Nome" is dragged as "{Nome}", so placeholders use display
        /// names.
        /// </summary>
        private void label_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if(e.LeftButton == MouseButtonState.Pressed)
                {
                    Label dragSource = sender as Label;
                    DragDrop.DoDragDrop(this, "{" + dragSource.Content.ToString() + "}", DragDropEffects.Copy);
                }
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Releases the capture taken in label_MouseDown once the button goes up.
        /// </summary>
        private void label_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if(((UIElement)sender).IsMouseCaptured)
                {
                    Mouse.Capture(null);
                }
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Gives the pressed field label mouse capture unless the window already holds it. A sender
        /// that is not a Label leaves dragSource null, and the exception that follows is caught
        /// below.
        /// </summary>
        private void label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Label dragSource = sender as Label;

                if(!this.IsMouseCaptured)
                {
                    dragSource.CaptureMouse();
                }
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Double-clicking a field inserts its "{display name}" placeholder at the editor's caret
        /// and then moves focus to the editor.
        /// </summary>
        private void listaDeCampos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var list = sender as ListBox;

                if(list != null)
                {
                    // The list items are the Label objects added in PreencherCamposEtiqueta, so
                    // SelectedItem is the Label itself.
                    var label = list.SelectedItem as Label;

                    if(label != null)
                    {
                        rtbComposicaoEtiqueta.CaretPosition.InsertTextInRun("{" + label.Content.ToString() + "}");
                    }
                }
                rtbComposicaoEtiqueta.Focus();
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// After a drop, puts the editor's caret back at the recorded drop position when the field
        /// list gets capture again.
        /// </summary>
        private void listaDeCampos_GotMouseCapture(object sender, MouseEventArgs e)
        {
            try
            {
                if(posicaoDrop != null)
                {
                    rtbComposicaoEtiqueta.Focus();
                    rtbComposicaoEtiqueta.CaretPosition = posicaoDrop;
                }
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Records the caret and alternates drops. The first drop passes through and sets dropped;
        /// the next is marked Handled and clears it. For example, drops 1 and 3 insert text while
        /// drops 2 and 4 are suppressed.
        /// </summary>
        private void rtbComposicaoEtiqueta_PreviewDrop(object sender, DragEventArgs e)
        {
            try
            {
                var rtb = sender as RichTextBox;
                if(rtb != null)
                {
                    // Stores the caret position as it is when the drop arrives.
                    posicaoDrop = rtb.CaretPosition;
                }

                if(!dropped)
                {
                    dropped = true;
                }
                else
                {
                    e.Handled = true;
                    dropped = false;
                }
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Adds a title before each visible field's placeholder. With display name "Nome", "{Nome}"
        /// becomes "Nome: {Nome}"; the field is skipped when "Nome: {Nome}" already appears, so
        /// checking again does not produce "Nome: Nome: {Nome}".
        /// </summary>
        private void cbMostrarTitulos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The text comes from the whole document through RetornarTextoFormatacaoEtiquetas.
                var texto = RetornarTextoFormatacaoEtiquetas();

                foreach(var camposV in ListarCamposVisiveis().Values)
                {
                    if(!texto.Contains(camposV + ": {" + camposV + "}"))
                    {
                        texto = texto.Replace("{" + camposV + "}", camposV + ": {" + camposV + "}");
                    }
                }

                // Replaces the whole document with the plain string, so any formatting in the
                // editor is lost.
                rtbComposicaoEtiqueta.SelectAll();
                rtbComposicaoEtiqueta.Selection.Text = texto;
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Reverses the title form: every "Nome: {Nome}" goes back to "{Nome}", for each visible
        /// field.
        /// </summary>
        private void cbMostrarTitulos_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                var texto = RetornarTextoFormatacaoEtiquetas();

                foreach(var camposV in ListarCamposVisiveis().Values)
                {
                    texto = texto.Replace(camposV + ": {" + camposV + "}", "{" + camposV + "}");
                }

                rtbComposicaoEtiqueta.SelectAll();
                rtbComposicaoEtiqueta.Selection.Text = texto;
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the icon picker as a modal child for the current model. On OK, the preview, its
        /// Tag, the icon caption and the style combo follow the chosen file name.
        /// </summary>
        private void btnTrocarIcone_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var il = new IconesAdicionar();
                il.Owner = this;
                il.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                il.EntidadeSelecionada = EntidadeModelo;
                il.ShowDialog();

                if(il.DialogResult == true)
                {
                    imgIconeAtual.Source = null;
                    // The new icon is drawn with a null brush here, unlike the style and color
                    // handlers, which pass cppCor.SelectedBrush.
                    imgIconeAtual.Source = IconeHelper.GetIcone(il.IconeSelecionado, null);
                    imgIconeAtual.Tag = il.IconeSelecionado;

                    tbIcone.Text = Lang.Icons(il.IconeSelecionado);

                    // Uses the same suffix-to-index mapping as the constructor, with index 0 as
                    // the fallback.
                    if(il.IconeSelecionado.EndsWith("_3D.png"))
                    {
                        cbTipoIcone.SelectedIndex = 0;
                    }
                    else if(il.IconeSelecionado.EndsWith("_2D.png"))
                    {
                        cbTipoIcone.SelectedIndex = 1;
                    }
                    else if(il.IconeSelecionado.EndsWith("_Mono.png"))
                    {
                        cbTipoIcone.SelectedIndex = 2;
                    }
                    else if(il.IconeSelecionado.EndsWith("_Line.png"))
                    {
                        cbTipoIcone.SelectedIndex = 3;
                    }
                    else
                    {
                        cbTipoIcone.SelectedIndex = 0;
                    }
                }
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnTrocarImagemExibicao_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Opens ConfigurarIconeDaEntidade modally with the same mapping object, data tables and
        /// file columns; its result is not read here.
        /// </summary>
        private void btnConfigurarIcone_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Window window = new ConfigurarIconeDaEntidade(BindObjetoImporter, DataTablesParaImportacao, CamposArquivo);
                window.Owner = this;
                window.ShowDialog();
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnConfigurarImagemExibicao_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The legend panel shows only while the first tab (index 0) is selected. Hidden keeps its
        /// layout space on the other tabs.
        /// </summary>
        private void tbEditar_SelectedIndexChanged(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                if(tbEditar.SelectedIndex != 0)
                {
                    stkLegenda.Visibility = Visibility.Hidden;
                }
                else
                {
                    stkLegenda.Visibility = Visibility.Visible;
                }
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Switching the style converts the file name in the Tag to the chosen variant and redraws
        /// it with the picker's brush. For example, index 2 asks GetIconeDeOutroEstilo for the
        /// Monocromatico version of the current name.
        /// </summary>
        private void cbTipoIcone_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if(imgIconeAtual.Source != null)
                {
                    imgIconeAtual.Source = null;
                    var icone = imgIconeAtual.Tag?.ToString();
                    var br = cppCor.SelectedBrush;

                    switch(cbTipoIcone.SelectedIndex)
                    {
                        case 0:
                            icone = IconeHelper.GetIconeDeOutroEstilo(icone, EstiloIcone.Perspectiva);
                            break;
                        case 1:
                            icone = IconeHelper.GetIconeDeOutroEstilo(icone, EstiloIcone.Plano);
                            break;
                        case 2:
                            icone = IconeHelper.GetIconeDeOutroEstilo(icone, EstiloIcone.Monocromatico);
                            break;
                        case 3:
                            icone = IconeHelper.GetIconeDeOutroEstilo(icone, EstiloIcone.Outline);
                            break;
                    }

                    imgIconeAtual.Source = IconeHelper.GetIcone(icone, br);
                    imgIconeAtual.Tag = icone;

                }
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #region METODOS_ESPECIFICOS

        /// <summary>
        /// Builds one control per visible attribute of EntidadeModelo into spAtributosEspecificos.
        /// Date/time types get a panel of combo boxes and a button; every other type gets a single
        /// combo box. Existing binds with the same NomeAtributo preselect the controls, and when
        /// several match, the last one applied wins.
        /// </summary>
        private void MontarCamposEspecificos()
        {
            (BindObjetoImporter.ObjetoBoard as EntidadeVisual).Entidade.GetJAtributos();

            foreach(var atributoModelo in EntidadeModelo.Atributos.Where(atr => atr.Visivel).ToList())
            {
                atributoModelo.Editavel = true;

                // All listed types share the default label, so every type other than Hora, Data
                // and DataHora gets a plain combo box.
                switch(atributoModelo.Tipo)
                {
                    case TipoDeDado.NumeroInteiro:
                    case TipoDeDado.NumeroLongo:
                    case TipoDeDado.Texto:
                    case TipoDeDado.Memorando:
                    case TipoDeDado.NumeroDecimal:
                    case TipoDeDado.ListaPadrao:
                    case TipoDeDado.Lista:
                    case TipoDeDado.Hiperlink:
                    case TipoDeDado.Arquivo:
                    case TipoDeDado.Valor:
                    case TipoDeDado.SimNao:
                    case TipoDeDado.FotoIdentificacao:
                    default:
                        // PreencherBindAtributo later casts each combo box's Tag to
                        // AtributoModelo, so the control built here must carry the attribute in
                        // its Tag.
                        var cb = AtributoUIHelper.CriarComboBoxAtributoImportacao(atributoModelo, CamposArquivo);
                        foreach(var bindAtributo in BindObjetoImporter.BindAtributos.Where(atr => atr.NomeAtributo == atributoModelo.Nome).ToList())
                        {
                            // A TextoFixo bind holds a literal value typed into the combo box;
                            // otherwise the value is a column name to select from the list.
                            if(bindAtributo.TextoFixo)
                            {
                                cb.Text = bindAtributo.NomeColunaFonteDeDados;
                            }
                            else
                            {
                                cb.SelectedItem = bindAtributo.NomeColunaFonteDeDados;
                            }
                        }
                        spAtributosEspecificos.Children.Add(cb);
                        // Moves on to the next attribute, which here has the same effect as break.
                        continue;
                    case TipoDeDado.Hora:
                    case TipoDeDado.Data:
                    case TipoDeDado.DataHora:
                        var sp = AtributoUIHelper.CriarComboBoxAtributoDataHoraImportacao(atributoModelo, CamposArquivo);
                        // Every combo box in the date/time panel receives the same matching bind
                        // values.
                        foreach(ComboBox tb in sp.Children.OfType<ComboBox>().ToList())
                            foreach(var bindAtributo in BindObjetoImporter.BindAtributos.Where(atr => atr.NomeAtributo == atributoModelo.Nome).ToList())
                            {
                                if(bindAtributo.TextoFixo)
                                {
                                    tb.Text = bindAtributo.NomeColunaFonteDeDados;
                                }
                                else
                                {
                                    tb.SelectedItem = bindAtributo.NomeColunaFonteDeDados;
                                }
                                // Each existing bind is placed on the button Tag, so the configure
                                // button opens with the saved date/time format.
                                var bt = sp.Children.OfType<Button>().FirstOrDefault();
                                if(bt != null)
                                {
                                    bt.Tag = bindAtributo;
                                }
                            }
                        spAtributosEspecificos.Children.Add(sp);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the controls for the standard entity attributes that are both visible and
        /// editable into spAtributosPadrao. A Texto attribute gets no combo box: it only loads
        /// EtiquetaPersonalizada into the label editor.
        /// </summary>
        private void MontarCamposPadrao()
        {
            (BindObjetoImporter.ObjetoBoard as EntidadeVisual).Entidade.GetJAtributos();

            foreach(var atributoModelo in AtributoHelper.GetAtributosPadraoEntidade().Where(atr => atr.Visivel && atr.Editavel).ToList())
            {
                switch(atributoModelo.Tipo)
                {
                    case TipoDeDado.Texto:
                        // The editor is fully selected in every case, but its text is replaced
                        // only when a personalized label exists.
                        rtbComposicaoEtiqueta.SelectAll();
                        if(BindObjetoImporter.EtiquetaPersonalizada != null)
                        {
                            rtbComposicaoEtiqueta.Selection.Text = BindObjetoImporter.EtiquetaPersonalizada;
                        }
                        break;
                    case TipoDeDado.NumeroInteiro:
                    case TipoDeDado.NumeroLongo:
                    case TipoDeDado.Memorando:
                    case TipoDeDado.NumeroDecimal:
                    case TipoDeDado.Lista:
                    case TipoDeDado.ListaPadrao:
                    case TipoDeDado.Arquivo:
                    default:
                        var cb = AtributoUIHelper.CriarComboBoxAtributoImportacao(atributoModelo, CamposArquivo);
                        foreach(var bindAtributo in BindObjetoImporter.BindAtributos.Where(atr => atr.NomeAtributo == atributoModelo.Nome).ToList())
                        {
                            if(bindAtributo.TextoFixo)
                            {
                                cb.Text = bindAtributo.NomeColunaFonteDeDados;
                            }
                            else
                            {
                                cb.SelectedItem = bindAtributo.NomeColunaFonteDeDados;
                            }
                        }
                        // These combo boxes are later bound with atributoPadrao true by
                        // AtualizarBindsEntidade.
                        spAtributosPadrao.Children.Add(cb);
                        break;
                    case TipoDeDado.Hora:
                    case TipoDeDado.Data:
                    case TipoDeDado.DataHora:
                        var sp = AtributoUIHelper.CriarComboBoxAtributoDataHoraImportacao(atributoModelo, CamposArquivo);
                        foreach(ComboBox tb in sp.Children.OfType<ComboBox>().ToList())
                            foreach(var bindAtributo in BindObjetoImporter.BindAtributos.Where(atr => atr.NomeAtributo == atributoModelo.Nome).ToList())
                            {
                                if(bindAtributo.TextoFixo)
                                {
                                    tb.Text = bindAtributo.NomeColunaFonteDeDados;
                                }
                                else
                                {
                                    tb.SelectedItem = bindAtributo.NomeColunaFonteDeDados;
                                }
                            }
                        // Unlike the specific tab, binds are not put on the button's Tag here.
                        // Instead, a Tag already present on a date/time button is copied into
                        // BindAtributoImporter.
                        foreach(Button bt in sp.Children.OfType<Button>().ToList())
                        {
                            if(bt.Tag != null)
                            {
                                this.BindAtributoImporter = bt.Tag as BindAtributoImporter;
                            }
                        }
                        spAtributosPadrao.Children.Add(sp);
                        break;
                }
            }
        }

        /// <summary>
        /// Fills the highlight shape list and sets the color picker from the entity. The leading
        /// empty item stands for "no highlight", followed by eight shapes, each with a localized
        /// name and a resource image under the key "Destaque_&lt;Shape&gt;_cbb".
        /// </summary>
        private void CarregaVisuais()
        {
            var listaFormas = new ObservableCollection<DestaquesCBB>();

            var dcbb = new DestaquesCBB();
            listaFormas.Add(dcbb);

            var dcbbAlvo = new DestaquesCBB();
            dcbbAlvo.Nome = Lang.Label("Alvo");
            dcbbAlvo.destaque = DestaquesPadrao.Alvo;
            dcbbAlvo.Icone = Application.Current.Resources["Destaque_Alvo_cbb"] as ImageSource;
            listaFormas.Add(dcbbAlvo);

            var dcbbBrasao = new DestaquesCBB();
            dcbbBrasao.Nome = Lang.Label("Brasao");
            dcbbBrasao.destaque = DestaquesPadrao.Brasao;
            dcbbBrasao.Icone = Application.Current.Resources["Destaque_Brasao_cbb"] as ImageSource;
            listaFormas.Add(dcbbBrasao);

            var dcbbCirculo = new DestaquesCBB();
            dcbbCirculo.Nome = Lang.Label("Circulo");
            dcbbCirculo.destaque = DestaquesPadrao.Circulo;
            dcbbCirculo.Icone = Application.Current.Resources["Destaque_Circulo_cbb"] as ImageSource;
            listaFormas.Add(dcbbCirculo);

            var dcbbEngrenagem = new DestaquesCBB();
            dcbbEngrenagem.Nome = Lang.Label("Engrenagem");
            dcbbEngrenagem.destaque = DestaquesPadrao.Engrenagem;
            dcbbEngrenagem.Icone = Application.Current.Resources["Destaque_Engrenagem_cbb"] as ImageSource;
            listaFormas.Add(dcbbEngrenagem);

            var dcbbEscudo = new DestaquesCBB();
            dcbbEscudo.Nome = Lang.Label("Escudo");
            dcbbEscudo.destaque = DestaquesPadrao.Escudo;
            dcbbEscudo.Icone = Application.Current.Resources["Destaque_Escudo_cbb"] as ImageSource;
            listaFormas.Add(dcbbEscudo);

            var dcbbEstrela = new DestaquesCBB();
            dcbbEstrela.Nome = Lang.Label("Estrela");
            dcbbEstrela.destaque = DestaquesPadrao.Estrela;
            dcbbEstrela.Icone = Application.Current.Resources["Destaque_Estrela_cbb"] as ImageSource;
            listaFormas.Add(dcbbEstrela);

            var dcbbPoligono = new DestaquesCBB();
            dcbbPoligono.Nome = Lang.Label("Poligono");
            dcbbPoligono.destaque = DestaquesPadrao.Poligono;
            dcbbPoligono.Icone = Application.Current.Resources["Destaque_Poligono_cbb"] as ImageSource;
            listaFormas.Add(dcbbPoligono);

            var dcbbQuadrado = new DestaquesCBB();
            dcbbQuadrado.Nome = Lang.Label("Quadrado");
            dcbbQuadrado.destaque = DestaquesPadrao.Quadrado;
            dcbbQuadrado.Icone = Application.Current.Resources["Destaque_Quadrado_cbb"] as ImageSource;
            listaFormas.Add(dcbbQuadrado);

            // ItemsSource is cleared before the new collection is assigned.
            cbFormasDestaques.ItemsSource = null;
            cbFormasDestaques.ItemsSource = listaFormas;
            // Defaults to the empty "no highlight" item.
            cbFormasDestaques.SelectedIndex = 0;
            if(((EntidadeVisual)BindObjetoImporter.ObjetoBoard).Destacado)
            {
                // Picks the shape whose enum name equals NomeDestaque without its "Destaque_"
                // prefix, so "Destaque_Estrela" selects the Estrela item. First throws when
                // nothing matches, and the constructor's catch shows that error.
                cbFormasDestaques.SelectedItem = ((ObservableCollection<DestaquesCBB>)cbFormasDestaques.ItemsSource).First(forma => forma.destaque.ToString() == ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).NomeDestaque.Replace("Destaque_", ""));
                // One picker serves two uses: it starts with the highlight color when the entity
                // is highlighted and with the icon color otherwise.
                cppCor.SelectedBrush = ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).CorDestaque;
            }
            else
            {
                cppCor.SelectedBrush = ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).CorIcone;
            }
        }

        /// <summary>
        /// Refills the draggable field list from the given dictionary, with the attribute name as
        /// each Label's Name and the display name as its Content.
        /// </summary>
        public void PreencherCamposEtiqueta(Dictionary<string, string> campos)
        {
            listaDeCampos.Items.Clear();
            foreach(var campo in campos)
            {
                Label item = new Label();
                item.FontSize = 11;
                item.FontFamily = new FontFamily("Roboto");
                item.Padding = new Thickness(0);
                item.Name = campo.Key;
                item.Content = campo.Value;
                item.MinWidth = 145;
                // These handlers implement dragging a field label into the label editor.
                item.MouseDown += label_MouseDown;
                item.MouseUp += label_MouseUp;
                item.MouseMove += label_MouseMove;
                listaDeCampos.Items.Add(item);
            }
        }

        /// <summary>
        /// Maps attribute name to display name for the visible attributes of EntidadeModelo. Two
        /// attributes with the same Nome make Dictionary.Add throw.
        /// </summary>
        public Dictionary<string, string> ListarCamposVisiveis()
        {
            var camposVisiveis = new Dictionary<string, string>();
            foreach(var atr in EntidadeModelo.Atributos.Where(atr => atr.Visivel))
            {
                camposVisiveis.Add(atr.Nome, atr.NomeExibicao);
            }
            return camposVisiveis;
        }

        /// <summary>
        /// A personalized label takes priority over the model's default template. If both are null
        /// or empty, the editor keeps its current text.
        /// </summary>
        public void PreencherTextoFormatacaoEtiquetas()
        {
            if(!string.IsNullOrEmpty(BindObjetoImporter.EtiquetaPersonalizada))
            {
                rtbComposicaoEtiqueta.SelectAll();
                rtbComposicaoEtiqueta.Selection.Text = BindObjetoImporter.EtiquetaPersonalizada;

                return;
            }

            if(!string.IsNullOrEmpty(EntidadeModelo.EtiquetaPadrao))
            {
                rtbComposicaoEtiqueta.SelectAll();
                rtbComposicaoEtiqueta.Selection.Text = EntidadeModelo.EtiquetaPadrao;
            }
        }

        /// <summary>
        /// Turns one combo box into a new bind and returns (success, display name). An empty combo
        /// box gives (true, "") and creates no bind. A date/time config not set by the user gives
        /// (false, display name), also with no bind.
        /// </summary>
        private (bool, string) PreencherBindAtributo(ComboBox cbAtributo, bool atributoPadrao, BindAtributoImporter bindConfigDataHora = null)
        {
            if(cbAtributo.SelectedItem == null && string.IsNullOrEmpty(cbAtributo.Text))
            {
                return (true, "");
            }

            if(bindConfigDataHora != null && !bindConfigDataHora.DataHoraConfiguradaPeloUsuario)
            {
                return (false, ((AtributoModelo)cbAtributo.Tag).NomeExibicao);
            }

            // The new bind is added to the list before its fields are filled; later assignments
            // change that same object.
            this.BindAtributoImporter = new BindAtributoImporter();
            this.BindAtributoImporter.NomeAtributo = ((AtributoModelo)cbAtributo.Tag).Nome;
            this.BindAtributoImporter.Padrao = atributoPadrao;
            BindObjetoImporter.BindAtributos.Add(BindAtributoImporter);

            // A selected column takes precedence over typed text. Selecting "CPF" gives TextoFixo
            // false with column "CPF"; no selection with typed text "Brasil" gives TextoFixo true
            // with the fixed value "Brasil".
            if(cbAtributo.SelectedItem != null)
            {
                this.BindAtributoImporter.TextoFixo = false;
                this.BindAtributoImporter.NomeColunaFonteDeDados = cbAtributo.SelectedItem.ToString();
            }
            else if(!string.IsNullOrEmpty(cbAtributo.Text))
            {
                this.BindAtributoImporter.TextoFixo = true;
                this.BindAtributoImporter.NomeColunaFonteDeDados = cbAtributo.Text;
            }

            if(bindConfigDataHora != null)
            {
                // Copies every date/time parsing setting from the configured bind onto the new
                // one.
                this.BindAtributoImporter.DataHoraConfiguradaPeloUsuario = bindConfigDataHora.DataHoraConfiguradaPeloUsuario;
                this.BindAtributoImporter.PossuiData = bindConfigDataHora.PossuiData;
                this.BindAtributoImporter.PossuiHora = bindConfigDataHora.PossuiHora;
                this.BindAtributoImporter.SeparadorDataHora = bindConfigDataHora.SeparadorDataHora;
                this.BindAtributoImporter.FormatoDataSelecionada = bindConfigDataHora.FormatoDataSelecionada;
                this.BindAtributoImporter.SeparadorData = bindConfigDataHora.SeparadorData;
                this.BindAtributoImporter.Ano4Digitos = bindConfigDataHora.Ano4Digitos;
                this.BindAtributoImporter.DiaComZero = bindConfigDataHora.DiaComZero;
                this.BindAtributoImporter.MesComZero = bindConfigDataHora.MesComZero;
                this.BindAtributoImporter.FormatoHoraSelecionada = bindConfigDataHora.FormatoHoraSelecionada;
                this.BindAtributoImporter.SeparadorHora = bindConfigDataHora.SeparadorHora;
                this.BindAtributoImporter.AMPM = bindConfigDataHora.AMPM;
                this.BindAtributoImporter.Hora24 = bindConfigDataHora.Hora24;
                this.BindAtributoImporter.HoraComZero = bindConfigDataHora.HoraComZero;
                this.BindAtributoImporter.OrdemDataHora = bindConfigDataHora.OrdemDataHora;
                this.BindAtributoImporter.FormatoDataHora = bindConfigDataHora.FormatoDataHora;
                this.BindAtributoImporter.FormatoData = bindConfigDataHora.FormatoData;
                this.BindAtributoImporter.FormatoHora = bindConfigDataHora.FormatoHora;
            }

            return (true, "");
        }

        /// <summary>
        /// Rebuilds BindAtributos from the specific panel, then the standard panel, and then writes
        /// label, highlight, color and icon onto the entity. Returns false, with the earlier binds
        /// restored, when a date/time attribute is not configured.
        /// </summary>
        private bool AtualizarBindsEntidade()
        {
            // The entity's attributes are read before any change and written back at the end
            // through SetJAtributos.
            var jAtributosEntidade = ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).Entidade.GetJAtributos();

            // Snapshot used to restore the list if a date/time panel fails part-way, after binds
            // from earlier cells have already been added.
            var bindsAnteriores = BindObjetoImporter.BindAtributos.ToList();
            BindObjetoImporter.BindAtributos.Clear();

            //campos especificos            
            foreach(var cell in spAtributosEspecificos.Children)
            {
                switch(cell)
                {
                    case ComboBox:
                        // The result is ignored because only the date/time path can return false.
                        PreencherBindAtributo((ComboBox)cell, false);
                        break;
                    case StackPanel:
                        var cb = ((StackPanel)cell).Children.OfType<ComboBox>().FirstOrDefault();
                        var btn = ((StackPanel)cell).Children.OfType<Button>().FirstOrDefault();
                        // The date/time button's Tag carries the user's date/time settings; when
                        // it is set but DataHoraConfiguradaPeloUsuario is false, the whole update
                        // stops here with a warning, and the earlier binds are put back.
                        var (tudoOk, bindName) = PreencherBindAtributo(cb, false, btn.Tag as BindAtributoImporter);

                        if(!tudoOk)
                        {
                            BindObjetoImporter.BindAtributos.Clear();
                            foreach(var bind in bindsAnteriores)
                                BindObjetoImporter.BindAtributos.Add(bind);
                            CbMessageBox.Show(Lang.Message("A_configuracao_de_Data_Hora_do_atributo_p0_nao_foi_realizada", bindName), MessageBoxImagem.Aviso);
                            return false;
                        }
                        break;

                }
            }

            //campos padroes            
            foreach(var cell in spAtributosPadrao.Children)
            {
                switch(cell)
                {
                    // Plain standard attributes are stored with Padrao true.
                    case ComboBox:
                        PreencherBindAtributo((ComboBox)cell, true);
                        break;
                    case StackPanel:
                        var cb = ((StackPanel)cell).Children.OfType<ComboBox>().FirstOrDefault();
                        var btn = ((StackPanel)cell).Children.OfType<Button>().FirstOrDefault();
                        // The date/time fields of the standard tab are passed with atributoPadrao
                        // true, like the plain combo boxes of this tab, so their binds are
                        // stored with Padrao true.
                        var (tudoOk, bindName) = PreencherBindAtributo(cb, true, btn.Tag as BindAtributoImporter);

                        if(!tudoOk)
                        {
                            BindObjetoImporter.BindAtributos.Clear();
                            foreach(var bind in bindsAnteriores)
                                BindObjetoImporter.BindAtributos.Add(bind);
                            CbMessageBox.Show(Lang.Message("A_configuracao_de_Data_Hora_do_atributo_p0_nao_foi_realizada", bindName), MessageBoxImagem.Aviso);
                            return false;
                        }
                        break;

                }
            }

            //configuracoes visuais
            rtbComposicaoEtiqueta.SelectAll();
            // Collects visual properties; they are stored on the entity only if at least one key
            // is set.
            var jParameters = new JObject();
            // Trailing line breaks are trimmed before comparing with the model's default template.
            // For example, editor text "{Nome}\r\n" against default "{Nome}" counts as equal, so
            // no personalized label is kept; otherwise the untrimmed text is stored.
            if(rtbComposicaoEtiqueta.Selection.Text.TrimEnd('\r', '\n') != ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).Entidade.EntidadeModelo.EtiquetaPadrao)
            {
                this.BindObjetoImporter.EtiquetaPersonalizada = rtbComposicaoEtiqueta.Selection.Text;
            }
            else
            {
                this.BindObjetoImporter.EtiquetaPersonalizada = null;
            }

            ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).Entidade.EtiquetaPersonalizada = ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).Entidade.EntidadeModelo.NomeExibicao;

            // Any index above 0 is a real shape, since index 0 is the empty "no highlight" item.
            if(cbFormasDestaques.SelectedIndex > 0)
            {
                ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).Destacado = true;
                ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).NomeDestaque = "Destaque_" + ((DestaquesCBB)cbFormasDestaques.SelectedItem).destaque.ToString();
                ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).CorDestaque = cppCor.SelectedBrush;

                // The stored name uses the same "Destaque_" prefix that CarregaVisuais strips when
                // it reselects the shape.
                jParameters["NomeDestaque"] = "Destaque_" + ((DestaquesCBB)cbFormasDestaques.SelectedItem).destaque.ToString();
                jParameters["CorDestaque"] = ImagemHelper.GetHexadecimal(cppCor.SelectedBrush);
            }
            else
            {
                ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).Destacado = false;
                ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).NomeDestaque = null;
                ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).CorDestaque = null;
            }

            ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).CorIcone = cppCor.SelectedBrush;
            // Assumes the preview Tag is set; a null Tag throws here, and btnConfirmar_Click's
            // catch shows the message.
            var icone = imgIconeAtual.Tag.ToString();
            // The icon and its style are written only when the name differs from the entity's
            // current icon.
            if(((EntidadeVisual)BindObjetoImporter.ObjetoBoard).Entidade.Icone != icone)
            {
                this.BindObjetoImporter.Icone = icone;
                ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).Entidade.Icone = icone;

                if(icone.Contains("_3D."))
                {
                    ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).EstiloDeIcone = global::_solrezo.Caseboard.Entities.EstiloIcone.Perspectiva;
                }
                else if(icone.Contains("_2D."))
                {
                    ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).EstiloDeIcone = global::_solrezo.Caseboard.Entities.EstiloIcone.Plano;
                }
                else if(icone.Contains("_Mono."))
                {
                    ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).EstiloDeIcone = global::_solrezo.Caseboard.Entities.EstiloIcone.Monocromatico;
                }
                else if(icone.Contains("_Line."))
                {
                    ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).EstiloDeIcone = global::_solrezo.Caseboard.Entities.EstiloIcone.Outline;
                }
            }
            // Monochrome and outline icons also store the picker color under CorDestaque, even
            // without a highlight. For example, an outline icon with no shape gives jParameters
            // containing CorDestaque alone.
            if(((EntidadeVisual)BindObjetoImporter.ObjetoBoard).EstiloDeIcone == global::_solrezo.Caseboard.Entities.EstiloIcone.Monocromatico || ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).EstiloDeIcone == global::_solrezo.Caseboard.Entities.EstiloIcone.Outline)
            {
                jParameters["CorDestaque"] = ImagemHelper.GetHexadecimal(cppCor.SelectedBrush);
            }

            // With no highlight and a perspective or flat style, jParameters stays empty and the
            // entity's previous visual properties are left as they were.
            if(jParameters.Properties().Any())
            {
                ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).Entidade.JPropriedadesVisuais = jParameters;
            }

            //salvar no bind
            ((EntidadeVisual)BindObjetoImporter.ObjetoBoard).Entidade.SetJAtributos(jAtributosEntidade, true);

            // Reached only when every date/time panel passed its check.
            return true;
        }
        #endregion

        /// <summary>
        /// Returns the plain text of the whole label editor, from the start of the document to its
        /// end.
        /// </summary>
        public string RetornarTextoFormatacaoEtiquetas()
        {
            TextRange textRange = new TextRange(rtbComposicaoEtiqueta.Document.ContentStart, rtbComposicaoEtiqueta.Document.ContentEnd);
            return textRange.Text;
        }
    }
}
