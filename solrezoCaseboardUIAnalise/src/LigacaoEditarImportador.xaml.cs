/*
 * Edits how one link on the board will be imported from a data file, working in place on the
 * BindObjetoImporter passed in. The constructor builds one input per attribute, model-specific
 * ones first and then the default link attributes, and fills each with the column or fixed text
 * already bound. It then loads the link's colour, thickness, line style and direction, the list of
 * label fields, and the label template. On confirm, AtualizarBindsLigacao rebuilds BindAtributos
 * from the screen and writes the visual settings to the link. Only after that are the direction,
 * required fields and discriminators checked, so those checks see the new binds and can keep the
 * window open. The label editor takes "{field}" tokens by double-click or drag and drop, and the
 * titles checkbox rewrites those tokens in the text.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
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
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;


namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para LigacaoEditarImportador.xaml
    /// </summary>
    public partial class LigacaoEditarImportador : ChromelessWindow
    {
        /// <summary>
        /// Flipped on every PreviewDrop on the label editor. The first drop passes and sets it; the
        /// next is marked handled and clears it, so drops alternate between going through and being
        /// stopped.
        /// </summary>
        bool dropped = false;
        /// <summary>
        /// Caret position captured at PreviewDrop. listaDeCampos_GotMouseCapture puts the caret
        /// back here so the next insertion lands where the user dropped.
        /// </summary>
        TextPointer posicaoDrop;
        /// <summary>
        /// Shared with the caller and with ConfigurarDirecaoDaLigacao. Every edit made in this
        /// window is written directly into this object.
        /// </summary>
        public BindObjetoImporter BindObjetoImporter { get; set; }
        /// <summary>
        /// Holds only the bind most recently created by PreencherBindAtributo, and is replaced on
        /// every call.
        /// </summary>
        BindAtributoImporter BindAtributoImporter { get; set; }
        LigacaoModelo LigacaoModelo { get; set; }
        /// <summary>
        /// Column names from the data file. They are offered in every attribute combo and passed on
        /// to the direction dialog.
        /// </summary>
        List<string> CamposArquivo { get; set; }

        /// <summary>
        /// Not used here except to be handed to ConfigurarDirecaoDaLigacao.
        /// </summary>
        public Hashtable DataTablesParaImportacao = new Hashtable();
        public LigacaoEditarImportador(BindObjetoImporter bindObjetoImporter, Hashtable dataTablesParaImportacao, List<string> camposArquivo)
        {
            try
            {
                // Named controls such as spAtributosEspecificos do not exist until
                // InitializeComponent runs, so it must come first.
                InitializeComponent();
                BindObjetoImporter = bindObjetoImporter;
                // ObjetoBoard has to be a LigacaoVisual. Otherwise the cast yields null, the
                // dereference throws, and the catch below shows the message instead of building
                // the form.
                LigacaoModelo = (BindObjetoImporter.ObjetoBoard as LigacaoVisual).Ligacao.LigacaoModelo;
                DataTablesParaImportacao = dataTablesParaImportacao;
                CamposArquivo = camposArquivo;
                imgIcone.Source = Application.Current.Resources["LigacaoAzul"] as ImageSource;
                tbNomeLigacao.Text = (BindObjetoImporter.ObjetoBoard as LigacaoVisual).Ligacao.LigacaoModelo.NomeExibicao;

                if (LigacaoModelo != null)
                {
                    MontarCamposEspecificos();
                }
                // Default attributes are built even without a model. In MontarCamposPadrao, a
                // Texto default attribute writes the custom label into the editor.
                MontarCamposPadrao();

                PreencherAtributosVisuais();
                PreencherCamposEtiqueta(ListarCamposVisiveis());
                // Runs last so the label text follows one rule: the custom label if there is one,
                // otherwise the model's default label.
                PreencherTextoFormatacaoEtiquetas();
            }
            catch (Exception ex)
            {
                // A failure here leaves the window with whatever controls were built before the
                // exception.
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Monta dinamicamente os campos específicos do modelo da ligação na tela.
        /// </summary>
        private void MontarCamposEspecificos()
        {
            (BindObjetoImporter.ObjetoBoard as LigacaoVisual).Ligacao.GetJAtributos();
            if (LigacaoModelo == null)
                return;

            // Only visible attributes get a control. Each one is also marked Editavel on the
            // shared model object itself.
            foreach (AtributoModelo atributoModelo in LigacaoModelo.Atributos.Where(atr => atr.Visivel))
            {
                atributoModelo.Editavel = true;
                // The types listed before default share the combo path. Only Data, Hora and
                // DataHora take the panel-with-button path.
                switch (atributoModelo.Tipo)
                {
                    case TipoDeDado.Texto:
                    case TipoDeDado.NumeroInteiro:
                    case TipoDeDado.Valor:
                    case TipoDeDado.Lista:
                    case TipoDeDado.ListaPadrao:
                    case TipoDeDado.SimNao:
                    case TipoDeDado.Identificador:
                    case TipoDeDado.Memorando:
                    case TipoDeDado.NumeroDecimal:
                    case TipoDeDado.NumeroLongo:
                    case TipoDeDado.Hiperlink:
                    default:
                        // PreencherBindAtributo later reads this combo's Tag as the AtributoModelo
                        // to name the bind.
                        ComboBox combo = AtributoUIHelper.CriarComboBoxAtributoImportacao(atributoModelo, CamposArquivo);
                        // Restores any earlier binding: fixed text goes into the combo's editable
                        // text, a column name becomes the selected item. If two binds share the
                        // attribute name, the later one wins.
                        foreach (BindAtributoImporter bind in BindObjetoImporter.BindAtributos.Where(atr => atr.NomeAtributo == atributoModelo.Nome))
                        {
                            if (bind.TextoFixo)
                            {
                                combo.Text = bind.NomeColunaFonteDeDados;
                            }
                            else
                            {
                                combo.SelectedItem = bind.NomeColunaFonteDeDados;
                            }
                        }
                        spAtributosEspecificos.Children.Add(combo);
                        break;
                    case TipoDeDado.Data:
                    case TipoDeDado.Hora:
                    case TipoDeDado.DataHora:
                        // Date/time attributes get a StackPanel. AtualizarBindsLigacao reads the
                        // first ComboBox in it as the value and the first Button's Tag as the
                        // date/time format bind.
                        StackPanel cbData = AtributoUIHelper.CriarComboBoxAtributoDataHoraImportacao(atributoModelo, CamposArquivo);
                        foreach (ComboBox item in cbData.Children.OfType<ComboBox>())
                        {
                            foreach (BindAtributoImporter bind in BindObjetoImporter.BindAtributos.Where(atr => atr.NomeAtributo == atributoModelo.Nome))
                            {
                                if (bind.TextoFixo)
                                {
                                    item.Text = bind.NomeColunaFonteDeDados;
                                }
                                else
                                {
                                    item.SelectedItem = bind.NomeColunaFonteDeDados;
                                }
                                // The button's Tag receives the existing bind so its format
                                // settings come back and are copied when the binds are rebuilt.
                                // With no matching bind, the Tag is left as the helper set it.
                                Button btnDataHora = cbData.Children.OfType<Button>().FirstOrDefault();
                                if (btnDataHora != null)
                                {
                                    btnDataHora.Tag = bind;
                                }

                            }
                        }
                        spAtributosEspecificos.Children.Add(cbData);
                        break;
                }
            }
        }

        private void MontarCamposPadrao()
        {
            (BindObjetoImporter.ObjetoBoard as LigacaoVisual).Ligacao.GetJAtributos();
            // The default link attributes are filtered to those both visible and editable.
            foreach (AtributoModelo atributoModelo in AtributoHelper.GetAtributosPadraoLigacao(false, false).Where(atr => atr.Visivel && atr.Editavel))
            {
                switch (atributoModelo.Tipo)
                {
                    case TipoDeDado.Texto:
                        // A Texto default attribute gets no combo; its slot is the label editor.
                        // SelectAll followed by setting Selection.Text replaces the whole
                        // document.
                        rtbComposicaoEtiqueta.SelectAll();
                        if (BindObjetoImporter.EtiquetaPersonalizada != null)
                            rtbComposicaoEtiqueta.Selection.Text = BindObjetoImporter.EtiquetaPersonalizada;
                        break;
                    case TipoDeDado.NumeroInteiro:
                    case TipoDeDado.Valor:
                    case TipoDeDado.Lista:
                    case TipoDeDado.ListaPadrao:
                    case TipoDeDado.SimNao:
                    case TipoDeDado.Identificador:
                    case TipoDeDado.Memorando:
                    case TipoDeDado.NumeroDecimal:
                    case TipoDeDado.NumeroLongo:
                    case TipoDeDado.Hiperlink:
                    default:
                        ComboBox combo = AtributoUIHelper.CriarComboBoxAtributoImportacao(atributoModelo, CamposArquivo);
                        foreach (BindAtributoImporter bind in BindObjetoImporter.BindAtributos.Where(atr => atr.NomeAtributo == atributoModelo.Nome))
                        {
                            if (bind.TextoFixo)
                            {
                                combo.Text = bind.NomeColunaFonteDeDados;
                            }
                            else
                            {
                                combo.SelectedItem = bind.NomeColunaFonteDeDados;
                            }
                        }
                        spAtributosPadrao.Children.Add(combo);
                        break;
                    case TipoDeDado.Data:
                    case TipoDeDado.Hora:
                    case TipoDeDado.DataHora:
                        // Same as the specific branch, but the panel goes to the default tab and
                        // the button's Tag is not touched here.
                        StackPanel cbData = AtributoUIHelper.CriarComboBoxAtributoDataHoraImportacao(atributoModelo, CamposArquivo);
                        foreach (ComboBox item in cbData.Children.OfType<ComboBox>())
                        {
                            foreach (BindAtributoImporter bind in BindObjetoImporter.BindAtributos.Where(atr => atr.NomeAtributo == atributoModelo.Nome))
                            {
                                if (bind.TextoFixo)
                                {
                                    item.Text = bind.NomeColunaFonteDeDados;
                                }
                                else
                                {
                                    item.SelectedItem = bind.NomeColunaFonteDeDados;
                                }
                            }
                        }
                        spAtributosPadrao.Children.Add(cbData);
                        break;
                }
            }
        }
        /// <summary>
        /// Preenche o modal de edição da ligação com os atributos visuais do objeto selecionado.
        /// </summary>
        private void PreencherAtributosVisuais()
        {
            // Cores
            cbCores.cbCores.SelectedItem = ((ObservableCollection<CorVisual>)cbCores.cbCores.ItemsSource).First(cor => cor.Cor.ToString() == (BindObjetoImporter.ObjetoBoard as LigacaoVisual).Ligacao.Cor.ToString());
            // Espessura
            cbEspessura.SelectedIndex = (BindObjetoImporter.ObjetoBoard as LigacaoVisual).Ligacao.Espessura - 1;
            // Estilo da linha
            cbEstiloDaLinha.cbEstilosLinha.SelectedItem = cbEstiloDaLinha.cbEstilosLinha.Items.OfType<EstiloDeLinha>().First(est => est.EstiloLinha == (BindObjetoImporter.ObjetoBoard as LigacaoVisual).Ligacao.EstiloDaLinha);
            // Direção
            cbDirecao.SelectedItem = cbDirecao.Items.OfType<ComboBoxItem>().First(dir => dir.Tag.ToString() == (BindObjetoImporter.ObjetoBoard as LigacaoVisual).Ligacao.Direcao);
        }
        /// <summary>
        /// Preenche a lista de campos visíveis no ListBox no canto esquerdo da barra de editar Label.
        /// </summary>
        public void PreencherCamposEtiqueta(Dictionary<string, string> campos)
        {
            // Cleared first so a repeat call does not duplicate the labels.
            listaDeCampos.Items.Clear();

            foreach (var item in campos)
            {
                Label label = new Label();
                label.FontSize = 11;
                label.FontFamily = new FontFamily("Roboto");
                label.Padding = new Thickness(0d);
                // WPF accepts only a valid identifier as Name, so an attribute name with spaces or
                // symbols throws here.
                label.Name = item.Key; // Nome do atributo
                label.Content = item.Value; // Nome de Exibição
                label.MinWidth = 145;
                // The three handlers work together: MouseDown captures the mouse, MouseMove with
                // the left button held starts the drag, and MouseUp releases capture.
                label.MouseDown += label_MouseDown;
                label.MouseUp += label_MouseUp;
                label.MouseMove += label_MouseMove;
                listaDeCampos.Items.Add(label);
            }
        }


        /// <summary>
        /// Lista os campos que estão com a visualização habilitada.
        /// </summary>
        /// <returns>Campos que estão habilitados para serem utilizados na etiqueta do objeto.</returns>
        public Dictionary<string, string> ListarCamposVisiveis()
        {
            // Keyed by attribute name, so two visible attributes with the same name would make Add
            // throw. The order follows the model's Atributos.
            Dictionary<string, string> campos = new Dictionary<string, string>();

            foreach (AtributoModelo atributoModelo in (BindObjetoImporter.ObjetoBoard as LigacaoVisual).Ligacao.LigacaoModelo?.Atributos.Where(atr => atr.Visivel))
            {
                campos.Add(atributoModelo.Nome, atributoModelo.NomeExibicao);
            }

            return campos;
        }

        /// <summary>
        /// Precedence is the custom label, then the model's EtiquetaPadrao. If both are null, the
        /// editor keeps whatever text it already has.
        /// </summary>
        public void PreencherTextoFormatacaoEtiquetas()
        {
            if (BindObjetoImporter.EtiquetaPersonalizada != null)
            {
                rtbComposicaoEtiqueta.SelectAll();
                rtbComposicaoEtiqueta.Selection.Text = BindObjetoImporter.EtiquetaPersonalizada;
                return;
            }

            if (LigacaoModelo.EtiquetaPadrao != null)
            {
                rtbComposicaoEtiqueta.SelectAll();
                rtbComposicaoEtiqueta.Selection.Text = LigacaoModelo.EtiquetaPadrao;
                return;
            }
        }

        /// <summary>
        /// Returns (true, "") when the combo is empty or a bind was added. It returns (false,
        /// display name) only when a date/time config bind exists with
        /// DataHoraConfiguradaPeloUsuario false.
        /// </summary>
        private (bool, string) PreencherBindAtributo(ComboBox cbAtributo, bool atributoPadrao, BindAtributoImporter bindConfigDataHora = null)
        {
            // Example: nothing selected and nothing typed creates no bind. The required-field
            // check in btnConfirmar_Click then treats this attribute as missing.
            if (cbAtributo.SelectedItem == null && string.IsNullOrEmpty(cbAtributo.Text))
                return (true, ""); // Não há nada preenchido, não é necessário comparar.
            // This check comes before a bind is created, so an unconfigured date/time attribute
            // adds nothing to BindAtributos.
            if (bindConfigDataHora != null && !bindConfigDataHora.DataHoraConfiguradaPeloUsuario)
                return (false, (cbAtributo.Tag as AtributoModelo).NomeExibicao);

            BindAtributoImporter = new BindAtributoImporter();
            BindAtributoImporter.NomeAtributo = (cbAtributo.Tag as AtributoModelo).Nome;
            BindAtributoImporter.Padrao = atributoPadrao;
            // The bind is added before its values are set. The list holds the same object, so the
            // assignments below still show up in it.
            BindObjetoImporter.BindAtributos.Add(BindAtributoImporter);

            // A selected column wins over typed text. Example: typing "Brasil", which is not in
            // the list, leaves SelectedItem null, so TextoFixo is true and NomeColunaFonteDeDados
            // is "Brasil".
            if (cbAtributo.SelectedItem != null)
            {
                BindAtributoImporter.TextoFixo = false;
                BindAtributoImporter.NomeColunaFonteDeDados = cbAtributo.SelectedItem.ToString();
            }
            else
            {
                if (!string.IsNullOrEmpty(cbAtributo.Text))
                {
                    BindAtributoImporter.TextoFixo = true;
                    BindAtributoImporter.NomeColunaFonteDeDados = cbAtributo.Text;
                }
            }

            // The format settings are copied field by field from the button's bind into the new
            // one. Without this, they would be lost, since the old list was cleared.
            if (bindConfigDataHora != null)
            {
                BindAtributoImporter.DataHoraConfiguradaPeloUsuario = bindConfigDataHora.DataHoraConfiguradaPeloUsuario;
                BindAtributoImporter.PossuiData = bindConfigDataHora.PossuiData;
                BindAtributoImporter.PossuiHora = bindConfigDataHora.PossuiHora;
                BindAtributoImporter.SeparadorDataHora = bindConfigDataHora.SeparadorDataHora;
                BindAtributoImporter.FormatoDataSelecionada = bindConfigDataHora.FormatoDataSelecionada;
                BindAtributoImporter.SeparadorData = bindConfigDataHora.SeparadorData;
                BindAtributoImporter.Ano4Digitos = bindConfigDataHora.Ano4Digitos;
                BindAtributoImporter.DiaComZero = bindConfigDataHora.DiaComZero;
                BindAtributoImporter.MesComZero = bindConfigDataHora.MesComZero;
                BindAtributoImporter.FormatoHoraSelecionada = bindConfigDataHora.FormatoHoraSelecionada;
                BindAtributoImporter.SeparadorHora = bindConfigDataHora.SeparadorHora;
                BindAtributoImporter.AMPM = bindConfigDataHora.AMPM;
                BindAtributoImporter.Hora24 = bindConfigDataHora.Hora24;
                BindAtributoImporter.HoraComZero = bindConfigDataHora.HoraComZero;
                BindAtributoImporter.OrdemDataHora = bindConfigDataHora.OrdemDataHora;
                BindAtributoImporter.FormatoDataHora = bindConfigDataHora.FormatoDataHora;
                BindAtributoImporter.FormatoData = bindConfigDataHora.FormatoData;
                BindAtributoImporter.FormatoHora = bindConfigDataHora.FormatoHora;
            }

            return (true, "");
        }


        /// <summary>
        /// Atualiza os Binds da Ligação.
        /// </summary>
        /// <returns>True - Pode atualizar os binds; False - Não pode, porque tem uma configuração de Data/Hora não realizada.</returns>
        private bool AtualizarBindsLigacao()
        {
            // The JSON attributes are read before anything changes and written back with
            // SetJAtributos at the end.
            JObject jAtributos = (BindObjetoImporter.ObjetoBoard as LigacaoVisual).Ligacao.GetJAtributos();
            // Old binds are cleared first because each PreencherBindAtributo call below appends a
            // fresh bind, so rebuilding from the current screen state replaces rather than
            // accumulates. If a date/time check fails later, the earlier binds are put back.
            var bindsAnteriores = BindObjetoImporter.BindAtributos.ToList();
            BindObjetoImporter.BindAtributos.Clear(); // Limpa os binds antigos
            // Children are walked in screen order. A plain ComboBox is a simple attribute, and its
            // result is ignored because without bindConfigDataHora it always returns true.
            foreach (object item in spAtributosEspecificos.Children)
            {
                if (item is ComboBox)
                {
                    PreencherBindAtributo(item as ComboBox, false);
                }
                else if (item is StackPanel)
                {
                    ComboBox cbAtributo = (item as StackPanel).Children.OfType<ComboBox>().FirstOrDefault();
                    // Each date/time panel must hold a Button, because its Tag is read straight
                    // away.
                    Button btnConfigDataHora = (item as StackPanel).Children.OfType<Button>().FirstOrDefault();
                    (bool resultado, string atributo) resp = PreencherBindAtributo(cbAtributo, false, btnConfigDataHora.Tag as BindAtributoImporter);
                    if (!resp.resultado)
                    {
                        // Puts back the copy taken before the Clear, which drops any binds added
                        // during this pass. The window stays open with no change to the link's
                        // visuals.
                        BindObjetoImporter.BindAtributos = bindsAnteriores;
                        CbMessageBox.Show(Lang.Message("A_configuracao_de_Data_Hora_do_atributo_p0_nao_foi_realizada", resp.atributo), MessageBoxImagem.Aviso);
                        return false;
                    }
                }
            }

            // Same walk for the default tab, with binds marked Padrao = true.
            foreach (object item in spAtributosPadrao.Children)
            {
                if (item is ComboBox)
                {
                    PreencherBindAtributo(item as ComboBox, true);
                }
                else if (item is StackPanel)
                {
                    ComboBox cbAtributo = (item as StackPanel).Children.OfType<ComboBox>().FirstOrDefault();
                    Button btnConfigDataHora = (item as StackPanel).Children.OfType<Button>().FirstOrDefault();
                    (bool resultado, string atributo) resp = PreencherBindAtributo(cbAtributo, true, btnConfigDataHora.Tag as BindAtributoImporter);
                    if (!resp.resultado)
                    {
                        BindObjetoImporter.BindAtributos = bindsAnteriores;
                        CbMessageBox.Show(Lang.Message("A_configuracao_de_Data_Hora_do_atributo_p0_nao_foi_realizada", resp.atributo), MessageBoxImagem.Aviso);
                        return false;
                    }
                }
            }


            // Tratamento da etiqueta personalizada.
            rtbComposicaoEtiqueta.SelectAll();
            // The RichTextBox text ends with a paragraph break, so CR/LF is trimmed before the
            // compare. Example: default "{Nome}" against editor text "{Nome}\r\n" matches, so the
            // custom label becomes null. Any other text is stored untrimmed.
            if (rtbComposicaoEtiqueta.Selection.Text.TrimEnd('\r', '\n') != (BindObjetoImporter.ObjetoBoard as LigacaoVisual).Ligacao.LigacaoModelo.EtiquetaPadrao)
            {
                BindObjetoImporter.EtiquetaPersonalizada = rtbComposicaoEtiqueta.Selection.Text;
            }
            else
            {
                BindObjetoImporter.EtiquetaPersonalizada = null;
            }
            (BindObjetoImporter.ObjetoBoard as LigacaoVisual).Ligacao.EtiquetaPersonalizada = (BindObjetoImporter.ObjetoBoard as LigacaoVisual).Ligacao.LigacaoModelo.NomeExibicao;

            // Cor
            (BindObjetoImporter.ObjetoBoard as LigacaoVisual).Ligacao.Cor = ((CorVisual)cbCores.cbCores.SelectedItem).Cor;
            // Espessura
            (BindObjetoImporter.ObjetoBoard as LigacaoVisual).Ligacao.Espessura = cbEspessura.SelectedIndex + 1;
            // Direção
            (BindObjetoImporter.ObjetoBoard as LigacaoVisual).Ligacao.Direcao = ((System.Windows.Controls.ComboBoxItem)cbDirecao.SelectedItem).Tag.ToString();
            // Estilo da Linha
            (BindObjetoImporter.ObjetoBoard as LigacaoVisual).Ligacao.EstiloDaLinha = ((EstiloDeLinha)cbEstiloDaLinha.cbEstilosLinha.SelectedItem).EstiloLinha;

            (BindObjetoImporter.ObjetoBoard as LigacaoVisual).Ligacao.SetJAtributos(jAtributos, true);
            // True means BindAtributos now reflects the screen and the link's visuals have been
            // written.
            return true;
        }

        public string RetornarTextoFormatacaoEtiquetas()
        {
            // Spans the whole document, so the text includes the final paragraph break. The title
            // toggles rewrite this text and put it back.
            TextRange textRange = new TextRange(rtbComposicaoEtiqueta.Document.ContentStart, rtbComposicaoEtiqueta.Document.ContentEnd);
            return textRange.Text;
        }

        /// <summary>
        /// Only the "Arquivo" direction is checked. It needs BindDirecaoAPartirDeArquivo with a
        /// non-empty NomeColuna, and the same warning is shown for both failures.
        /// </summary>
        private bool ValidarDirecaoDaLigacao()
        {
            // Verifica se a direção é a partir do arquivo. Se for, precisa ter as configurações em binds corretos.
            if (cbDirecao.SelectedItem is ComboBoxItem && (cbDirecao.SelectedItem as ComboBoxItem).Tag.ToString() == "Arquivo")
            {
                if (BindObjetoImporter.BindDirecaoAPartirDeArquivo == null)
                {
                    CbMessageBox.Show(Lang.Message("A_direcao_da_ligacao_esta_configurada_como_do_arquivo_de_dados_porem_nao_foi_configurado_corretamente_Verifique_a_configuracao_antes_de_continuar"), Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
                else
                {
                    if (String.IsNullOrEmpty(BindObjetoImporter.BindDirecaoAPartirDeArquivo.NomeColuna))
                    {
                        CbMessageBox.Show(Lang.Message("A_direcao_da_ligacao_esta_configurada_como_do_arquivo_de_dados_porem_nao_foi_configurado_corretamente_Verifique_a_configuracao_antes_de_continuar"), Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        return false;
                    }
                }
            }
            return true;
        }
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {

        }



        /// <summary>
        /// Evento do botão Salvar. Recebe o conteúdo digitado nos campos e atualiza o objeto e os binds do mesmo.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool faltouCampoObrigatorio = false;
                bool faltouDiscriminador = false;

                // Binds and link visuals are updated first. A later validation failure therefore
                // returns with them already changed, and the window stays open.
                if (!AtualizarBindsLigacao())
                    return;

                if (!ValidarDirecaoDaLigacao())
                    return;

                // All model attributes are checked, not just the visible ones, so a required
                // hidden attribute with no control always blocks confirmation.
                foreach (AtributoModelo atributo in (BindObjetoImporter.ObjetoBoard as LigacaoVisual).Ligacao.LigacaoModelo.Atributos)
                {
                    BindAtributoImporter bindAtributo = BindObjetoImporter.BindAtributos.FirstOrDefault(atr => atr.NomeAtributo == atributo.Nome);
                    // Any bind counts as filled, whether a column or fixed text. The loop stops at
                    // the first missing required attribute, because that failure returns before
                    // discriminators are considered.
                    if (atributo.Obrigatorio && bindAtributo == null) // Pega o primeiro atributo obrigatório sem preenchimento.
                    {
                        faltouCampoObrigatorio = true;
                        break;
                    }

                    // Caso o campo seja considerado um Discriminador, ao menos um campo precisa ser preenchido.
                    if (atributo.Discriminador && (bindAtributo == null))
                    {
                        // Does not stop the loop. Missing discriminators only lead to a yes/no
                        // question below.
                        faltouDiscriminador = true;
                    }

                }

                if (faltouCampoObrigatorio)
                {
                    CbMessageBox.Show(Lang.Message("Um_ou_mais_campos_obrigatorios_nao_foram_preenchidos"), Lang.Label("Caseboard"), MessageBoxBotao.OK);
                    return;
                }

                if (faltouDiscriminador)
                {
                    // Answering No returns and keeps the window open for more edits.
                    if (CbMessageBox.Show(Lang.Message("Um_ou_mais_campos_discriminadores_nao_foram_preenchidos_Deseja_continuar_mesmo_assim"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao) == MessageBoxResult.No)
                        return;
                }
                // Setting DialogResult ends ShowDialog with true for the caller. Close comes right
                // after.
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void listaDeCampos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ListBox lb = sender as ListBox;
                if (lb != null)
                {
                    if (lb.SelectedItem is Label lab && lab != null)
                    {
                        // Inserts the display name (the label's Content, not its Name) wrapped in
                        // braces at the caret, e.g. "{Tipo}".
                        rtbComposicaoEtiqueta.CaretPosition.InsertTextInRun("{" + lab.Content.ToString() + "}");
                    }
                }

                // Focus goes back to the editor so the caret stays visible for the next insertion.
                rtbComposicaoEtiqueta.Focus();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void listaDeCampos_GotMouseCapture(object sender, MouseEventArgs e)
        {
            try
            {
                // Once a drop has happened, capture on the list moves the caret back to the last
                // drop point.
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

        private void rtbComposicaoEtiqueta_PreviewDrop(object sender, DragEventArgs e)
        {
            try
            {
                RichTextBox rtbTemp = sender as RichTextBox;
                if (rtbTemp != null)
                {
                    // Records where the drop lands before the editor handles it, for
                    // listaDeCampos_GotMouseCapture.
                    posicaoDrop = rtbTemp.CaretPosition;
                }

                if (!dropped)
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

        private void label_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    Label lTemp = sender as Label;
                    // The drag data is the same "{display name}" string used by double-click,
                    // offered as Copy with the window as source. DoDragDrop does not return until
                    // the drag ends.
                    DragDrop.DoDragDrop(this, "{" + lTemp.Content.ToString() + "}", DragDropEffects.Copy);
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
                // Releases the capture taken in label_MouseDown so other controls get mouse input
                // again.
                if (((UIElement)sender).IsMouseCaptured)
                {
                    Mouse.Capture(null);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Label lTemp = sender as Label;
                // Tests the window's capture, not the label's, before the label takes the mouse.
                if (!IsMouseCaptured)
                {
                    lTemp.CaptureMouse();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void cbMostrarTitulos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Example: "{Nome} - {Tipo}" becomes "Nome: {Nome} - Tipo: {Tipo}".
                string texto = RetornarTextoFormatacaoEtiquetas();

                Dictionary<string, string> camposVisiveis = ListarCamposVisiveis();

                foreach (string campoVisivel in camposVisiveis.Values)
                {
                    // Checked per field. If the text already has "Nome: {Nome}" anywhere, no
                    // "{Nome}" in it is changed, so repeated checks never give "Nome: Nome:
                    // {Nome}".
                    if (!texto.Contains(campoVisivel + ": {" + campoVisivel + "}"))
                    {
                        texto = texto.Replace("{" + campoVisivel + "}", campoVisivel + ": {" + campoVisivel + "}");
                    }
                }

                rtbComposicaoEtiqueta.SelectAll();
                // Writing plain text back replaces the whole document and drops any formatting in
                // the editor.
                rtbComposicaoEtiqueta.Selection.Text = texto;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void cbMostrarTitulos_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                var texto = RetornarTextoFormatacaoEtiquetas();

                Dictionary<string, string> camposVisiveis = ListarCamposVisiveis();

                foreach (var campoVisivel in camposVisiveis.Values)
                {
                    // Reverses the Checked rewrite: each "Nome: {Nome}" goes back to "{Nome}". A
                    // title typed by hand in that exact form is removed as well.
                    texto = texto.Replace(campoVisivel + ": {" + campoVisivel + "}", "{" + campoVisivel + "}");
                }

                rtbComposicaoEtiqueta.SelectAll();
                rtbComposicaoEtiqueta.Selection.Text = texto;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void tbEditar_SelectedIndexChanged(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // The legend panel shows only while the first tab (index 0) is selected.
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

        private void btnConfigurarDirecao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ComboBoxItem cbItem = cbDirecao.SelectedItem as ComboBoxItem;

                if (cbItem != null)
                {
                    // The direction dialog opens only when "Arquivo" is selected; any other choice
                    // shows a warning instead.
                    if (cbItem.Tag.ToString() != "Arquivo")
                    {
                        CbMessageBox.Show(Lang.Message("Para_configurar_uma_direcao_a_partir_do_arquivo_de_dados_selecione_a_opcao_Do_arquivo_de_dados"), Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        return;
                    }
                    else
                    {
                        // The dialog gets the same BindObjetoImporter, so whatever it sets is what
                        // ValidarDirecaoDaLigacao later checks.
                        Window modal = new ConfigurarDirecaoDaLigacao(BindObjetoImporter, DataTablesParaImportacao, CamposArquivo);
                        modal.Owner = this;
                        modal.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Focuses the first specific-attribute control. If the model gave none, it switches to
            // the default tab and focuses the first control there.
            if (spAtributosEspecificos.Children.Count > 0)
            {
                (spAtributosEspecificos.Children.OfType<UIElement>().FirstOrDefault())?.Focus();
            }
            else
            {
                tiPadrao.IsSelected = true;
                (spAtributosPadrao.Children.OfType<UIElement>().FirstOrDefault())?.Focus();
            }
        }
    }
}
