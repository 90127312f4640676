/*
 * Lets the user edit how a link type is filled from web-service data and how the link looks. The
 * constructor takes a bind object whose board object is a link. It builds one editor per link
 * attribute, where the user picks a source column or types fixed text. It also loads the line
 * colour, thickness, style and direction. A label template with {field} placeholders is composed
 * in a rich text box, by double-click or by dragging from a field list. On confirm,
 * AtualizarBindsLigacao rebuilds the bind list from the controls and writes the appearance back to
 * the link, then direction and required-field checks run before DialogResult becomes true. The
 * caller's bind object and link are changed in place.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for LigacaoEditarWebServices.xaml
    /// </summary>
    public partial class LigacaoEditarWebServices : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Drop guard: the first PreviewDrop sets it, and a second one in a row is swallowed and
        /// resets it.
        /// </summary>
        private bool dropped = false;
        /// <summary>
        /// Caret position captured at the last drop on the label box; listaDeCampos_GotMouseCapture
        /// restores it.
        /// </summary>
        private TextPointer posicaoDrop;

        /// <summary>
        /// Shared with the caller, which reads the rebuilt BindAtributos and EtiquetaPersonalizada
        /// after the dialog returns true.
        /// </summary>
        public BindsWebService BindObjetoWebService { get; set; }
        /// <summary>
        /// Holds the bind most recently created by PreencherBindAtributo; each call overwrites it.
        /// </summary>
        BindAtributoWebService BindAtributoWebService { get; set; }
        LigacaoModelo LigacaoModelo { get; set; }
        /// <summary>
        /// Source column names offered as choices in every attribute combo box.
        /// </summary>
        List<string> CamposArquivo { get; set; }

        public LigacaoEditarWebServices(BindsWebService bindObjetoImporter)
        {
            try
            {

                // Named controls exist only after InitializeComponent, so every fill step below
                // must follow it.
                InitializeComponent();

                this.BindObjetoWebService = bindObjetoImporter;

                // All later code casts ObjetoBoard to LigacaoVisual the same way, so the board
                // object must be a link or a null reference exception ends in the catch below.
                this.LigacaoModelo = (this.BindObjetoWebService.ObjetoBoard as LigacaoVisual).Ligacao.LigacaoModelo;

                this.imgIcone.Source = Application.Current.Resources["LigacaoAzul"] as ImageSource;
                this.tbNomeLigacao.Text = (BindObjetoWebService.ObjetoBoard as LigacaoVisual).Ligacao.LigacaoModelo.NomeExibicao;

                // Must be set before the Montar methods, which pass it to the combo box factories.
                this.CamposArquivo = bindObjetoImporter.Campos;


                // Order matters: editors are built first, then appearance, the field list, and
                // last the label text. That last step overwrites whatever MontarCamposPadrao put
                // in the rich text box.
                if (this.LigacaoModelo != null) this.MontarCamposEspecificos();
                this.MontarCamposPadrao();
                this.PreencherAtributosVisuais();
                this.PreencherCamposEtiqueta(this.ListarCamposVisiveis());
                this.PreencherTextoFormatacaoEtiquetas();
            }
            catch (Exception ee)
            {
                // A failure here is only reported, so the window can still open with partly filled
                // controls.
                CbMessageBox.Show(ee.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Builds editors for the model's own visible attributes into spAtributosEspecificos and
        /// preselects each from any existing bind with the same attribute name.
        /// </summary>
        private void MontarCamposEspecificos()
        {
            (this.BindObjetoWebService.ObjetoBoard as LigacaoVisual).Ligacao.GetJAtributos();

            // Returns early on a null model, so the constructor's null check and this one guard
            // the same case.
            if (LigacaoModelo == null) return;

            // Only visible attributes get an editor, and each is marked Editavel on the shared
            // model object itself.
            foreach (var atributoModelo in LigacaoModelo?.Atributos.Where(atr => atr.Visivel))
            {
                atributoModelo.Editavel = true;

                // Text-like types get one combo box, and date/time types get a panel of combos
                // plus a configure button. Every other type, such as numbers, gets no editor here
                // and so can never receive a bind from this window.
                switch (atributoModelo.Tipo)
                {
                    case TipoDeDado.Texto:
                    case TipoDeDado.ListaPadrao:
                    case TipoDeDado.Lista:
                    case TipoDeDado.Hiperlink:
                        var cbAtributo = AtributoUIHelper.CriarComboBoxAtributoImportacao(atributoModelo, this.CamposArquivo);
                        // When several binds share the attribute name, the last one's value is
                        // what remains selected.
                        foreach (var bindAtributo in this.BindObjetoWebService.BindAtributos.Where(atr => atr.NomeAtributo == atributoModelo.Nome))
                        {
                            // A fixed-text bind goes into the editable Text, while a column bind
                            // must match an item in CamposArquivo to show as selected.
                            if (bindAtributo.TextoFixo)
                                cbAtributo.Text = bindAtributo.NomeColunaFonteDeDados;
                            else
                                cbAtributo.SelectedItem = bindAtributo.NomeColunaFonteDeDados;
                        }
                        this.spAtributosEspecificos.Children.Add(cbAtributo);
                        break;
                    case TipoDeDado.DataHora:
                    case TipoDeDado.Data:
                    case TipoDeDado.Hora:
                        var spAtributo = AtributoUIHelper.CriarComboBoxAtributoDataHoraImportacao(atributoModelo, this.CamposArquivo);
                        foreach (var cbAtributoDataHora in spAtributo.Children.OfType<ComboBox>())
                        {
                            foreach (var bindAtributo in this.BindObjetoWebService.BindAtributos.Where(atr => atr.NomeAtributo == atributoModelo.Nome))
                            {
                                if (bindAtributo.TextoFixo)
                                    cbAtributoDataHora.Text = bindAtributo.NomeColunaFonteDeDados;
                                else
                                    cbAtributoDataHora.SelectedItem = bindAtributo.NomeColunaFonteDeDados;

                                // The existing bind rides on the button's Tag, which
                                // AtualizarBindsLigacao later reads as the date/time configuration
                                // for this attribute.
                                var btnConfigurarDataHora = spAtributo.Children.OfType<Button>().FirstOrDefault();
                                if (btnConfigurarDataHora != null)
                                {
                                    btnConfigurarDataHora.Tag = bindAtributo;
                                }
                            }
                        }
                        this.spAtributosEspecificos.Children.Add(spAtributo);
                        break;
                    default:
                        break;
                }

            }
        }

        /// <summary>
        /// Same as MontarCamposEspecificos but for the standard link attributes that are both
        /// visible and editable, placed in spAtributosPadrao with the Padrao flag set on save.
        /// </summary>
        private void MontarCamposPadrao()
        {
            (this.BindObjetoWebService.ObjetoBoard as LigacaoVisual).Ligacao.GetJAtributos();

            foreach (var atributoModelo in AtributoHelper.GetAtributosPadraoLigacao().Where(atr => atr.Visivel && atr.Editavel))
            {
                // Texto is the only type routed to the label box, DataHora, Data and Hora get the
                // date/time panel, and every other type falls to the combo box branch through
                // default.
                switch (atributoModelo.Tipo)
                {
                    case TipoDeDado.Texto:
                        // A standard Texto attribute is edited as the label template, not as a
                        // column mapping, so it writes the custom label into the rich text box.
                        this.rtbComposicaoEtiqueta.SelectAll();
                        if (this.BindObjetoWebService.EtiquetaPersonalizada != null)
                            this.rtbComposicaoEtiqueta.Selection.Text = this.BindObjetoWebService.EtiquetaPersonalizada;
                        break;
                    case TipoDeDado.SimNao:
                    case TipoDeDado.NumeroInteiro:
                    case TipoDeDado.Latitude:
                    case TipoDeDado.FotoIdentificacao:
                    case TipoDeDado.Memorando:
                    case TipoDeDado.Valor:
                    case TipoDeDado.NumeroDecimal:
                    case TipoDeDado.ListaPadrao:
                    case TipoDeDado.Lista:
                    case TipoDeDado.NumeroLongo:
                    case TipoDeDado.Arquivo:
                    case TipoDeDado.Binario:
                    case TipoDeDado.Hiperlink:
                    default:
                        var cbAtributo = AtributoUIHelper.CriarComboBoxAtributoImportacao(atributoModelo, this.CamposArquivo);
                        foreach (var bindAtributo in this.BindObjetoWebService.BindAtributos.Where(atr => atr.NomeAtributo == atributoModelo.Nome))
                        {
                            if (bindAtributo.TextoFixo)
                                cbAtributo.Text = bindAtributo.NomeColunaFonteDeDados;
                            else
                                cbAtributo.SelectedItem = bindAtributo.NomeColunaFonteDeDados;
                        }
                        this.spAtributosPadrao.Children.Add(cbAtributo);
                        break;
                    case TipoDeDado.DataHora:
                    case TipoDeDado.Data:
                    case TipoDeDado.Hora:
                        // Unlike the specific editors, no existing bind is stored on the configure
                        // button's Tag here.
                        var spAtributo = AtributoUIHelper.CriarComboBoxAtributoDataHoraImportacao(atributoModelo, this.CamposArquivo);
                        foreach (var cbAtributoDataHora in spAtributo.Children.OfType<ComboBox>())
                        {
                            foreach (var bindAtributo in this.BindObjetoWebService.BindAtributos.Where(atr => atr.NomeAtributo == atributoModelo.Nome))
                            {
                                if (bindAtributo.TextoFixo)
                                    cbAtributoDataHora.Text = bindAtributo.NomeColunaFonteDeDados;
                                else
                                    cbAtributoDataHora.SelectedItem = bindAtributo.NomeColunaFonteDeDados;
                            }
                        }
                        this.spAtributosPadrao.Children.Add(spAtributo);
                        break;
                }
            }

        }

        /// <summary>
        /// Each First call needs the link's current value to be in its list; if it is missing, the
        /// exception reaches the constructor's catch.
        /// </summary>
        private void PreencherAtributosVisuais()
        {
            // Colours are matched by their string form, not by reference, because the list holds
            // separate CorVisual objects.
            this.cbCores.cbCores.SelectedItem = (this.cbCores.cbCores.ItemsSource as ObservableCollection<CorVisual>).First(cor => cor.Cor.ToString() == (this.BindObjetoWebService.ObjetoBoard as LigacaoVisual).Ligacao.Cor.ToString());
            // The thickness list starts at 1: thickness 1 maps to index 0, thickness 3 to index 2,
            // and the save step adds the 1 back.
            this.cbEspessura.SelectedIndex = (this.BindObjetoWebService.ObjetoBoard as LigacaoVisual).Ligacao.Espessura - 1;
            this.cbEstiloDaLinha.cbEstilosLinha.SelectedItem = this.cbEstiloDaLinha.cbEstilosLinha.Items.OfType<EstiloDeLinha>().First(est => est.EstiloLinha == (this.BindObjetoWebService.ObjetoBoard as LigacaoVisual).Ligacao.EstiloDaLinha);

            // Direction is matched on the item's Tag string, the same value that is written back
            // to Ligacao.Direcao on save.
            this.cbDirecao.SelectedItem = this.cbDirecao.Items.OfType<ComboBoxItem>().First(dir => dir.Tag.ToString() == (this.BindObjetoWebService.ObjetoBoard as LigacaoVisual).Ligacao.Direcao);
        }

        /// <summary>
        /// Clears the field list, then adds one label per entry. Each label's Name is the attribute
        /// name, its Content the display name used in {placeholders}, and the mouse handlers drive
        /// drag-and-drop.
        /// </summary>
        public void PreencherCamposEtiqueta(Dictionary<string, string> campos)
        {
            this.listaDeCampos.Items.Clear();

            foreach (var item in campos)
            {
                Label label = new Label();
                label.FontSize = 11d;
                label.FontFamily = new FontFamily("Roboto");
                label.Padding = new Thickness(0);
                label.Name = item.Key;
                label.Content = item.Value;
                label.MinWidth = 145;
                label.MouseDown += label_MouseDown;
                label.MouseUp += label_MouseUp;
                label.MouseMove += label_MouseMove;
                this.listaDeCampos.Items.Add(label);
            }

        }

        /// <summary>
        /// Maps attribute name to display name for the model's visible attributes; Dictionary.Add
        /// throws if two visible attributes share a name.
        /// </summary>
        public Dictionary<string, string> ListarCamposVisiveis()
        {
            Dictionary<string, string> listaDePares = new Dictionary<string, string>();

            foreach (var item in LigacaoModelo?.Atributos.Where(atr => atr.Visivel))
            {
                listaDePares.Add(item.Nome, item.NomeExibicao);
            }
            return listaDePares;
        }

        /// <summary>
        /// A saved custom label takes priority over the model's default, and if both are null the
        /// box keeps its current text.
        /// </summary>
        public void PreencherTextoFormatacaoEtiquetas()
        {
            if (this.BindObjetoWebService.EtiquetaPersonalizada != null)
            {
                this.rtbComposicaoEtiqueta.SelectAll();
                this.rtbComposicaoEtiqueta.Selection.Text = this.BindObjetoWebService.EtiquetaPersonalizada;
            }
            else if (this.LigacaoModelo.EtiquetaPadrao != null)
            {
                this.rtbComposicaoEtiqueta.SelectAll();

                this.rtbComposicaoEtiqueta.Selection.Text = this.LigacaoModelo.EtiquetaPadrao;
            }
        }

        /// <summary>
        /// Turns one combo box into a bind appended to BindAtributos. It returns (true, "") when
        /// nothing was chosen or the bind was added, and (false, display name) when a date/time
        /// configuration exists but the user never completed it.
        /// </summary>
        private (bool importationStartDate, string) PreencherBindAtributo(ComboBox cbAtributo, bool atributoPadrao, BindAtributoImporter bindConfigDataHora = null)
        {
            // An empty editor means no bind, which is how clearing a combo removes a mapping.
            if (cbAtributo.SelectedItem == null && string.IsNullOrEmpty(cbAtributo.Text)) return (true, ""); // Atributo não configurado
            if (bindConfigDataHora != null && bindConfigDataHora.DataHoraConfiguradaPeloUsuario == false)
                return (false, (cbAtributo.Tag as AtributoModelo).NomeExibicao);

            this.BindAtributoWebService = new BindAtributoWebService();
            this.BindAtributoWebService.NomeAtributo = (cbAtributo.Tag as AtributoModelo).Nome;
            this.BindAtributoWebService.Padrao = atributoPadrao;
            this.BindObjetoWebService.BindAtributos.Add(BindAtributoWebService);

            // A selected item wins over typed text. Choosing column "Nome" gives TextoFixo false
            // with "Nome"; typing "ABC" with nothing selected gives TextoFixo true with "ABC".
            if (cbAtributo.SelectedItem != null)
            {
                this.BindAtributoWebService.TextoFixo = false;
                this.BindAtributoWebService.NomeColunaFonteDeDados = cbAtributo.SelectedItem.ToString();
            }
            else if (!string.IsNullOrEmpty(cbAtributo.Text))
            {
                this.BindAtributoWebService.TextoFixo = true;
                this.BindAtributoWebService.NomeColunaFonteDeDados = cbAtributo.Text;
            }

            // The full date/time parsing setup is copied field by field, so the new bind does not
            // share the configuration object.
            if (bindConfigDataHora != null)
            {
                this.BindAtributoWebService.DataHoraConfiguradaPeloUsuario = bindConfigDataHora.DataHoraConfiguradaPeloUsuario;
                this.BindAtributoWebService.PossuiData = bindConfigDataHora.PossuiData;
                this.BindAtributoWebService.PossuiHora = bindConfigDataHora.PossuiHora;
                this.BindAtributoWebService.SeparadorDataHora = bindConfigDataHora.SeparadorDataHora;

                this.BindAtributoWebService.FormatoDataSelecionada = bindConfigDataHora.FormatoDataSelecionada;
                this.BindAtributoWebService.SeparadorData = bindConfigDataHora.SeparadorData;
                this.BindAtributoWebService.Ano4Digitos = bindConfigDataHora.Ano4Digitos;
                this.BindAtributoWebService.DiaComZero = bindConfigDataHora.DiaComZero;
                this.BindAtributoWebService.MesComZero = bindConfigDataHora.MesComZero;

                this.BindAtributoWebService.FormatoHoraSelecionada = bindConfigDataHora.FormatoHoraSelecionada;
                this.BindAtributoWebService.SeparadorHora = bindConfigDataHora.SeparadorHora;
                this.BindAtributoWebService.AMPM = bindConfigDataHora.AMPM;
                this.BindAtributoWebService.Hora24 = bindConfigDataHora.Hora24;
                this.BindAtributoWebService.HoraComZero = bindConfigDataHora.HoraComZero;

                this.BindAtributoWebService.OrdemDataHora = bindConfigDataHora.OrdemDataHora;

                this.BindAtributoWebService.FormatoDataHora = bindConfigDataHora.FormatoDataHora;
                this.BindAtributoWebService.FormatoData = bindConfigDataHora.FormatoData;
                this.BindAtributoWebService.FormatoHora = bindConfigDataHora.FormatoHora;
            }

            return (true, "");
        }

        /// <summary>
        /// Clears every bind and rebuilds them from the controls, so a mapping the user emptied is
        /// dropped, not kept. If a date/time check fails partway, the earlier binds are put back.
        /// </summary>
        private bool AtualizarBindsLigacao()
        {
            // The link's attribute JSON is read before any change and written back unchanged at
            // the end with SetJAtributos.
            JObject validacaoAtributos = (this.BindObjetoWebService.ObjetoBoard as LigacaoVisual).Ligacao.GetJAtributos();

            // ToList copies the current binds, so the Clear below does not empty the backup used
            // on failure.
            var bindsAnteriores = this.BindObjetoWebService.BindAtributos.ToList();
            this.BindObjetoWebService.BindAtributos.Clear();

            foreach (var itemAtributo in this.spAtributosEspecificos.Children)
            {
                if (itemAtributo is ComboBox)
                {
                    // Plain combo boxes cannot fail validation, so their result is ignored.
                    PreencherBindAtributo((ComboBox)itemAtributo, false);

                }
                else if (itemAtributo is StackPanel)
                {
                    var cbAtributo = ((StackPanel)itemAtributo).Children.OfType<ComboBox>().FirstOrDefault();
                    var btnConfigurarDataHora = ((StackPanel)itemAtributo).Children.OfType<Button>().FirstOrDefault();
                    // The date/time panel must contain a configure button, whose Tag carries the
                    // configuration checked in PreencherBindAtributo.
                    var resultado = PreencherBindAtributo(cbAtributo, false, btnConfigurarDataHora.Tag as BindAtributoImporter);

                    if (resultado.importationStartDate == false)
                    {
                        // Restores the full previous list and stops, leaving link appearance and
                        // label untouched.
                        this.BindObjetoWebService.BindAtributos = bindsAnteriores;
                        var nomeAtributo = resultado.Item2;
                        CbMessageBox.Show(Lang.Message("A_configuracao_de_Data_Hora_do_atributo_p0_nao_foi_realizada", nomeAtributo), MessageBoxImagem.Aviso);
                        return false;
                    }
                }
            }

            foreach (var itemAtributo in this.spAtributosPadrao.Children)
            {
                if (itemAtributo is ComboBox)
                {
                    PreencherBindAtributo((ComboBox)itemAtributo, true);
                }
                else if (itemAtributo is StackPanel)
                {
                    var cbAtributo = ((StackPanel)itemAtributo).Children.OfType<ComboBox>().FirstOrDefault();
                    var btnConfigurarDataHora = ((StackPanel)itemAtributo).Children.OfType<Button>().FirstOrDefault();
                    var resultado = PreencherBindAtributo(cbAtributo, true, btnConfigurarDataHora.Tag as BindAtributoImporter);

                    if (resultado.importationStartDate == false)
                    {
                        this.BindObjetoWebService.BindAtributos = bindsAnteriores;
                        var nomeAtributo = resultado.Item2;
                        CbMessageBox.Show(Lang.Message("A_configuracao_de_Data_Hora_do_atributo_p0_nao_foi_realizada", nomeAtributo), MessageBoxImagem.Aviso);
                        return false;
                    }
                }
            }
            this.rtbComposicaoEtiqueta.SelectAll();

            // The rich text box adds a paragraph break at the end of its text, so it is trimmed
            // before comparing. An unchanged default label then stores null instead of a custom
            // copy, while a changed label is stored untrimmed.
            if ((this.rtbComposicaoEtiqueta).Selection.Text.TrimEnd('\r', '\n') != (this.BindObjetoWebService.ObjetoBoard as LigacaoVisual).Ligacao.LigacaoModelo.EtiquetaPadrao)
            {
                this.BindObjetoWebService.EtiquetaPersonalizada = this.rtbComposicaoEtiqueta.Selection.Text;
            }
            else
            {
                this.BindObjetoWebService.EtiquetaPersonalizada = null;
            }

            (this.BindObjetoWebService.ObjetoBoard as LigacaoVisual).Ligacao.EtiquetaPersonalizada = (this.BindObjetoWebService.ObjetoBoard as LigacaoVisual).Ligacao.LigacaoModelo.NomeExibicao;
            (this.BindObjetoWebService.ObjetoBoard as LigacaoVisual).Ligacao.Cor = ((CorVisual)this.cbCores.cbCores.SelectedItem).Cor;
            (this.BindObjetoWebService.ObjetoBoard as LigacaoVisual).Ligacao.Espessura = this.cbEspessura.SelectedIndex + 1;
            (this.BindObjetoWebService.ObjetoBoard as LigacaoVisual).Ligacao.Direcao = ((ComboBoxItem)this.cbDirecao.SelectedItem).Tag.ToString();
            (this.BindObjetoWebService.ObjetoBoard as LigacaoVisual).Ligacao.EstiloDaLinha = ((EstiloDeLinha)this.cbEstiloDaLinha.cbEstilosLinha.SelectedItem).EstiloLinha;

            (this.BindObjetoWebService.ObjetoBoard as LigacaoVisual).Ligacao.SetJAtributos(validacaoAtributos);

            // Reaching here means the binds, the label and the line colour, thickness, direction
            // and style have all been written to the shared objects.
            return true;
        }

        public string RetornarTextoFormatacaoEtiquetas()
        {
            // Returns the whole document as plain text, including the trailing paragraph break.
            return new TextRange(rtbComposicaoEtiqueta.Document.ContentStart, rtbComposicaoEtiqueta.Document.ContentEnd).Text;
        }

        /// <summary>
        /// Only when the direction is "Arquivo" must a direction bind exist with a non-empty column
        /// name; both failures show the same warning.
        /// </summary>
        private bool ValidarDirecaoDaLigacao()
        {
            if (this.cbDirecao.SelectedItem is ComboBoxItem direcaoItens && direcaoItens.Tag.ToString() == "Arquivo")
            {
                if (this.BindObjetoWebService.BindDirecaoAPartirDeArquivo == null)
                {
                    CbMessageBox.Show(Lang.Message("A_direcao_da_ligacao_esta_configurada_como_do_arquivo_de_dados_porem_nao_foi_configurado_corretamente_Verifique_a_configuracao_antes_de_continuar"), Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
                else if (string.IsNullOrEmpty(this.BindObjetoWebService.BindDirecaoAPartirDeArquivo.NomeColuna))
                {
                    CbMessageBox.Show(Lang.Message("A_direcao_da_ligacao_esta_configurada_como_do_arquivo_de_dados_porem_nao_foi_configurado_corretamente_Verifique_a_configuracao_antes_de_continuar"), Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
            }
            return true;
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
           
        }
        
        /// <summary>
        /// Binds and appearance are rebuilt first, so they are already changed on the shared
        /// objects even when a later check returns without closing.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                bool atributoObrigatorioNaoPreenchido = false;
                bool discriminadorNaoPreenchido = false;

                if (!this.AtualizarBindsLigacao())
                    return;

                if (!this.ValidarDirecaoDaLigacao())
                    return;

                #region Validacao
                // Checks every model attribute, including hidden ones, against the rebuilt binds
                // by name.
                foreach (var atributo in (this.BindObjetoWebService.ObjetoBoard as LigacaoVisual).Ligacao.LigacaoModelo.Atributos)
                {
                    var bind = this.BindObjetoWebService.BindAtributos.FirstOrDefault(atr=> atr.NomeAtributo == atributo.Nome);

                    // A missing required attribute stops the loop at once and blocks saving, while
                    // a missing discriminator only raises a flag the user may confirm past.
                    if (atributo.Obrigatorio && bind == null)
                    {
                        atributoObrigatorioNaoPreenchido = true;
                        break;
                    }
                    else if (atributo.Discriminador && bind == null)
                    {
                        discriminadorNaoPreenchido = true;
                    }

                }
                // Required fields take precedence: when both flags are set, only the blocking
                // message is shown.
                if (atributoObrigatorioNaoPreenchido)
                {
                    CbMessageBox.Show(Lang.Message("Um_ou_mais_campos_obrigatorios_nao_foram_preenchidos"), Lang.Label("Caseboard"), MessageBoxBotao.OK);
                    return;
                }
                if (discriminadorNaoPreenchido)
                {
                    if (CbMessageBox.Show(Lang.Message("Um_ou_mais_campos_discriminadores_nao_foram_preenchidos_Deseja_continuar_mesmo_assim"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao) == MessageBoxResult.No)
                        return;
                }
                #endregion



                // Only this path reports success to the caller; every early return leaves the
                // dialog open.
                DialogResult = true;
                Close();
            }
            catch (Exception ee)
            {
                CbMessageBox.Show(ee.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Inserts the double-clicked field as "{DisplayName}" at the caret of the label box, then
        /// returns focus there.
        /// </summary>
        private void listaDeCampos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ListBox lb = sender as ListBox;
                if (lb != null)
                {
                    Label item = lb.SelectedItem as Label;
                    if (item != null)
                    {
                        //Inserir na posição atual 
                        this.rtbComposicaoEtiqueta.CaretPosition.InsertTextInRun("{" + item.Content.ToString() + "}");
                    }
                }
                this.rtbComposicaoEtiqueta.Focus();
            }
            catch (Exception ee)
            {
                CbMessageBox.Show(ee.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// When the field list takes mouse capture, the caret goes back to where the last drop
        /// landed.
        /// </summary>
        private void listaDeCampos_GotMouseCapture(object sender, MouseEventArgs e)
        {
            try
            {
                if (posicaoDrop != null)
                {
                    this.rtbComposicaoEtiqueta.Focus();
                    this.rtbComposicaoEtiqueta.CaretPosition = posicaoDrop;
                }
            }
            catch (Exception ee)
            {
                CbMessageBox.Show(ee.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Records where the drop lands before the box handles it and lets only the first of two
        /// consecutive PreviewDrop events through.
        /// </summary>
        private void rtbComposicaoEtiqueta_PreviewDrop(object sender, DragEventArgs e)
        {
            try
            {
                RichTextBox rtb = sender as RichTextBox;
                if (rtb != null)
                {
                    this.posicaoDrop = rtb.CaretPosition;
                }

                if (dropped == false)
                {
                    // This is the first PreviewDrop event
                    dropped = true;
                }
                else
                {
                    // Some penguin is interfering with your drop, better ignore it
                    e.Handled = true;
                    dropped = false;
                }
            }
            catch (Exception ee)
            {
                CbMessageBox.Show(ee.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Dragging with the left button held starts a move carrying the same "{DisplayName}" text
        /// the double-click inserts, with the window as drag source.
        /// </summary>
        private void label_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    Label l = (sender as Label);
                    DragDrop.DoDragDrop(this, "{" + l.Content.ToString() + "}", DragDropEffects.Move);
                }
            }
            catch (Exception ee)
            {
                CbMessageBox.Show(ee.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Releases the capture taken in label_MouseDown when the button comes up.
        /// </summary>
        private void label_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (((UIElement)sender).IsMouseCaptured == true)
                {
                    Mouse.Capture(null);
                }
            }
            catch (Exception ee)
            {
                CbMessageBox.Show(ee.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Captures the mouse to the label only if the window itself does not hold capture.
        /// </summary>
        private void label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Label l = (sender as Label);

                if (IsMouseCaptured == false)
                {
                    l.CaptureMouse();
                }
            }
            catch (Exception ee)
            {
                CbMessageBox.Show(ee.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Prefixes each visible field's placeholder with its title, e.g. "{Nome}" becomes "Nome:
        /// {Nome}". The Contains check skips fields already titled anywhere, and the box is
        /// rewritten as plain text, dropping formatting.
        /// </summary>
        private void cbMostrarTitulos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                string comboTexto = this.RetornarTextoFormatacaoEtiquetas();

                foreach (var campo in ListarCamposVisiveis().Values)
                {
                    if (!comboTexto.Contains(campo + ": {" + campo + "}"))
                    {
                        comboTexto = comboTexto.Replace("{" + campo + "}", campo + ": {" + campo + "}");
                    }
                }
                this.rtbComposicaoEtiqueta.SelectAll();
                this.rtbComposicaoEtiqueta.Selection.Text = comboTexto;
            }
            catch (Exception ee)
            {
                CbMessageBox.Show(ee.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Reverses the titling: every "Nome: {Nome}" goes back to "{Nome}" and the box is
        /// rewritten as plain text.
        /// </summary>
        private void cbMostrarTitulos_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                string comboTexto = this.RetornarTextoFormatacaoEtiquetas();

                foreach (var campo in ListarCamposVisiveis().Values)
                {
                    comboTexto = comboTexto.Replace(campo + ": {" + campo + "}", "{" + campo + "}");
                }

                this.rtbComposicaoEtiqueta.SelectAll();
                this.rtbComposicaoEtiqueta.Selection.Text = comboTexto;
            }
            catch (Exception ee)
            {
                CbMessageBox.Show(ee.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The legend panel is shown only while the first tab is selected.
        /// </summary>
        private void tbEditar_SelectedIndexChanged(object sender, Syncfusion.Windows.Tools.Controls.SelectedItemChangedEventArgs e)
        {
            try
            {
                if (this.tbEditar.SelectedIndex != 0)
                {
                    this.stkLegenda.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.stkLegenda.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ee)
            {
                CbMessageBox.Show(ee.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Only warns when the direction is not "Arquivo"; with "Arquivo" selected this handler
        /// does nothing.
        /// </summary>
        private void btnConfigurarDirecao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.cbDirecao.SelectedItem is ComboBoxItem direcaoItens && direcaoItens.Tag.ToString() != "Arquivo")
                {
                    CbMessageBox.Show(Lang.Message("Para_configurar_uma_direcao_a_partir_do_arquivo_de_dados_selecione_a_opcao_Do_arquivo_de_dados"), Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                }
            }
            catch (Exception ee)
            {
                CbMessageBox.Show(ee.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Focuses the first specific-attribute editor, or switches to the standard tab and focuses
        /// its first editor when the model has none.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.spAtributosEspecificos.Children.Count > 0)
            {
                (this.spAtributosEspecificos.Children.OfType<UIElement>().First()).Focus();
            }
            else
            {
                this.tiPadrao.IsSelected = true;
                (this.spAtributosPadrao.Children.OfType<UIElement>().First()).Focus();
            }
        }
    }
}
