/*
 * Builds WPF input controls for the attributes of an Entidade or Ligacao, fills them from the
 * object's JSON attributes, and writes the edited values back. Each control, or one of the
 * children of a composite Grid, carries its AtributoModelo in Tag, and that Tag is how the reading
 * and writing methods find out which attribute a control belongs to. The usual order is to create
 * the fields with PreencherTelaComCamposDaEntidadeLigacao, load values with
 * PreencherCamposDeEntidadeLigacaoNaUI, and save with InserirAtributosNoObjeto. File, face photo
 * and fingerprint fields keep their loaded object in the Grid's Tag, set by button and
 * context-menu handlers. A second group of factories builds editable combo boxes that map
 * attributes to source columns on import screens.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using MetadataExtractor;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Stateless static helpers apart from the BindAtributoImporter property; every control it
    /// builds takes its style and brushes from Application.Current.Resources, so a running WPF
    /// application with those resource keys is needed.
    /// </summary>
    public class AtributoUIHelper
    {
        /// <summary>
        /// Static holder of a BindAtributoImporter; being static, a single value is shared by every
        /// caller in the process.
        /// </summary>
        public static BindAtributoImporter BindAtributoImporter { get; set; }
        /// <summary>
        /// Rebuilds the attribute form for an object: first its model-specific attributes, then the
        /// standard ones, which go to stkPadrao when one is given and otherwise are appended under
        /// the specific ones in stkEspecificos.
        /// </summary>
        internal static void PreencherTelaComCamposDaEntidadeLigacao(Objeto objeto, StackPanel stkEspecificos, StackPanel? stkPadrao = null)
        {
            // Any object that is not an Entidade is cast to Ligacao, so objeto must be one of the
            // two or the cast throws.
            List<AtributoModelo> atributos = objeto is Entidade ? ((Entidade)objeto).EntidadeModelo.Atributos : ((Ligacao)objeto).LigacaoModelo.Atributos;
            List<AtributoModelo> atributosPadrao = objeto is Entidade ? AtributoHelper.GetAtributosPadraoEntidade(true, true) : AtributoHelper.GetAtributosPadraoLigacao(true, true);
            // Only stkEspecificos is cleared here; it is emptied so a second call does not
            // duplicate fields.
            stkEspecificos.Children.Clear();
            foreach (AtributoModelo atributoModelo in atributos)
            {
                // The factory may return a Grid, TextBox, ComboBox or CheckBox depending on the
                // attribute type; the "as UIElement" keeps the Children.Add call typed.
                stkEspecificos.Children.Add(CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement);
            }

            foreach (AtributoModelo atributoModelo in atributosPadrao)
            {
                // With no separate standard panel, the standard fields share stkEspecificos and
                // therefore also receive the margin override applied below.
                if (stkPadrao is null)
                {
                    stkEspecificos.Children.Add(CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement);
                }
                else
                {
                    stkPadrao.Children.Add(CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement);
                }
            }

            // Overrides the 20,0,20,10 margin set by the factories with 20,0,40,10 for every child
            // of stkEspecificos, but not for the children of stkPadrao.
            foreach (object? campoElemento in stkEspecificos.Children)
            {
                ((FrameworkElement)campoElemento).Margin = new Thickness(20, 0, 40, 10);
            }

            // Forcing layout first lets the first field accept focus in the same call, before the
            // panel has been rendered.
            stkEspecificos.UpdateLayout();
            ((stkEspecificos.Children.OfType<UIElement>()).FirstOrDefault())?.Focus();
        }
        /// <summary>
        /// Loads the object's stored attribute values into controls already built by
        /// PreencherTelaComCamposDaEntidadeLigacao; the same JSON and parameter object serve both
        /// panels.
        /// </summary>
        internal static void PreencherCamposDeEntidadeLigacaoNaUI(Objeto objeto, StackPanel stkCampos, StackPanel? stkPadrao = null)
        {
            JObject jAtributos = objeto.GetJAtributos();
            // Values come back as unmasked strings so they can be compared to combo items and to
            // the "True" text the checkboxes expect.
            AtributoHelperGetParametros getParametros = new() { AplicarMascara = false, RetornarComoString = true };

            MontarStackPanelDeCampos(stkCampos, jAtributos, getParametros);

            if (stkPadrao != null)
                MontarStackPanelDeCampos(stkPadrao, jAtributos, getParametros);
        }

        /// <summary>
        /// Matches each child of the panel to its attribute through Tag and puts the stored value
        /// into it according to the control type; children with no attribute found are skipped.
        /// </summary>
        private static void MontarStackPanelDeCampos(StackPanel stkCampos, JObject jAtributos, AtributoHelperGetParametros getParametros)
        {
            foreach (FrameworkElement frameworkElement in stkCampos.Children.OfType<FrameworkElement>())
            {
                // Plain TextBox, ComboBox and CheckBox fields carry the AtributoModelo directly;
                // composite Grid fields leave their own Tag for the loaded file object, so this
                // yields null for them.
                AtributoModelo atributoModelo = frameworkElement.Tag as AtributoModelo;

                // Verificar se existe uma grid com os campos de campo anexo dentro
                if (atributoModelo == null)
                {
                    // Non-Grid children without an attribute, such as decorations, are skipped.
                    if (frameworkElement is not Grid) continue;
                    // A folder (Pasta) Grid tags its TextBox, while file, photo and fingerprint
                    // Grids tag only their add Button, so the TextBox is tried first and the
                    // Button second.
                    atributoModelo = ((frameworkElement as Grid).Children.OfType<TextBox>().FirstOrDefault()).Tag as AtributoModelo ?? ((frameworkElement as Grid).Children.OfType<Button>().FirstOrDefault()).Tag as AtributoModelo;
                }

                // getParametros is shared across all fields and both panels, so the attribute is
                // swapped in before every read.
                getParametros.AtributoModelo = atributoModelo;
                // The string form is read first for every field; for composite Grids it only
                // decides whether the field has a value at all.
                string valor = AtributoHelper.GetValorAtributo(jAtributos, getParametros).ToString();

                if (frameworkElement is TextBox)
                {
                    ((TextBox)frameworkElement).Text = valor;
                }
                else if (frameworkElement is ComboBox)
                {
                    ((ComboBox)frameworkElement).SelectedItem = valor;
                }
                else if (frameworkElement is CheckBox)
                {
                    // An empty stored value leaves the three-state checkbox indeterminate, which
                    // InserirAtributosNoObjeto later treats as not filled and skips.
                    if (string.IsNullOrEmpty(valor))
                    {
                        ((CheckBox)frameworkElement).IsChecked = null;
                    }
                    else
                    {
                        // Matches the text written by InserirAtributosNoObjeto, which stores
                        // bool.ToString(); for example a checked box is saved as "True" and
                        // reloads checked, while "False" or any other text reloads unchecked.
                        if (valor == "True")
                        {
                            ((CheckBox)frameworkElement).IsChecked = true;
                        }
                        else
                        {
                            ((CheckBox)frameworkElement).IsChecked = false;
                        }
                    }
                }
                else if (frameworkElement is Grid && !string.IsNullOrEmpty(valor))
                {
                    Grid grid = frameworkElement as Grid;

                    // The factories place the Border with the preview image at index 0 and the
                    // file-name TextBox at index 1; for a folder Grid index 0 is the TextBox, so
                    // image is null there and only the Pasta branch below uses the children.
                    Image image = (grid.Children[0] as Border)?.Child as Image;
                    TextBox txtArquivoCarregado = grid.Children[1] as TextBox;
                    // File-like types need the stored object itself, not its string form, so the
                    // shared parameters are switched for the second read.
                    getParametros.RetornarComoString = false;

                    // Each branch restores the same state the button handlers would leave: preview
                    // image, loaded object in the Grid's Tag, and file name shown in the TextBox.
                    switch (atributoModelo.Tipo)
                    {
                        case TipoDeDado.Arquivo:
                            // The Grid's Tag receives the Arquivo so InserirAtributosNoObjeto can
                            // serialize it back without reading the file again.
                            Arquivo arquivo = AtributoHelper.GetValorAtributo(jAtributos, getParametros) as Arquivo;
                            // Files show a generic icon picked by their extension rather than
                            // their content.
                            image.Source = ImagemHelper.FindIconForFilename(arquivo.Extensao, true);
                            grid.Tag = arquivo;
                            txtArquivoCarregado.Text = arquivo.NomeArquivo;
                            break;
                        case TipoDeDado.FotoIdentificacao:
                            // Photos show the cropped face returned by ReconhecimentoFacialHelper
                            // instead of the whole picture.
                            getParametros.RetornarComoString = false;
                            FotoFace foto = AtributoHelper.GetValorAtributo(jAtributos, getParametros) as FotoFace;
                            image.Source = ReconhecimentoFacialHelper.GetFaceRecortada(foto);
                            grid.Tag = foto;
                            txtArquivoCarregado.Text = foto.NomeArquivo;
                            break;
                        case TipoDeDado.Digital:
                            getParametros.RetornarComoString = false;
                            // Fingerprints display the image rendered by DigitalHelper from the
                            // Digital object.
                            Digital digital = AtributoHelper.GetValorAtributo(jAtributos, getParametros) as Digital;
                            image.Source = DigitalHelper.GetImagemDigital(digital);
                            grid.Tag = digital;
                            txtArquivoCarregado.Text = digital.NomeArquivo;
                            break;
                        // Folder fields hold only a path, so the string value read earlier goes
                        // straight into the TextBox at index 0.
                        case TipoDeDado.Pasta:
                            (grid.Children[0] as TextBox).Text = valor;
                            break;
                    }
                    // Restored so the next field, and the second panel, read strings again.
                    getParametros.RetornarComoString = true;
                }
            }
        }
        /// <summary>
        /// Writes every supported field in stkCampos into the object's JSON attributes and returns
        /// false when a required field is empty (with validation on) or when any step throws; true
        /// means all fields were processed.
        /// </summary>
        internal static bool InserirAtributosNoObjeto(Objeto objeto, StackPanel stkCampos, bool validarCampos = true)
        {
            // Any exception, including a failed cast or a null child lookup, is shown to the user
            // and turned into a false result instead of propagating.
            try
            {
                JObject jAtributos = objeto.GetJAtributos();
                // One parameter object is reused for every field; only AtributoModelo and
                // ValorAtributo change per field.
                AtributoHelperSetParametros setParametros = new()
                {
                    MascaraCustomizada = string.Empty,
                    GerarHash = false
                };

                // Fields are checked in panel order, so validation stops at the first required
                // empty field and everything set before it stays set in the JSON.
                foreach (object? campo in stkCampos.Children)
                {
                    if (campo is TextBox)
                    {
                        // The Tag set by the factories links the control to its attribute;
                        // controls without one are skipped just below.
                        setParametros.AtributoModelo = ((TextBox)campo).Tag as AtributoModelo;
                        setParametros.ValorAtributo = ((TextBox)campo).Text;

                        if (setParametros.AtributoModelo is null)
                        {
                            continue;
                        }

                        // With validarCampos false, an empty required field is still written as
                        // empty instead of blocking the save.
                        if (setParametros.AtributoModelo.Obrigatorio && string.IsNullOrEmpty(setParametros.ValorAtributo))
                        {
                            if (validarCampos)
                            {
                                // The error is shown and focus moved to the offending field before
                                // the method returns, so later fields are not read.
                                CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                                ((TextBox)campo).Focus();
                                return false;
                            }
                        }

                        AtributoHelper.SetValorAtributo(jAtributos, setParametros);
                    }
                    else if (campo is ComboBox)
                    {
                        setParametros.AtributoModelo = ((ComboBox)campo).Tag as AtributoModelo;
                        // Text is used rather than SelectedItem, so the value written is the text
                        // the combo displays.
                        setParametros.ValorAtributo = ((ComboBox)campo).Text;

                        if (setParametros.AtributoModelo is null)
                        {

                            continue;
                        }

                        if (setParametros.AtributoModelo.Obrigatorio && string.IsNullOrEmpty(setParametros.ValorAtributo))
                        {
                            if (validarCampos)
                            {
                                CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                                ((ComboBox)campo).Focus();
                                return false;
                            }
                        }

                        AtributoHelper.SetValorAtributo(jAtributos, setParametros);
                    }
                    else if (campo is CheckBox)
                    {
                        // An indeterminate checkbox means no answer was given, so nothing is
                        // written for it and the stored value is left as it was.
                        if (((CheckBox)campo).IsChecked != null)
                        {
                            setParametros.AtributoModelo = ((CheckBox)campo).Tag as AtributoModelo;
                            // IsChecked.ToString() yields "True" or "False", the two strings
                            // MontarStackPanelDeCampos recognises when reloading.
                            setParametros.ValorAtributo = ((CheckBox)campo).IsChecked == null ? null : ((CheckBox)campo).IsChecked.ToString();
                            if (setParametros.AtributoModelo is null)
                            {
                                continue;
                            }

                            // The check below only fails for an indeterminate box, which the outer
                            // condition has already excluded, so required checkboxes never block
                            // the save here.
                            if (setParametros.AtributoModelo.Obrigatorio)
                            {
                                if (((CheckBox)campo).IsChecked == null)
                                {
                                    if (validarCampos)
                                    {
                                        CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                                        ((TextBox)campo).Focus();
                                        return false;
                                    }
                                }
                            }

                            AtributoHelper.SetValorAtributo(jAtributos, setParametros);
                        }
                    }
                    else if (campo is Grid)
                    {
                        // Composite Grids come from the file, photo, fingerprint and folder
                        // factories.
                        Grid sp = campo as Grid;
                        if (sp is null)
                        {
                            continue;
                        }

                        // Every composite Grid created in this class has exactly one Button, so a
                        // Grid without one is not treated as an attribute field.
                        Button btnAdd = sp.Children.OfType<Button>().FirstOrDefault();
                        if (btnAdd is null)
                        {
                            continue;
                        }

                        setParametros.AtributoModelo = btnAdd.Tag as AtributoModelo;
                        // The first TextBox is the file-name box for file-like Grids and the path
                        // box for folder Grids.
                        TextBox txtArquivoCarregado = sp.Children.OfType<TextBox>().FirstOrDefault();
                        // Folder Grids tag their TextBox instead of the Button, so the attribute
                        // is taken from the TextBox when the Button carries none.
                        if (setParametros.AtributoModelo is null)
                        {
                            if (txtArquivoCarregado.Tag is null)
                                continue;

                            setParametros.AtributoModelo = txtArquivoCarregado.Tag as AtributoModelo;
                        }

                        // A required file-like field counts as empty when no name is shown, which
                        // is the state left by the remove menu item.
                        if (setParametros.AtributoModelo!.Obrigatorio && string.IsNullOrWhiteSpace(txtArquivoCarregado.Text))
                        {
                            if (validarCampos)
                            {
                                CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                                return false;
                            }
                        }

                        // A loaded Arquivo, FotoFace or Digital sits in the Grid's Tag and is
                        // written as a JSON string; an empty Tag falls back to the TextBox text,
                        // which for a folder is the chosen path.
                        if (sp.Tag is not null)
                        {
                            if (sp.Tag is Arquivo)
                            {
                                Arquivo arquivo = sp.Tag as Arquivo;
                                // The object is stamped as belonging to an entity before
                                // serialization, whatever the kind of objeto being edited.
                                arquivo.TipoObjeto = TipoObjeto.Entidade;
                                setParametros.ValorAtributo = arquivo.ToJObject(true).ToString();
                            }
                            else if (sp.Tag is FotoFace)
                            {
                                FotoFace foto = sp.Tag as FotoFace;
                                foto.TipoObjeto = TipoObjeto.Entidade;
                                setParametros.ValorAtributo = foto.ToJObject(true).ToString();
                            }
                            else if (sp.Tag is Digital)
                            {
                                Digital digital = sp.Tag as Digital;
                                digital.TipoObjeto = TipoObjeto.Entidade;
                                setParametros.ValorAtributo = digital.ToJObject().ToString();
                            }
                        }
                        else
                        {
                            // After the remove menu item has cleared the Tag and text, this branch
                            // writes an empty string for the field.
                            setParametros.ValorAtributo = txtArquivoCarregado.Text;
                        }

                        AtributoHelper.SetValorAtributo(jAtributos, setParametros);
                    }

                    // This block sits inside the loop, so the discriminator hash and the
                    // write-back to the object run once for each child of the panel; an empty
                    // panel leaves the object untouched.
                    bool isEntidade = objeto is Entidade;
                    AtributoHelperGetParametros mountParametros = new()
                    {
                        RetornarComoString = true,
                        NomeObjeto = isEntidade ? ((Entidade)(object)objeto).EntidadeModelo.Nome : ((Ligacao)(object)objeto).LigacaoModelo.Nome,
                        AtributosDiscriminadores = isEntidade ? EntidadeHelper.GetAtributosDiscriminadores((Entidade)(object)objeto) : LigacaoHelper.GetAtributosDiscriminadores((Ligacao)(object)objeto)
                    };

                    // The hash is computed from the discriminator attributes of the object's
                    // model, using the values already placed in jAtributos.
                    AtributoHelper.SetHashDiscriminadores(jAtributos, mountParametros);

                    // The JSON is stored on the object with its hash refreshed, so changes reach
                    // the object only through this call.
                    objeto.SetJAtributos(jAtributos, atualizarHash: true);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                return false;
            }

            return true;
        }

        #region Criar UI para atributos de entidade e ligação
        /// <summary>
        /// Chooses the control for an attribute purely by its data type; any type not listed,
        /// including the numeric ones, gets a single-line TextBox, which installs its own input
        /// filters.
        /// </summary>
        public static object CriarCampoAtributo(AtributoModelo atributoModelo, TipoObjeto tipoObjeto)
        {
            switch (atributoModelo.Tipo)
            {
                case TipoDeDado.Texto:
                    return CriarTextBoxMultiLinhaAtributo(atributoModelo);
                case TipoDeDado.SimNao:
                    return CriarCheckBoxAtributo(atributoModelo);
                case TipoDeDado.Arquivo:
                    // File, photo and fingerprint fields start empty here; the null argument means
                    // no preloaded object.
                    return CriarStackPanelArquivo(atributoModelo, null, tipoObjeto);
                case TipoDeDado.FotoIdentificacao:
                    return CriarStackPanelFotoIdentificacao(atributoModelo, null, tipoObjeto);
                case TipoDeDado.Digital:
                    return CriarStackPanelDigital(atributoModelo, null, tipoObjeto);
                case TipoDeDado.Lista:
                case TipoDeDado.ListaPadrao:
                    return CriarComboBoxAtributo(atributoModelo);
                case TipoDeDado.Pasta:
                    return CriarTextBlockBotao(atributoModelo);
                default:
                    return CriarTextBoxAtributo(atributoModelo);
            }
        }
        /// <summary>
        /// Builds a folder field: a disabled TextBox that shows the path plus a "..." button that
        /// opens a folder picker.
        /// </summary>
        private static object CriarTextBlockBotao(AtributoModelo atributoModelo)
        {
            // The TextBox is disabled so the path can only come from the folder dialog; it carries
            // the AtributoModelo because the button is left untagged.
            TextBox txtValor = new()
            {
                Name = atributoModelo.Nome,
                Height = 45,
                Style = Application.Current.Resources["MDTextBox"] as Style,
                Margin = new Thickness(0, 0, 0, 10),
                Padding = new Thickness(0, 5, 25, 0),
                IsEnabled = false,
                Tag = atributoModelo
            };
            HintAssist.SetHint(txtValor, CriarIndicadoresDeObrigatorioEDiscriminador(atributoModelo));

            Button btnAdd = new();
            btnAdd.Content = new TextBlock() { Text = "...", Foreground = (Application.Current.Resources["AzulEscuroCaseboard"] as SolidColorBrush) };
            btnAdd.Click += BtnAtributo_Click;
            btnAdd.Style = Application.Current.Resources["MaterialDesignFlatButton"] as Style;
            btnAdd.Margin = new Thickness(5, 0, 0, 0);
            btnAdd.HorizontalAlignment = HorizontalAlignment.Right;

            Grid sp = new();
            // Child order matters: the TextBox must stay at index 0, where
            // MontarStackPanelDeCampos looks for it.
            sp.Children.Add(txtValor);
            sp.Children.Add(btnAdd);
            // In stkEspecificos this margin is later replaced by
            // PreencherTelaComCamposDaEntidadeLigacao.
            sp.Margin = new Thickness(20, 0, 20, 10);
            return sp;
        }
        /// <summary>
        /// Fills the sibling TextBox of the clicked button with the chosen folder path; cancelling
        /// the dialog leaves the previous path unchanged.
        /// </summary>
        private static void BtnAtributo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A Windows Forms dialog is used inside WPF, so the project needs the
                // System.Windows.Forms reference.
                System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
                if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    (((Grid)(sender as Button).Parent).Children.OfType<TextBox>().FirstOrDefault()).Text = folderDialog.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Builds the default single-line field; numeric types also get keystroke filters so only
        /// digits, one leading minus and, for decimals, one separator can be typed.
        /// </summary>
        public static TextBox CriarTextBoxAtributo(AtributoModelo atributoModelo)
        {
            TextBox txtValor = new()
            {
                Name = atributoModelo.Nome,
                Height = 45,
                Padding = new Thickness(3),
                Style = Application.Current.Resources["MDTextBox"] as Style,
                Margin = new Thickness(20, 0, 20, 10),
                IsEnabled = atributoModelo.Editavel,
                Tag = atributoModelo
            };

            // Tamanho of zero or less means no length limit; for example Tamanho 11 stops typing
            // at 11 characters.
            if (atributoModelo.Tamanho > 0)
            {
                txtValor.MaxLength = atributoModelo.Tamanho;
            }

            //Adicionar eventos basedo no tipo de atributo
            if (atributoModelo.Tipo == TipoDeDado.NumeroInteiro || atributoModelo.Tipo == TipoDeDado.NumeroLongo)
            {
                // Integer and long fields accept digits and a leading minus.
                txtValor.PreviewTextInput += tbValorInteiro_PreviewTextInput;
                txtValor.PreviewKeyDown += tbValor_PreviewKeyDown;
            }
            else if (atributoModelo.Tipo == TipoDeDado.NumeroDecimal || atributoModelo.Tipo == TipoDeDado.Valor)
            {
                // Decimal and currency fields also accept one '.' or ',' separator.
                txtValor.PreviewTextInput += tbValorDecimal_PreviewTextInput;
                txtValor.PreviewKeyDown += tbValor_PreviewKeyDown;
            }

            // The hint is a small panel with the display name and the required/discriminator icons
            // rather than plain text.
            HintAssist.SetHint(txtValor, CriarIndicadoresDeObrigatorioEDiscriminador(atributoModelo));

            return txtValor;
        }
        /// <summary>
        /// Builds a wrapping multi-line TextBox, 100 units high, aligned left so it sizes to its
        /// content, with a vertical scroll bar when the text overflows.
        /// </summary>
        public static TextBox CriarTextBlockAtributo(AtributoModelo atributoModelo)
        {
            TextBox txtValor = new()
            {
                TextWrapping = TextWrapping.Wrap,
                HorizontalAlignment = HorizontalAlignment.Left,
                Name = atributoModelo.Nome,
                Padding = new Thickness(3),
                Margin = new Thickness(20, 0, 20, 10),
                Style = Application.Current.Resources["MDTextBox"] as Style,
                IsEnabled = atributoModelo.Editavel,
                AcceptsReturn = true,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Height = 100,
                Tag = atributoModelo
            };

            HintAssist.SetHint(txtValor, CriarIndicadoresDeObrigatorioEDiscriminador(atributoModelo));
            return txtValor;
        }
        /// <summary>
        /// Builds a fixed-choice combo whose items are the values of the attribute's selection list
        /// in the current application model.
        /// </summary>
        public static ComboBox CriarComboBoxAtributo(AtributoModelo atributoModelo)
        {
            ComboBox cbEntidade = new()
            {
                Name = atributoModelo.Nome,
                Height = 45,
                Margin = new Thickness(20, 0, 20, 10),
                Style = Application.Current.Resources["MaterialDesignFloatingHintComboBox"] as Style,
                IsEnabled = atributoModelo.Editavel,
                Tag = atributoModelo,
                ItemsSource = ModeloHelper.GetValoresLista(App.Modelo, atributoModelo.ListaDeSelecao)
            };

            // Shares the wheel handler with the import combos.
            cbEntidade.PreviewMouseWheel += CbAtributo_PreviewMouseWheel;
            HintAssist.SetHint(cbEntidade, CriarIndicadoresDeObrigatorioEDiscriminador(atributoModelo));
            return cbEntidade;
        }
        /// <summary>
        /// Builds a three-state checkbox that starts indeterminate, so "not answered" is
        /// distinguishable from "No".
        /// </summary>
        public static CheckBox CriarCheckBoxAtributo(AtributoModelo atributoModelo)
        {
            CheckBox cbPolarizacao = new()
            {
                Name = atributoModelo.Nome,
                Height = 45,
                Margin = new Thickness(20, 0, 20, 10),
                Tag = atributoModelo,
                IsChecked = null,
                IsThreeState = true,
                Style = Application.Current.Resources["MaterialDesignCheckBox"] as Style,
                IsEnabled = atributoModelo.Editavel,
                Content = CriarIndicadoresDeObrigatorioEDiscriminador(atributoModelo)
            };
            return cbPolarizacao;
        }
        /// <summary>
        /// Builds the multi-line field used for long Texto attributes: stretches to the panel's
        /// width, wraps and accepts Enter.
        /// </summary>
        public static TextBox CriarTextBoxMultiLinhaAtributo(AtributoModelo atributoModelo)
        {
            TextBox txtValor = new()
            {
                Name = atributoModelo.Nome,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                TextWrapping = TextWrapping.Wrap,
                Padding = new Thickness(3),
                Margin = new Thickness(20, 0, 20, 10),
                Style = Application.Current.Resources["MDTextBox"] as Style,
                IsEnabled = atributoModelo.Editavel,
                AcceptsReturn = true,
                Height = 100,
                Tag = atributoModelo
            };
            HintAssist.SetHint(txtValor, CriarIndicadoresDeObrigatorioEDiscriminador(atributoModelo));
            return txtValor;
        }

        /// <summary>
        /// Builds a file field as a three-column Grid: icon preview, read-only file name and an add
        /// button, optionally preloaded from an existing Arquivo.
        /// </summary>
        public static Grid CriarStackPanelArquivo(AtributoModelo atributoModelo, Arquivo? arquivo, TipoObjeto tipoObjeto)
        {
            Grid sp = new()
            {
                Name = atributoModelo.Nome,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Thickness(20, 0, 20, 10),
            };

            // Three columns are created; the outer two are sized to content and the middle one
            // keeps the default star width so the name box takes the remaining space.
            for (int i = 0; i < 3; i++)
            {
                sp.ColumnDefinitions.Add(new ColumnDefinition());
            }

            sp.ColumnDefinitions[0].Width = GridLength.Auto;
            sp.ColumnDefinitions[2].Width = GridLength.Auto;

            Border br = new()
            {
                BorderBrush = Brushes.Black,
                BorderThickness = new Thickness(.4),
                Width = 40,
                Height = 40,
                VerticalAlignment = VerticalAlignment.Bottom
            };
            // The preview holds the context menu, so right-clicking the icon offers open and
            // remove for the file in this Grid.
            Image image = new()
            {
                Width = 38,
                Height = 38,
                ContextMenu = CriarMenuDeContextoArquivo(sp, tipoObjeto)
            };
            br.Child = image;
            Grid.SetColumn(br, 0);
            sp.Children.Add(br);

            // The name box is read-only and left untagged; the attribute is found through the
            // Button, and the box's text drives the required-field check.
            TextBox txtArquivoCarregado = new()
            {
                Height = 45,
                Padding = new Thickness(3),
                Margin = new Thickness(10, 0, 10, 0),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Style = Application.Current.Resources["MDTextBox"] as Style,
                IsReadOnly = true,
                AcceptsReturn = true
            };
            HintAssist.SetHint(txtArquivoCarregado, CriarIndicadoresDeObrigatorioEDiscriminador(atributoModelo));
            Grid.SetColumn(txtArquivoCarregado, 1);
            sp.Children.Add(txtArquivoCarregado);

            // The Button carries the AtributoModelo, which both the loader and the saver use to
            // identify a file field.
            Button btnArquivo = new()
            {
                Width = 25,
                Height = 25,
                Padding = new Thickness(0),
                VerticalAlignment = VerticalAlignment.Bottom,
                Tag = atributoModelo,
                Content = new PackIcon() { Kind = PackIconKind.Plus, Margin = new Thickness(0, 0, 0, -8), Foreground = (Application.Current.Resources["AzulEscuroCaseboard"] as SolidColorBrush) }
            };
            btnArquivo.Click += BtnArquivo_Click;
            Grid.SetColumn(btnArquivo, 2);
            sp.Children.Add(btnArquivo);

            // A preloaded Arquivo gets the same icon, Tag and name as a newly picked file.
            if (arquivo is not null)
            {
                image.Source = ImagemHelper.FindIconForFilename(arquivo.Extensao, true);
                sp.Tag = arquivo;
                txtArquivoCarregado.Text = arquivo.NomeArquivo;
            }

            return sp;
        }

        /// <summary>
        /// Builds a face photo field with the same three-column layout as the file field;
        /// eventoDefinirImagemExibicao is wired to the extra menu item shown only for entities.
        /// </summary>
        public static Grid CriarStackPanelFotoIdentificacao(AtributoModelo atributoModelo, FotoFace? fotoFace, TipoObjeto tipoObjeto, RoutedEventHandler? eventoDefinirImagemExibicao = null)
        {
            Grid sp = new()
            {
                Name = atributoModelo.Nome,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Thickness(20, 0, 20, 10),
            };
            for (int i = 0; i < 3; i++)
            {
                sp.ColumnDefinitions.Add(new ColumnDefinition());
            }

            sp.ColumnDefinitions[0].Width = GridLength.Auto;
            sp.ColumnDefinitions[2].Width = GridLength.Auto;

            Border br = new()
            {
                BorderBrush = Brushes.Black,
                BorderThickness = new Thickness(.4),
                Width = 40,
                Height = 40,
                VerticalAlignment = VerticalAlignment.Bottom
            };
            // Photos and fingerprints share one context menu builder, whose handlers tell the two
            // apart by the type stored in the Grid's Tag.
            Image image = new()
            {
                Width = 38,
                Height = 38,
                ContextMenu = CriarMenuDeContextoFotoFaceOuDigital(sp, tipoObjeto, eventoDefinirImagemExibicao)
            };
            br.Child = image;
            Grid.SetColumn(br, 0);
            sp.Children.Add(br);

            TextBox txtArquivoCarregado = new()
            {
                Height = 45,
                Padding = new Thickness(3),
                Margin = new Thickness(10, 0, 10, 0),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Style = Application.Current.Resources["MDTextBox"] as Style,
                IsReadOnly = true,
                AcceptsReturn = true
            };
            HintAssist.SetHint(txtArquivoCarregado, CriarIndicadoresDeObrigatorioEDiscriminador(atributoModelo));
            Grid.SetColumn(txtArquivoCarregado, 1);
            sp.Children.Add(txtArquivoCarregado);

            Button btnArquivo = new()
            {
                Width = 25,
                Height = 25,
                Padding = new Thickness(0),
                VerticalAlignment = VerticalAlignment.Bottom,
                Tag = atributoModelo,
                Content = new PackIcon() { Kind = PackIconKind.Plus, Margin = new Thickness(0, 0, 0, -8), Foreground = (Application.Current.Resources["AzulEscuroCaseboard"] as SolidColorBrush) }
            };
            // The add button runs face detection on the chosen image instead of storing the raw
            // file.
            btnArquivo.Click += BtnFoto_Click;
            Grid.SetColumn(btnArquivo, 2);
            sp.Children.Add(btnArquivo);

            // A preloaded FotoFace shows its cropped face, matching what the picker produces.
            if (fotoFace is not null)
            {
                image.Source = ReconhecimentoFacialHelper.GetFaceRecortada(fotoFace);
                sp.Tag = fotoFace;
                txtArquivoCarregado.Text = fotoFace.NomeArquivo;
            }

            return sp;
        }
        /// <summary>
        /// Builds a fingerprint field with the same layout and menu as the photo field; its add
        /// button extracts a Digital from the chosen image.
        /// </summary>
        public static Grid CriarStackPanelDigital(AtributoModelo atributoModelo, Digital? digital, TipoObjeto tipoObjeto, RoutedEventHandler? eventoDefinirImagemExibicao = null)
        {
            Grid sp = new()
            {
                Name = atributoModelo.Nome,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Thickness(20, 0, 20, 10),
            };
            for (int i = 0; i < 3; i++)
            {
                sp.ColumnDefinitions.Add(new ColumnDefinition());
            }

            sp.ColumnDefinitions[0].Width = GridLength.Auto;
            sp.ColumnDefinitions[2].Width = GridLength.Auto;

            Border br = new()
            {
                BorderBrush = Brushes.Black,
                BorderThickness = new Thickness(.4),
                Width = 40,
                Height = 40,
                VerticalAlignment = VerticalAlignment.Bottom
            };
            Image image = new()
            {
                Width = 38,
                Height = 38,
                ContextMenu = CriarMenuDeContextoFotoFaceOuDigital(sp, tipoObjeto, eventoDefinirImagemExibicao)
            };
            br.Child = image;
            Grid.SetColumn(br, 0);
            sp.Children.Add(br);

            TextBox txtArquivoCarregado = new()
            {
                Height = 45,
                Padding = new Thickness(3),
                Margin = new Thickness(10, 0, 10, 0),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Style = Application.Current.Resources["MDTextBox"] as Style,
                IsReadOnly = true,
                AcceptsReturn = true
            };
            HintAssist.SetHint(txtArquivoCarregado, CriarIndicadoresDeObrigatorioEDiscriminador(atributoModelo));
            Grid.SetColumn(txtArquivoCarregado, 1);
            sp.Children.Add(txtArquivoCarregado);

            Button btnArquivo = new()
            {
                Width = 25,
                Height = 25,
                Padding = new Thickness(0),
                VerticalAlignment = VerticalAlignment.Bottom,
                Tag = atributoModelo,
                Content = new PackIcon() { Kind = PackIconKind.Plus, Margin = new Thickness(0, 0, 0, -8), Foreground = (Application.Current.Resources["AzulEscuroCaseboard"] as SolidColorBrush) }
            };
            btnArquivo.Click += BtnDigital_Click;
            Grid.SetColumn(btnArquivo, 2);
            sp.Children.Add(btnArquivo);

            if (digital is not null)
            {
                image.Source = DigitalHelper.GetImagemDigital(digital);
                sp.Tag = digital;
                txtArquivoCarregado.Text = digital.NomeArquivo;
            }

            return sp;
        }

        /// <summary>
        /// Menu for photo and fingerprint previews; every item receives the owning Grid, which the
        /// handlers read back from the MenuItem's Tag.
        /// </summary>
        private static ContextMenu CriarMenuDeContextoFotoFaceOuDigital(Grid spFoto, TipoObjeto tipoObjeto, RoutedEventHandler? eventoDefinirImagemExibicao = null)
        {
            ContextMenu contextMenu = ContextMenuHelper.CriarMenuDeContexto();
            ContextMenuHelper.CriarItem(Lang.Label("Abrir"), contextMenu, "Abrir", MiAbrirFotoFace_Click, spFoto);
            ContextMenuHelper.CriarItem(Lang.Label("Remover"), contextMenu, "Entidade_Excluir_Selecionados", MiRemoverFotoFace_Click, spFoto);
            // The display-image item exists only for entities and calls whatever handler the
            // caller passed, which may be null.
            if (tipoObjeto == TipoObjeto.Entidade)
            {
                ContextMenuHelper.CriarItem(Lang.Label("Definir_como_imagem_de_exibicao"), contextMenu, "EntidadeAzul", eventoDefinirImagemExibicao, spFoto);
            }

            return contextMenu;
        }
        /// <summary>
        /// Opens the stored image with the shell's default program, using the original file when it
        /// still exists and otherwise a temporary copy written from the stored bytes.
        /// </summary>
        private static void MiAbrirFotoFace_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Grid spFoto = (sender as MenuItem).Tag as Grid;
                if (spFoto is null)
                {
                    return;
                }

                // An empty field has nothing to open, so the click is ignored.
                if (spFoto.Tag is null)
                {
                    return;
                }

                string caminhoArquivo = string.Empty;
                // Any Tag that is not a FotoFace is treated as a Digital, the only other object
                // these menus are attached to.
                if (spFoto.Tag is FotoFace)
                {
                    caminhoArquivo = (spFoto.Tag as FotoFace).CaminhoCompletoArquivo;
                }
                else
                {
                    caminhoArquivo = (spFoto.Tag as Digital).CaminhoCompletoArquivo;
                }

                if (File.Exists(caminhoArquivo))
                {
                    Process.Start(new ProcessStartInfo(caminhoArquivo) { UseShellExecute = true });
                }
                else
                {
                    // The temporary copy is given a .jpg extension so the shell picks an image
                    // viewer, whatever the stored format.
                    string caminhoTemporario = Path.ChangeExtension(Path.GetTempFileName(), "jpg");
                    File.WriteAllBytes(caminhoTemporario, spFoto.Tag is FotoFace ? ((FotoFace)spFoto.Tag).Imagem : ((Digital)spFoto.Tag).Imagem);
                    Process.Start(new ProcessStartInfo(caminhoTemporario) { UseShellExecute = true });
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Empties a photo or fingerprint field by clearing the stored object, preview and file
        /// name; if any expected child is missing the field is left as it is.
        /// </summary>
        private static void MiRemoverFotoFace_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Grid spFoto = (sender as MenuItem).Tag as Grid;
                if (spFoto is null)
                {
                    return;
                }

                Border border = spFoto.Children.OfType<Border>().FirstOrDefault();
                if (border is null)
                {
                    return;
                }

                Image image = border.Child as Image;
                if (image is null)
                {
                    return;
                }

                TextBox tbNomeArquivo = spFoto.Children.OfType<TextBox>().FirstOrDefault();
                if (tbNomeArquivo is null)
                {
                    return;
                }

                // With the Tag cleared, the next save writes the empty TextBox text for this
                // attribute instead of a serialized object.
                spFoto.Tag = null;
                image.Source = null;
                tbNomeArquivo.Text = "";
                tbNomeArquivo.Tag = null;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Menu for file previews, with remove listed before open.
        /// </summary>
        private static ContextMenu CriarMenuDeContextoArquivo(Grid spFoto, TipoObjeto tipoObjeto)
        {
            ContextMenu contextMenu = ContextMenuHelper.CriarMenuDeContexto();
            ContextMenuHelper.CriarItem(Lang.Label("Remover"), contextMenu, "Entidade_Excluir_Selecionados", MiRemoverArquivo_Click, spFoto);
            ContextMenuHelper.CriarItem(Lang.Label("Abrir"), contextMenu, "Abrir", MiAbrirArquivo_Click, spFoto);

            return contextMenu;
        }
        /// <summary>
        /// Same clearing steps as for photos, applied to a file field.
        /// </summary>
        private static void MiRemoverArquivo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Grid spArquivo = (sender as MenuItem).Tag as Grid;
                if (spArquivo is null)
                {
                    return;
                }

                Border border = spArquivo.Children.OfType<Border>().FirstOrDefault();
                if (border is null)
                {
                    return;
                }

                Image image = border.Child as Image;
                if (image is null)
                {
                    return;
                }

                TextBox tbNomeArquivo = spArquivo.Children.OfType<TextBox>().FirstOrDefault();
                if (tbNomeArquivo is null)
                {
                    return;
                }

                spArquivo.Tag = null;
                image.Source = null;
                tbNomeArquivo.Text = "";
                tbNomeArquivo.Tag = null;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Opens the stored file with the shell, writing its bytes to the temp folder under its own
        /// name when the original path no longer exists.
        /// </summary>
        private static void MiAbrirArquivo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Grid spArquivo = (sender as MenuItem).Tag as Grid;
                if (spArquivo is null)
                {
                    return;
                }

                // The menu is attached only to file Grids, so the Tag is expected to be an
                // Arquivo; an empty field makes the property access below throw, and the catch
                // shows the message.
                Arquivo arquivo = spArquivo.Tag as Arquivo;

                string caminhoArquivo = "";
                if (File.Exists(arquivo.NomeArquivoCompleto))
                {
                    caminhoArquivo = arquivo.NomeArquivoCompleto;
                }
                else
                {
                    string caminho = Path.GetTempPath() + "\\" + arquivo.NomeArquivo;
                    File.WriteAllBytes(caminho, arquivo.Binario);
                    caminhoArquivo = caminho;
                }
                Process.Start(new ProcessStartInfo()
                {
                    FileName = caminhoArquivo,
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Lets the user pick any file, reads it fully into memory and stores it as the Grid's
        /// Arquivo with an icon matching its extension.
        /// </summary>
        private static void BtnArquivo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The button's direct parent is the field Grid built by CriarStackPanelArquivo,
                // which also holds the Border and TextBox looked up below.
                Grid sp = (sender as Button).Parent as Grid;
                if (sp is null)
                {
                    return;
                }

                Border border = sp.Children.OfType<Border>().FirstOrDefault();
                if (border is null)
                {
                    return;
                }

                Image image = border.Child as Image;
                if (image is null)
                {
                    return;
                }

                TextBox tbNomeArquivo = sp.Children.OfType<TextBox>().FirstOrDefault();
                if (tbNomeArquivo is null)
                {
                    return;
                }

                System.Windows.Forms.OpenFileDialog dialog = new()
                {
                    Multiselect = false
                };

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The whole file is loaded into Binario now, so the saved attribute keeps the
                    // content even if the original is later moved or deleted.
                    FileInfo fileInfo = new(dialog.FileName);
                    Arquivo arquivo = new()
                    {
                        NomeArquivoCompleto = fileInfo.FullName,
                        NomeArquivo = fileInfo.Name,
                        Extensao = fileInfo.Extension,
                        Binario = File.ReadAllBytes(fileInfo.FullName),
                    };

                    // The source is cleared before the new icon is set so the preview always
                    // refreshes.
                    image.Source = null;
                    image.Source = ImagemHelper.FindIconForFilename(fileInfo.Extension, true);
                    sp.Tag = arquivo;
                    tbNomeArquivo.Text = fileInfo.Name;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Lets the user pick an image, runs face detection on it and keeps the first face found as
        /// the field's FotoFace.
        /// </summary>
        private static void BtnFoto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Grid sp = (sender as Button).Parent as Grid;
                if (sp is null)
                {
                    return;
                }

                Border border = sp.Children.OfType<Border>().FirstOrDefault();
                if (border is null)
                {
                    return;
                }

                Image image = border.Child as Image;
                if (image is null)
                {
                    return;
                }

                TextBox tbNomeArquivo = sp.Children.OfType<TextBox>().FirstOrDefault();
                if (tbNomeArquivo is null)
                {
                    return;
                }

                System.Windows.Forms.OpenFileDialog dialog = new()
                {
                    Filter = Lang.Label("Arquivos_de_Imagem") + "|*.jpg; *.jpeg; *.gif; *.tif; *.tiff; *.png; *.bmp",
                    DefaultExt = ".jpg",
                    Multiselect = false
                };

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    FileInfo fileInfo = new(dialog.FileName);

                    // The detection call's extra arguments are passed as fixed values; its result
                    // is a list of faces found in the picture.
                    List<FotoFace> lstFaces = ReconhecimentoFacialHelper.GetFacesDaImagem(fileInfo, 0, false);
                    // With no face the user is warned and the preview and name are cleared instead
                    // of storing a photo without a face.
                    if (!lstFaces.Any())
                    {
                        CbMessageBox.Show(Lang.Message("Nao_foram_encontradas_faces_na_imagem"), Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        image.Source = null;
                        tbNomeArquivo.Text = "";
                        return;
                    }

                    // Only the first detected face is kept; the original name and full path are
                    // copied onto it so the open menu item can find the file later.
                    lstFaces[0].NomeArquivo = fileInfo.Name;
                    lstFaces[0].CaminhoCompletoArquivo = fileInfo.FullName;

                    image.Source = null;
                    image.Source = ReconhecimentoFacialHelper.GetFaceRecortada(lstFaces[0]);
                    sp.Tag = lstFaces[0];
                    tbNomeArquivo.Text = fileInfo.Name;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Lets the user pick an image and extracts a fingerprint from it with DigitalHelper; a
        /// null result means none was found.
        /// </summary>
        private static void BtnDigital_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Grid sp = (sender as Button).Parent as Grid;
                if (sp is null)
                {
                    return;
                }

                Border border = sp.Children.OfType<Border>().FirstOrDefault();
                if (border is null)
                {
                    return;
                }

                Image image = border.Child as Image;
                if (image is null)
                {
                    return;
                }

                TextBox tbNomeArquivo = sp.Children.OfType<TextBox>().FirstOrDefault();
                if (tbNomeArquivo is null)
                {
                    return;
                }

                System.Windows.Forms.OpenFileDialog dialog = new()
                {
                    Filter = Lang.Label("Arquivos_de_Imagem") + "|*.jpg; *.jpeg; *.gif; *.tif; *.tiff; *.png; *.bmp",
                    DefaultExt = ".tif",
                    Multiselect = false
                };

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Digital digital = DigitalHelper.GetDigitalDeImagem(dialog.FileName);
                    if (digital is null)
                    {
                        CbMessageBox.Show(Lang.Message("Nao_foi_encontrada_uma_digital_na_imagem"), Lang.Label("Reconhecimento_de_Digitais"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        image.Source = null;
                        tbNomeArquivo.Text = "";
                        return;
                    }

                    image.Source = null;
                    image.Source = DigitalHelper.GetImagemDigital(digital);
                    sp.Tag = digital;
                    // The name shown comes from the Digital object rather than from the dialog,
                    // unlike the file and photo pickers.
                    tbNomeArquivo.Text = digital.NomeArquivo;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Filters typed characters for integer fields by setting e.Handled, which stops the
        /// character from reaching the TextBox.
        /// </summary>
        private static void tbValorInteiro_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // A minus is accepted only at the caret position 0; for example typing '-' with
                // the caret after "12" is refused.
                if (e.Text == "-" && ((TextBox)sender).SelectionStart != 0)
                {
                    e.Handled = true;
                    return;
                }

                // A second minus is refused; for example with text "-5" and the caret at 0,
                // another '-' is blocked.
                if (e.Text == "-" && ((TextBox)sender).Text.Contains("-"))
                {
                    e.Handled = true;
                    return;
                }

                // The pattern matches input made only of characters other than digits and minus,
                // which is then refused; for example "7" passes and "x" is blocked.
                Regex regex = new Regex(@"^[^0-9-]+$");
                e.Handled = regex.IsMatch(e.Text);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Same rules as the integer filter, with an extra one for the decimal separator.
        /// </summary>
        private static void tbValorDecimal_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                if (e.Text == "-" && ((TextBox)sender).SelectionStart != 0)
                {
                    e.Handled = true;
                    return;
                }

                if (e.Text == "-" && ((TextBox)sender).Text.Contains("-"))
                {
                    e.Handled = true;
                    return;
                }

                // Only one separator of either kind is allowed; for example after "3,5" both '.'
                // and ',' are refused.
                if (e.Text == "." || e.Text == ",")
                {
                    if (((TextBox)sender).Text.Contains(".") || ((TextBox)sender).Text.Contains(","))
                    {
                        e.Handled = true;
                        return;
                    }
                }

                // Comma and dot join digits and minus in the allowed set.
                Regex regex = new Regex(@"^[^0-9,.-]+$");
                e.Handled = regex.IsMatch(e.Text);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Cancels only the Space key on numeric fields; every other key reaches the text-input
        /// filters.
        /// </summary>
        private static void tbValor_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == System.Windows.Input.Key.Space)
                {
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion
        #region Criar UI de Atributos nas telas de importação dos modelos e atributos da base
        /// <summary>
        /// Builds an editable combo for the import screens, where the user maps an attribute to one
        /// of the source columns listed in listaDeCampos or types a name.
        /// </summary>
        public static ComboBox CriarComboBoxAtributoImportacao(AtributoModelo atributoModelo, List<string> listaDeCampos)
        {
            ComboBox cbEntidade = new()
            {
                Name = atributoModelo.Nome,
                Height = 40,
                Margin = new Thickness(20, 5, 20, 5),
                Style = Application.Current.Resources["MaterialDesignFloatingHintComboBox"] as Style,
                IsEnabled = atributoModelo.Editavel,
                IsEditable = true,
                Tag = atributoModelo,
                ItemsSource = listaDeCampos
            };
            cbEntidade.PreviewMouseWheel += CbAtributo_PreviewMouseWheel;

            HintAssist.SetHint(cbEntidade, CriarIndicadoresDeObrigatorioEDiscriminador(atributoModelo));

            return cbEntidade;
        }
        /// <summary>
        /// When the list is closed, removes both logical focus within the combo's focus scope and
        /// keyboard focus; an open list keeps focus so it can scroll with the wheel.
        /// </summary>
        private static void CbAtributo_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (!((ComboBox)sender).IsDropDownOpen)
                {
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope((ComboBox)sender), null);
                    Keyboard.ClearFocus();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Builds the date/time import mapping: an editable column combo plus a pencil button that
        /// opens the format editor for that field.
        /// </summary>
        public static StackPanel CriarComboBoxAtributoDataHoraImportacao(AtributoModelo atributoModelo, List<string> listaDeCampos)
        {
            StackPanel sp = new() { Orientation = Orientation.Horizontal };
            ComboBox cbEntidade = new()
            {
                Name = atributoModelo.Nome,
                Height = 40,
                Width = 320,
                Margin = new Thickness(20, 5, 10, 5),
                Style = Application.Current.Resources["MaterialDesignFloatingHintComboBox"] as Style,
                IsEnabled = atributoModelo.Editavel,
                IsEditable = true,
                Tag = atributoModelo,
                ItemsSource = listaDeCampos
            };
            cbEntidade.PreviewMouseWheel += CbAtributo_PreviewMouseWheel;

            HintAssist.SetHint(cbEntidade, CriarIndicadoresDeObrigatorioEDiscriminador(atributoModelo));
            sp.Children.Add(cbEntidade);

            Button btn = new()
            {
                Width = 25,
                Height = 25,
                VerticalAlignment = VerticalAlignment.Center,
                Padding = new Thickness(0),
                Style = Application.Current.Resources["MaterialDesignFlatButton"] as Style,
                Tag = new BindAtributoImporter()
            };
            btn.Click += btnConfigurarDataHora_Click;

            PackIcon pi = new();
            pi.Kind = PackIconKind.PencilOutline;
            pi.Width = 15;
            pi.Height = 15;
            pi.Margin = new Thickness(0, 0, 0, -2);
            btn.Content = pi;
            sp.Children.Add(btn);

            return sp;
        }
        /// <summary>
        /// Opens the date/time format dialog for the clicked field, but only after a column has
        /// been chosen from the list.
        /// </summary>
        public static void btnConfigurarDataHora_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                StackPanel sp = (sender as Button).Parent as StackPanel;
                if (sp is not null)
                {
                    ComboBox cb = sp.Children.OfType<ComboBox>().FirstOrDefault();
                    // SelectedIndex is -1 when nothing from the list is selected, including when a
                    // typed name matches no item, so the dialog stays closed.
                    if (cb is not null && cb.SelectedIndex == -1)
                    {
                        CbMessageBox.Show(Lang.Message("Deve_possuir_data_ou_hora_para_editar_formatacao", MessageBoxBotao.Confirmacao, MessageBoxImage.Error));
                        return;
                    }
                }
                // The dialog receives the button itself and so can reach the Tag set at creation;
                // ShowDialog blocks until it closes.
                new FormatarDataHora((Button)sender).ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Same editable mapping combo as the import one, with the margins used on
        /// integrated-database screens.
        /// </summary>
        public static ComboBox CriarComboBoxAtributoBasesIntegradas(AtributoModelo atributoModelo, List<string> listaDeCampos)
        {
            ComboBox cbEntidade = new()
            {
                Name = atributoModelo.Nome,
                Height = 40,
                Margin = new Thickness(20, 0, 20, 10),
                Style = Application.Current.Resources["MaterialDesignFloatingHintComboBox"] as Style,
                IsEnabled = atributoModelo.Editavel,
                IsEditable = true,
                Tag = atributoModelo,
                ItemsSource = listaDeCampos
            };
            cbEntidade.PreviewMouseWheel += CbAtributo_PreviewMouseWheel;

            HintAssist.SetHint(cbEntidade, CriarIndicadoresDeObrigatorioEDiscriminador(atributoModelo));

            return cbEntidade;
        }
        /// <summary>
        /// Same editable mapping combo again, with the margins used on web service screens.
        /// </summary>
        public static ComboBox CriarComboBoxAtributoWebServices(AtributoModelo atributoModelo, List<string> listaDeCampos)
        {
            ComboBox cbEntidade = new()
            {
                Name = atributoModelo.Nome,
                Height = 40,
                Margin = new Thickness(20, 0, 20, 10),
                Style = Application.Current.Resources["MaterialDesignFloatingHintComboBox"] as Style,
                IsEnabled = atributoModelo.Editavel,
                IsEditable = true,
                Tag = atributoModelo,
                ItemsSource = listaDeCampos
            };
            cbEntidade.PreviewMouseWheel += CbAtributo_PreviewMouseWheel;

            HintAssist.SetHint(cbEntidade, CriarIndicadoresDeObrigatorioEDiscriminador(atributoModelo));

            return cbEntidade;
        }
        #endregion Criar UI de Atributos nas telas de importação dos modelos e atributos da base


        #region Helpers
        /// <summary>
        /// Builds the label used as hint or content by every field: the display name followed by a
        /// required icon and a discriminator icon when those flags are set.
        /// </summary>
        public static StackPanel CriarIndicadoresDeObrigatorioEDiscriminador(AtributoModelo atributoModelo)
        {
            StackPanel sp = new StackPanel()
            {
                Orientation = Orientation.Horizontal
            };

            TextBlock txt = new TextBlock();
            txt.Text = atributoModelo.NomeExibicao;
            sp.Children.Add(txt);

            // The icons come from application resources; for example an attribute that is both
            // required and discriminating yields three children: name, required icon and
            // discriminator icon.
            if (atributoModelo.Obrigatorio)
            {
                Image iOb = new Image();
                iOb.Source = (Application.Current.Resources["Obrigatorio"] as ImageSource);
                iOb.Width = 13;
                iOb.Height = 13;
                iOb.Margin = new Thickness(8, 0, 0, 0);
                sp.Children.Add(iOb);
            }

            // The discriminator icon has a smaller left margin because it usually sits next to the
            // required icon.
            if (atributoModelo.Discriminador)
            {
                Image iDisc = new Image();
                iDisc.Source = (Application.Current.Resources["Discriminador"] as ImageSource);
                iDisc.Width = 13;
                iDisc.Height = 13;
                iDisc.Margin = new Thickness(5, 0, 0, 0);
                sp.Children.Add(iDisc);
            }

            return sp;
        }
        #endregion
    }
}
