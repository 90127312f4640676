/*
 * Shows and edits the conclusion of one case in a WPF user control. Conclusion fields named by the
 * case's model are built as input controls and filled with the stored values. The case's other
 * attributes are written as read-only paragraphs, and the involved entities and the conclusion
 * files are listed. Files can be added to or removed from a conclusion folder under the case
 * folder. The case entity, that folder path and one shared attribute-read parameter object are set
 * up once and reused by every loader and handler.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using MathNet.Numerics;
using MathNet.Numerics.Distributions;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MessageBox = _solrezo.Caseboard.UI.CbMessageBox;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCConclusoesCaso.xam
    /// </summary>
    public partial class UCConclusoesCaso : UserControl
    {
        /// <summary>
        /// The case whose attributes every loader reads; assigned only in the constructor.
        /// </summary>
        private Entidade _entidadeCaso { get; set; }
        /// <summary>
        /// Destination folder for added conclusion files: the case's "Pasta do Caso" attribute
        /// combined with a localized folder name. It is created on the first add if missing.
        /// </summary>
        private string _caminho { get; set; }
        /// <summary>
        /// Shared read parameters: each loader assigns AtributoModelo before every read, and values
        /// come back unmasked and as strings unless RetornarComoString is switched off.
        /// </summary>
        private AtributoHelperGetParametros _atributoHelperGetParametros { get; set; } = new AtributoHelperGetParametros() { AplicarMascara = false, RetornarComoString = true };
        private AtributoHelperSetParametros _atributoHelperSetParametros { get; set; } = new AtributoHelperSetParametros() { GerarHash = false, MascaraCustomizada = "" };
        /// <summary>
        /// Starting list only; CarregarCamposDeConclusaoDoCaso replaces it with the fields defined
        /// by the case's model.
        /// </summary>
        private List<string> _camposInserir { get; set; } = new List<string> { "Destinatário", "Forma de Envio", "Conclusões" };
        /// <summary>
        /// Path.Combine throws ArgumentNullException if the case folder attribute comes back null,
        /// so the control would not be created.
        /// </summary>
        public UCConclusoesCaso(Entidade entidadeCaso)
        {
            InitializeComponent();
            _entidadeCaso = entidadeCaso;
            _caminho = System.IO.Path.Combine(GestorHelper.GetAtributoDoCaso(_entidadeCaso, "Pasta do Caso"), Lang.Label("Conclusoes"));
        }
        private void CarregarInformacoesDoCaso()
        {
            // Cleared first so that running the loader again does not append a second copy of the
            // paragraphs.
            RichTextBoxHelper.LimparTexto(rtbDados);
            JObject jAtributosObjeto = _entidadeCaso.GetJAtributos();
            // Default definition of the "Caso" entity, used to map model attribute names to their
            // interface names.
            EntidadePadrao entidadePadraoCaso = GestorHelper.ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Caso");
            // Interface names kept out of the rich text box; Nome is shown in tbNomeCaso instead.
            List<string> camposExibir = new List<string> { "Nome", "Conclusões", "Destinatário", "Forma de Envio" };
            tbNomeCaso.Text = GestorHelper.GetAtributoDoCaso(_entidadeCaso, "Nome");
            foreach (AtributoModelo atributoModelo in _entidadeCaso.EntidadeModelo.Atributos)
            {
                AtributoPadrao atributoPadrao = entidadePadraoCaso.Atributos.FirstOrDefault(ent => ent.NomeNoCaseboard == atributoModelo.Nome);
                // Attributes with no default mapping are always printed, and mapped ones only when
                // their interface name is not excluded. For example, an attribute mapped to
                // "Destinatário" is skipped, while an unmapped custom attribute appears.
                if (atributoPadrao == null || !camposExibir.Contains(atributoPadrao.NomeNaInterface))
                {
                    _atributoHelperGetParametros.AtributoModelo = atributoModelo;
                    // One paragraph per attribute, with the display name as heading and the
                    // unmasked string value as text.
                    RichTextBoxHelper.InserirParagrafo(rtbDados, atributoModelo.NomeExibicao, AtributoHelper.GetValorAtributo(jAtributosObjeto, _atributoHelperGetParametros).ToString());
                }
            }
        }
        private void CarregarEnvolvidosNoCaso()
        {
            // Ids arrive as int but RecuperaEntidadesPelosIDs takes long, hence the second list
            // and the widening loop.
            List<int> idPessoasVinculadas = new List<int>();
            List<long> ids = new List<long>();
            idPessoasVinculadas.AddRange(WorkFlowBO.GetEntidadesEnvolvimentoDoCaso(_entidadeCaso.IdBanco, TipoEnvolvimento.Alvo, App.ConfiguracaoCaseboard.Conexao));
            idPessoasVinculadas.AddRange(WorkFlowBO.GetEntidadesEnvolvimentoDoCaso(_entidadeCaso.IdBanco, TipoEnvolvimento.Alvo, App.ConfiguracaoCaseboard.Conexao));
            idPessoasVinculadas.AddRange(WorkFlowBO.GetEntidadesEnvolvimentoDoCaso(_entidadeCaso.IdBanco, TipoEnvolvimento.Alvo, App.ConfiguracaoCaseboard.Conexao));
            foreach (int id in idPessoasVinculadas)
            {
                ids.Add(Convert.ToInt64(id));
            }

            // With no ids, the method returns before the database query and before the splash
            // update, so lbItens keeps its current visibility.
            if (ids.Count.Equals(0))
                return;
            // Result blocks the UI thread until the query finishes; a failure surfaces as an
            // AggregateException, which the Loaded handler shows in a message box.
            List<Entidade> envolvidos = EntidadeBO.RecuperaEntidadesPelosIDs(App.Modelo, ids, App.ConfiguracaoCaseboard.Conexao, App.UsuarioLogado).Result;
            lbItens.ItemsSource = envolvidos;
            AlterarVisibilidadeSplashEnvolvidos();
        }
        private void CarregarCamposDeConclusaoDoCaso()
        {
            stkCampos.Children.Clear();
            // Convert.ToInt32 turns a null string into 0 and throws FormatException on non-numeric
            // text.
            int modelo = Convert.ToInt32(GestorHelper.GetAtributoDoCaso(_entidadeCaso, "Modelo"));

            _camposInserir = GestorHelper.GetCamposDeConclusaoDoModelo(modelo);

            EntidadePadrao entidadePadraoCaso = GestorHelper.ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Caso");
            JObject jAtributos = _entidadeCaso.GetJAtributos();

            foreach (string atributo in _camposInserir)
            {
                // The model attribute is matched by Nome; the first match wins.
                AtributoModelo atribModelo = _entidadeCaso.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributo);
                // The helper returns a control whose kind depends on the attribute. The checks
                // below fill each kind it may return.
                UIElement control = AtributoUIHelper.CriarCampoAtributo(atribModelo, TipoObjeto.Entidade) as UIElement;

                _atributoHelperGetParametros.AtributoModelo = atribModelo;
                string valor = AtributoHelper.GetValorAtributo(jAtributos, _atributoHelperGetParametros).ToString();

                if (control is TextBox)
                {
                    (control as TextBox).Text = valor;
                }
                if (control is ComboBox)
                {
                    (control as ComboBox).Text = valor;
                }
                if (control is CheckBox)
                {
                    // Tri-state mapping: an empty value gives null (indeterminate), exactly "True"
                    // gives checked, and anything else, including "true", gives unchecked.
                    if (string.IsNullOrEmpty(valor))
                        (control as CheckBox).IsChecked = null;
                    else if (valor == "True")
                        (control as CheckBox).IsChecked = true;
                    else
                        (control as CheckBox).IsChecked = false;
                }
                // A Grid is the file-like editor. Child 0 is a Border holding an Image and child 1
                // is the name TextBox. An empty value leaves it blank.
                if (control is Grid && !string.IsNullOrEmpty(valor))
                {
                    Grid grid = control as Grid;
                    Image img = (grid.Children[0] as Border).Child as Image;
                    TextBox txt = (TextBox)grid.Children[1];
                    // The object form is needed to cast the value to Arquivo, FotoFace or Digital.
                    // It is reset to true afterwards because the parameter object is shared with
                    // later reads.
                    _atributoHelperGetParametros.RetornarComoString = false;
                    switch (atribModelo.Tipo)
                    {
                        case TipoDeDado.Arquivo:
                            Arquivo file = AtributoHelper.GetValorAtributo(jAtributos, _atributoHelperGetParametros) as Arquivo;
                            // The icon is chosen from the file extension, and Tag keeps the file
                            // object on the grid.
                            img.Source = ImagemHelper.FindIconForFilename(file.Extensao, true);
                            grid.Tag = file;
                            txt.Text = file.NomeArquivo;
                            break;
                        case TipoDeDado.FotoIdentificacao:
                            _atributoHelperGetParametros.RetornarComoString = false;
                            FotoFace fotoface = AtributoHelper.GetValorAtributo(jAtributos, _atributoHelperGetParametros) as FotoFace;
                            // The face is cropped out of the stored photo for the preview image.
                            img.Source = ReconhecimentoFacialHelper.GetFaceRecortada(fotoface);
                            grid.Tag = fotoface;
                            txt.Text = fotoface.NomeArquivo;
                            break;
                        case TipoDeDado.Digital:
                            _atributoHelperGetParametros.RetornarComoString = false;
                            Digital dig = AtributoHelper.GetValorAtributo(jAtributos, _atributoHelperGetParametros) as Digital;
                            img.Source = DigitalHelper.GetImagemDigital(dig);
                            grid.Tag = dig;
                            txt.Text = dig.NomeArquivo;
                            break;
                    }
                    // Restores string reads for the rest of this loop and for
                    // CarregarInformacoesDoCaso.
                    _atributoHelperGetParametros.RetornarComoString = true;
                }

                // Controls are stacked in the order of the model's conclusion fields.
                stkCampos.Children.Add(control);
            }

            foreach (FrameworkElement item in stkCampos.Children.OfType<FrameworkElement>())
            {
                // The same margin is applied to every control once all of them are added.
                item.Margin = new Thickness(5, 10, 5, 10);
            }
        }
        private void CarregarArquivosDeConclusaoDoCaso()
        {
            // Rebuilt from the stored conclusion files of this case id, so no stale entries
            // remain.
            lbArquivos.Items.Clear();
            foreach (ArquivoTarefa arquivoTarefa in ArquivoCasoHelper.GetArquivos(ArquivoCaso.Conclusao, _entidadeCaso.IdBanco))
            {
                lbArquivos.Items.Add(arquivoTarefa);
            }
            AlterarVisibilidadeSplashArquivos();
        }

        private void AlterarVisibilidadeSplashEnvolvidos()
        {
            // An empty list shows the placeholder grid instead. Hidden rather than Collapsed keeps
            // the layout space.
            if (lbItens.Items.Count.Equals(0))
            {
                grdEnvolvidos.Visibility = Visibility.Visible;
                lbItens.Visibility = Visibility.Hidden;
            }
            else
            {
                grdEnvolvidos.Visibility = Visibility.Hidden;
                lbItens.Visibility = Visibility.Visible;
            }
        }
        private void AlterarVisibilidadeSplashArquivos()
        {
            if (lbArquivos.Items.Count.Equals(0))
            {
                grdArquivos.Visibility = Visibility.Visible;
                lbArquivos.Visibility = Visibility.Hidden;
            }
            else
            {
                grdArquivos.Visibility = Visibility.Hidden;
                lbArquivos.Visibility = Visibility.Visible;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // All loaders share one try, so an exception in one stops the ones after it. For
            // example, a failure while building the fields skips the info text, involved entities,
            // files and icon.
            try
            {
                CarregarCamposDeConclusaoDoCaso();
                CarregarInformacoesDoCaso();
                CarregarEnvolvidosNoCaso();
                CarregarArquivosDeConclusaoDoCaso();
                imgIcone.Source = IconeHelper.GetIcone(_entidadeCaso.Icone);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void btnAdicionar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog
                {
                    Title = Lang.Label("Abrir"),
                    Multiselect = true,
                    Filter = Lang.Label("Todos_os_Arquivos")
                };
                if (openFileDialog.ShowDialog() != true)
                    return;
                bool atribuirEmLote = false;
                // After OK at least one file is selected, so this asks about batch mode only when
                // two or more are chosen.
                if (!openFileDialog.FileNames.Count().Equals(1))
                {
                    // Cancel aborts and Yes turns batch mode on; any other answer continues with
                    // batch mode off.
                    switch (MessageBox.Show(Lang.Message("Voce_selecionou_varios_arquivos_para_adicao_Deseja_adicionar_os_atributos_em_lote"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta))
                    {
                        case MessageBoxResult.Cancel:
                            return;
                        case MessageBoxResult.Yes:
                            atribuirEmLote = true;
                            break;
                    }
                }
                // The edit dialog receives the chosen paths, the case id, the destination folder
                // and the batch flag. Its ArquivosInserir holds the accepted entries.
                ArquivoEditar janelaArquivoEditar = new ArquivoEditar(openFileDialog.FileNames, _entidadeCaso.IdBanco, _caminho, true, atribuirEmLote);
                if (janelaArquivoEditar.ShowDialog() != true)
                    return;
                // The list is filled from the dialog result before the folder is created and the
                // files are linked.
                foreach (ArquivoTarefa arquivoTarefa in janelaArquivoEditar.ArquivosInserir)
                {
                    lbArquivos.Items.Add(arquivoTarefa);
                }

                // Created lazily on the first add; CreateDirectory also creates any missing parent
                // folders.
                if (!Directory.Exists(_caminho))
                    Directory.CreateDirectory(_caminho);

                // Links the accepted entries to the case, passing the original paths along with
                // the destination folder.
                ArquivoCasoHelper.VincularArquivosNoCaso(janelaArquivoEditar.ArquivosInserir, _caminho, _entidadeCaso, openFileDialog.FileNames);
                AlterarVisibilidadeSplashArquivos();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }                
        private void btnRemover_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only a No answer stops the removal; any other result continues.
                if (MessageBox.Show(Lang.Message("Deseja_remover_este_arquivo_da_conclusao_do_caso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                    return;
                // Remove is enabled only while an item is selected, as set in
                // lbArquivos_SelectionChanged.
                ArquivoTarefa arquivo = lbArquivos.SelectedItem as ArquivoTarefa;
                // The stored link is removed before the list entry. If the helper throws, the item
                // stays listed and the error is shown.
                ArquivoCasoHelper.RemoverArquivoVinculadoAoCaso(arquivo);               
                lbArquivos.Items.Remove(arquivo);
                AlterarVisibilidadeSplashArquivos();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void lbArquivos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Keeps btnRemover in step with the selection, so removal needs a selected file.
                if (lbArquivos.SelectedItem == null)
                    btnRemover.IsEnabled = false;                
                else
                    btnRemover.IsEnabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
