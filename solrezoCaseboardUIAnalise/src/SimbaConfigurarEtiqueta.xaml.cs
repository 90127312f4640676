/*
 * Lets the user compose a label template for each Simba entity and link type, and saves the
 * templates to the Simba configuration. The constructor fills a tree with one node per entity or
 * link model, and each node carries a ConfiguracaoEtiqueta in its Tag. Selecting a node lists the
 * model's visible attributes as draggable labels and loads its stored template into the rich text
 * box. Leaving the node writes the box text back into the matching EtiquetaSimba in
 * EtiquetasSimba. Attributes are inserted as "{display text}" by drag and drop or by double-click;
 * confirm writes the list to App.ParametrosSimba and its file, while cancel clears the list and
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for SimbaConfigurarEtiqueta.xaml
    /// </summary>
    public partial class SimbaConfigurarEtiqueta : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Toggled by each drop that reaches rtbComposicaoEtiqueta_PreviewDrop. A drop that finds
        /// it false goes through and sets it; the next drop finds it true, is marked handled and
        /// resets it, so drops alternate between passing and being stopped.
        /// </summary>
        private bool dropped = false;
        /// <summary>
        /// Caret position recorded in rtbComposicaoEtiqueta_PreviewDrop; it stays null until the
        /// first drop, and listaDeCampos_GotMouseCapture moves the caret back to it once it is set.
        /// </summary>
        private TextPointer posicaoDrop = null;

        /// <summary>
        /// Set to true only by btnConfirmar_Click after the templates are written; it stays false
        /// when the window closes through cancel or any other way, so the caller can tell whether
        /// to go on.
        /// </summary>
        public bool Continuar = false;

        EntidadeVisual EntidadeVisual { get; set; }
        ParametrosSimba ParametrosSimba { get; set; }

        /// <summary>
        /// Working list of templates, one EtiquetaSimba per item, matched by NomeItem against the
        /// model Nome. Every save, restore and confirm finds its entry with FirstOrDefault, so each
        /// model shown in the tree needs an entry with exactly its name.
        /// </summary>
        List<EtiquetaSimba> EtiquetasSimba { get; set; }
        /// <summary>
        /// The standard item whose Provedor is "Simba"; its Entidades and Ligacoes turn the display
        /// names chosen in the Carregar methods into Caseboard model names.
        /// </summary>
        private ItemPadrao itemPadrao { get; set; }

        public SimbaConfigurarEtiqueta()
        {
            InitializeComponent();


            // Both lookups must run before the Carregar calls below, which read itemPadrao, and
            // before any selection handler, which reads EtiquetasSimba.
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(item => item.Provedor == "Simba");
            EtiquetasSimba = App.ParametrosSimba.Etiquetas;

            tviEntidades.Header = new UCTreeViewItem(Lang.Label("Entidades"), "EntidadeAzul");
            tviLigacoes.Header = new UCTreeViewItem(Lang.Label("Ligacoes"), "LigacaoAzul");

            // Adds five children under tviEntidades and four under tviLigacoes, in this order.
            // Later, the Parent of each child decides whether its Tag holds an EntidadeModelo or a
            // LigacaoModelo.
            CarregarEntidadeModeloDosItensSimba(ItemSimba.PessoaFisica);
            CarregarEntidadeModeloDosItensSimba(ItemSimba.PessoaJuridica);
            CarregarEntidadeModeloDosItensSimba(ItemSimba.Conta);
            CarregarEntidadeModeloDosItensSimba(ItemSimba.Endereco);
            CarregarEntidadeModeloDosItensSimba(ItemSimba.Telefone);
            CarregarLigacaoModeloDosItensSimba(ItemSimba.EnderecoX);
            CarregarLigacaoModeloDosItensSimba(ItemSimba.UsuarioProprietario);
            CarregarLigacaoModeloDosItensSimba(ItemSimba.TransacaoFinanceira);
            CarregarLigacaoModeloDosItensSimba(ItemSimba.TitularDaConta);

        }

        /// <summary>
        /// Rebuilds the attribute list: each Label gets the attribute key as Name and its display
        /// text as Content. The three mouse handlers give every label drag support, and the text
        /// they insert comes from Content. For example, an attribute shown as Cidade inserts
        /// "{Cidade}".
        /// </summary>
        public void PreencherListaDeAtributosParaEtiqueta(Dictionary<string, string> campos) 
        {
            listaDeCampos.Items.Clear();

            foreach (KeyValuePair<string, string> campo in campos)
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
        /// Maps Nome to NomeExibicao for the attributes that have Visivel set, in model order; with
        /// none visible the result is empty and the list ends up blank. Two visible attributes with
        /// the same Nome make Dictionary.Add throw ArgumentException.
        /// </summary>
        public Dictionary<string, string> ListarAtributosVisiveis(EntidadeModelo entidadeModelo) 
        {
            Dictionary<string, string> atributos = new Dictionary<string, string>();

            foreach (AtributoModelo atributo in entidadeModelo.Atributos.Where(atr => atr.Visivel))
            {
                atributos.Add(atributo.Nome, atributo.NomeExibicao);
            }

            return atributos;
        }

        /// <summary>
        /// Same mapping as the EntidadeModelo overload, applied to the attributes of a link model.
        /// </summary>
        public Dictionary<string, string> ListarAtributosVisiveis(LigacaoModelo ligacaoModelo)
        {
            Dictionary<string, string> atributos = new Dictionary<string, string>();

            foreach (AtributoModelo atributo in ligacaoModelo.Atributos.Where(atr => atr.Visivel))
            {
                atributos.Add(atributo.Nome, atributo.NomeExibicao);
            }

            return atributos;
        }

        /// <summary>
        /// Shows the attribute list and the stored template for an entity model. The stored
        /// template replaces the whole box when it differs from EtiquetaPadrao. When they match,
        /// the default is written instead, unless it is null, in which case the box keeps the
        /// previous node's text.
        /// </summary>
        public void PreencherTextoFormatacaoEtiquetas(EntidadeModelo entidadeModelo)
        {
            PreencherListaDeAtributosParaEtiqueta(ListarAtributosVisiveis(entidadeModelo));

            string etiqueta = EtiquetasSimba.Where(x => x.NomeItem == entidadeModelo.Nome).FirstOrDefault().ConfiguracaoEtiqueta;
            List<string> camposEtiqueta = ObjetoHelper.ListarCamposEtiqueta(etiqueta);

            if (etiqueta != entidadeModelo.EtiquetaPadrao)
            {
                // SelectAll followed by setting Selection.Text replaces the entire document with
                // the string as plain text, dropping any formatting.
                rtbComposicaoEtiqueta.SelectAll();
                rtbComposicaoEtiqueta.Selection.Text = etiqueta;
            }
            else
            {
                if (entidadeModelo.EtiquetaPadrao != null)
                {
                    rtbComposicaoEtiqueta.SelectAll();
                    rtbComposicaoEtiqueta.Selection.Text = entidadeModelo.EtiquetaPadrao;
                }
            }
        }

        /// <summary>
        /// Link counterpart of the entity overload, with the same lookup by Nome in EtiquetasSimba
        /// and the same choice between the stored and the default template.
        /// </summary>
        public void PreencherTextoFormatacaoEtiquetas(LigacaoModelo ligacaoModelo)
        {
            PreencherListaDeAtributosParaEtiqueta(ListarAtributosVisiveis(ligacaoModelo));

            string etiqueta = EtiquetasSimba.Where(x => x.NomeItem == ligacaoModelo.Nome).FirstOrDefault().ConfiguracaoEtiqueta;
            List<string> camposEtiqueta = ObjetoHelper.ListarCamposEtiqueta(etiqueta);

            if (etiqueta != ligacaoModelo.EtiquetaPadrao)
            {
                rtbComposicaoEtiqueta.SelectAll();
                rtbComposicaoEtiqueta.Selection.Text = etiqueta;
            }
            else
            {
                if (ligacaoModelo.EtiquetaPadrao != null)
                {
                    rtbComposicaoEtiqueta.SelectAll();
                    rtbComposicaoEtiqueta.Selection.Text = ligacaoModelo.EtiquetaPadrao;
                }
            }
        }

        /// <summary>
        /// Maps the enum value to the display name used in itemPadrao.Ligacoes, resolves the
        /// Caseboard link model through NomeNoCaseboard, and appends a tree node whose Tag wraps
        /// that model in a ConfiguracaoEtiqueta. Only the four link values set a name; any other
        /// value leaves it empty.
        /// </summary>
        private void CarregarLigacaoModeloDosItensSimba(ItemSimba itemSimba)
        {
            string nomeInterface = string.Empty;
            switch (itemSimba)
            {
                case ItemSimba.EnderecoX:
                    {
                        nomeInterface = "Endereço Ligação";
                        break;
                    }
                case ItemSimba.UsuarioProprietario:
                    {
                        nomeInterface = "Usuário/Proprietário";
                        break;
                    }
                case ItemSimba.TransacaoFinanceira:
                    {
                        nomeInterface = "Transação Financeira";
                        break;
                    }
                case ItemSimba.TitularDaConta:
                    {
                        nomeInterface = "Titular de Conta";
                        break;
                    }
            }

            // The strings above must equal NomeNaInterface exactly, accents included. With no
            // match ligacaoPadrao is null and the next line throws, which aborts the constructor.
            LigacaoPadrao ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nomeInterface);
            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            ConfiguracaoEtiqueta configuracaoEtiqueta = new ConfiguracaoEtiqueta();
            configuracaoEtiqueta.LigacaoModelo = ligacaoModelo;

            TreeViewItem item = new TreeViewItem();
            item.Tag = configuracaoEtiqueta;
            item.Header = new UCTreeViewItem(ligacaoModelo.NomeExibicao, "LigacaoAmarelo");

            tviLigacoes.Items.Add(item);
        }

        /// <summary>
        /// Entity counterpart: the five entity values map to names looked up in
        /// itemPadrao.Entidades, and each resulting node goes under tviEntidades with the
        /// EntidadeAmarelo header icon.
        /// </summary>
        private void CarregarEntidadeModeloDosItensSimba(ItemSimba itemSimba)
        {
            string nomeInterface = string.Empty;
            switch (itemSimba)
            {
                case ItemSimba.PessoaFisica:
                    {
                        nomeInterface = "Pessoa Física";
                        break;
                    }
                case ItemSimba.PessoaJuridica:
                    {
                        nomeInterface = "Pessoa Jurídica";
                        break;
                    }
                case ItemSimba.Conta:
                    {
                        nomeInterface = "Conta Bancária";
                        break;
                    }
                case ItemSimba.Endereco:
                    {
                        nomeInterface = "Endereço";
                        break;
                    }
                case ItemSimba.Telefone:
                    {
                        nomeInterface = "Telefone";
                        break;
                    }
            }

            // As with links, a name with no match leaves entidadePadrao null, and the model lookup
            // below throws.
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == nomeInterface);
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            ConfiguracaoEtiqueta configuracaoEtiqueta = new ConfiguracaoEtiqueta();
            configuracaoEtiqueta.EntidadeModelo = entidadeModelo;

            TreeViewItem item = new TreeViewItem();
            item.Tag = configuracaoEtiqueta;
            item.Header = new UCTreeViewItem(entidadeModelo.NomeExibicao, "EntidadeAmarelo");

            tviEntidades.Items.Add(item);
        }

        /// <summary>
        /// While the left button is down, each mouse move starts a copy drag carrying "{display
        /// text}" as a string. DoDragDrop does not return until the drop ends, and the drag source
        /// passed is the window, not the label.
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
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Release the capture taken in label_MouseDown when the label holds it.
        /// </summary>
        private void label_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only the label that holds capture releases it, because Mouse.Capture(null)
                // clears capture for the whole application.
                if (((UIElement)sender).IsMouseCaptured == true)
                {
                    Mouse.Capture(null);
                }
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Gives mouse capture to the pressed label, but only when the window itself does not hold
        /// capture. This keeps MouseMove and MouseUp arriving at the label while the pointer moves
        /// off it to start a drag.
        /// </summary>
        private void label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Label label = sender as Label;
                if (IsMouseCaptured == false)
                {
                    label.CaptureMouse();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void cbMostrarTitulos_Checked(object sender, RoutedEventArgs e)
        {            
        }

        private void cbMostrarTitulos_Unchecked(object sender, RoutedEventArgs e)
        {              
        }

        /// <summary>
        /// Replaces the box with the selected model's EtiquetaPadrao and stores it in
        /// EtiquetasSimba at once, without waiting for the node to be left. Parent decides whether
        /// the entity or the link model is used.
        /// </summary>
        private void UsarEtiquetaPadrao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewItem tviEntidadeLigacao = tvEntidadesLigacoes.SelectedItem as TreeViewItem;
                ConfiguracaoEtiqueta configuracaoEtiqueta = tviEntidadeLigacao.Tag as ConfiguracaoEtiqueta;

                if (tviEntidadeLigacao.Parent == tviEntidades)
                {
                    rtbComposicaoEtiqueta.SelectAll();
                    rtbComposicaoEtiqueta.Selection.Text = configuracaoEtiqueta.EntidadeModelo.EtiquetaPadrao;
                    // The value stored is the text read back from the box, not EtiquetaPadrao
                    // itself, so it matches what the box returns on later saves.
                    EtiquetasSimba.Where(x => x.NomeItem == configuracaoEtiqueta.EntidadeModelo.Nome).FirstOrDefault().ConfiguracaoEtiqueta = rtbComposicaoEtiqueta.Selection.Text;
                }
                else
                {                    
                    rtbComposicaoEtiqueta.SelectAll();
                    rtbComposicaoEtiqueta.Selection.Text = configuracaoEtiqueta.LigacaoModelo.EtiquetaPadrao;
                    EtiquetasSimba.Where(x => x.NomeItem == configuracaoEtiqueta.LigacaoModelo.Nome).FirstOrDefault().ConfiguracaoEtiqueta = rtbComposicaoEtiqueta.Selection.Text;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Inserts the "{display text}" of the double-clicked label at the caret, then gives focus
        /// back to the box so typing continues at that point.
        /// </summary>
        private void listaDeCampos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (sender is ListBox myListBox) // is evaluates whether the type is compatible and if so, casts and assigns
                {
                    if (myListBox.SelectedItem is Label label) // This checks whether the type is compatible.
                    {
                        rtbComposicaoEtiqueta.CaretPosition.InsertTextInRun("{" + label.Content.ToString() + "}");
                    }
                }

                rtbComposicaoEtiqueta.Focus();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// When the list takes mouse capture after a drop has been recorded, the box is focused and
        /// its caret is put back at posicaoDrop.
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
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Records the caret position at the moment of the drop, then applies the dropped toggle.
        /// Setting e.Handled in this preview stage keeps the RichTextBox from inserting the dragged
        /// text for that drop.
        /// </summary>
        private void rtbComposicaoEtiqueta_PreviewDrop(object sender, DragEventArgs e)
        {
            try
            {
                if (sender is RichTextBox myListBox) // is evaluates whether the type is compatible and if so, casts and assigns
                {
                    posicaoDrop = myListBox.CaretPosition;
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
        /// Saves the box text for the node being left, then shows the newly selected node. The save
        /// must come first, because PreencherTextoFormatacaoEtiquetas overwrites the box; reversing
        /// the order would store the new node's template under the old one.
        /// </summary>
        private void tvEntidadesLigacoes_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (tvEntidadesLigacoes.SelectedItem == null)
                {
                    return;
                }

                #region "Salva em memória a etiqueta que estava sendo editada, caso tenha mudado de item na arvore"
                //ajusta a etiqueta na memória conforme a seleção, antes de exibir a próxima
                //caso esteja sem nada selecionado, não executa esta rotina                
                if ((e.OldValue != null) && (e.OldValue as TreeViewItem != tviEntidades) && (e.OldValue as TreeViewItem != tviLigacoes))
                {
                    if (e.OldValue as TreeViewItem != tviEntidades || e.OldValue as TreeViewItem != tviLigacoes)
                    {
                        if (e.OldValue != null)
                        {
                            // Parent tells an entity child from a link child. The text is kept
                            // both on the node's ConfiguracaoEtiqueta and in the matching
                            // EtiquetaSimba.
                            if (((TreeViewItem)e.OldValue).Parent == tviEntidades)
                            {
                                TreeViewItem tviEntidadeLigacao = e.OldValue as TreeViewItem;
                                ConfiguracaoEtiqueta configuracaoEtiqueta = tviEntidadeLigacao.Tag as ConfiguracaoEtiqueta;

                                rtbComposicaoEtiqueta.SelectAll();
                                configuracaoEtiqueta.EtiquetaConfigurada = rtbComposicaoEtiqueta.Selection.Text;
                                tviEntidadeLigacao.Tag = configuracaoEtiqueta;

                                EtiquetasSimba.Where(x => x.NomeItem == configuracaoEtiqueta.EntidadeModelo.Nome).FirstOrDefault().ConfiguracaoEtiqueta = rtbComposicaoEtiqueta.Selection.Text;
                            }
                            else
                            {
                                TreeViewItem tviEntidadeLigacao = e.OldValue as TreeViewItem;
                                ConfiguracaoEtiqueta configuracaoEtiqueta = tviEntidadeLigacao.Tag as ConfiguracaoEtiqueta;

                                rtbComposicaoEtiqueta.SelectAll();
                                configuracaoEtiqueta.EtiquetaConfigurada = rtbComposicaoEtiqueta.Selection.Text;
                                tviEntidadeLigacao.Tag = configuracaoEtiqueta;

                                EtiquetasSimba.Where(x => x.NomeItem == configuracaoEtiqueta.LigacaoModelo.Nome).FirstOrDefault().ConfiguracaoEtiqueta = rtbComposicaoEtiqueta.Selection.Text;
                            }
                        }
                    }
                }
                #endregion

                //fiz esse teste por causa do selecteditemchange do componente. Estava dando erro caso não fosse armazenado nenhuma edição na tree (porque verifica se tem filhos)
                if (tvEntidadesLigacoes.SelectedItem == tviEntidades || tvEntidadesLigacoes.SelectedItem == tviLigacoes)
                {
                    // Selecting a root empties the box and the attribute list and stops, since a
                    // root has no ConfiguracaoEtiqueta to display.
                    rtbComposicaoEtiqueta.SelectAll();
                    rtbComposicaoEtiqueta.Selection.Text = string.Empty;
                    listaDeCampos.Items.Clear();
                    return;
                }

                //toca a rotina de exibição
                TreeViewItem tviEntidadeLigacao2 = tvEntidadesLigacoes.SelectedItem as TreeViewItem;
                // Children of tviEntidades carry an EntidadeModelo; every other child is treated
                // as a link.
                if (tviEntidadeLigacao2.Parent == tviEntidades)
                {
                    EntidadeModelo entidadeModelo = ((ConfiguracaoEtiqueta)tviEntidadeLigacao2.Tag).EntidadeModelo;
                    PreencherTextoFormatacaoEtiquetas(entidadeModelo);
                }
                else
                {
                    LigacaoModelo ligacaoModelo = ((ConfiguracaoEtiqueta)tviEntidadeLigacao2.Tag).LigacaoModelo;
                    PreencherTextoFormatacaoEtiquetas(ligacaoModelo);
                }

                e.Handled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Empties EtiquetasSimba and closes without writing the configuration file, so Continuar
        /// stays false.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EtiquetasSimba.Clear();
                Close();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Edits are saved only when a node is left, so the node still selected is committed here
        /// first. The null checks let confirm go ahead when a root is selected or nothing is.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewItem tviEntidadeLigacao2 = tvEntidadesLigacoes.SelectedItem as TreeViewItem;
                ConfiguracaoEtiqueta configuracaoEtiqueta = tviEntidadeLigacao2?.Tag as ConfiguracaoEtiqueta;

                if (configuracaoEtiqueta != null && tviEntidadeLigacao2.Parent == tviEntidades)
                {
                    rtbComposicaoEtiqueta.SelectAll();
                    configuracaoEtiqueta.EtiquetaConfigurada = rtbComposicaoEtiqueta.Selection.Text;


                    EtiquetasSimba.Where(x => x.NomeItem == configuracaoEtiqueta.EntidadeModelo.Nome).FirstOrDefault().ConfiguracaoEtiqueta = rtbComposicaoEtiqueta.Selection.Text;
                }
                else if (configuracaoEtiqueta != null)
                {
                    rtbComposicaoEtiqueta.SelectAll();
                    configuracaoEtiqueta.EtiquetaConfigurada = rtbComposicaoEtiqueta.Selection.Text;

                    EtiquetasSimba.Where(x => x.NomeItem == configuracaoEtiqueta.LigacaoModelo.Nome).FirstOrDefault().ConfiguracaoEtiqueta = rtbComposicaoEtiqueta.Selection.Text;
                }

                // Hands the edited list back to App.ParametrosSimba and writes the configuration
                // file; only after that does it set Continuar and close. If writing throws, the
                // window stays open and the message is shown.
                List<EtiquetaSimba> teste = EtiquetasSimba;
                App.ParametrosSimba.Etiquetas = teste;
                App.ParametrosSimba.GravarArquivoDeConfiguracoes();
                Continuar = true;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Resets every child of both roots to its model's EtiquetaPadrao, both on the node and in
        /// EtiquetasSimba, and rewrites the box only for the selected node. Nothing reaches the
        /// file until confirm.
        /// </summary>
        private void btnRestaurarPadroes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (TreeViewItem tviEntidadeLigacao in tviEntidades.Items)
                {
                    ConfiguracaoEtiqueta configuracaoEtiqueta = tviEntidadeLigacao.Tag as ConfiguracaoEtiqueta;
                    configuracaoEtiqueta.EtiquetaConfigurada = configuracaoEtiqueta.EntidadeModelo.EtiquetaPadrao;

                    EtiquetasSimba.Where(x => x.NomeItem == configuracaoEtiqueta.EntidadeModelo.Nome).FirstOrDefault().ConfiguracaoEtiqueta = configuracaoEtiqueta.EntidadeModelo.EtiquetaPadrao;

                    if (tvEntidadesLigacoes.SelectedItem == tviEntidadeLigacao)
                    {
                        rtbComposicaoEtiqueta.SelectAll();
                        rtbComposicaoEtiqueta.Selection.Text = configuracaoEtiqueta.EntidadeModelo.EtiquetaPadrao;
                    }
                }
                foreach (TreeViewItem tviEntidadeLigacao in tviLigacoes.Items)
                {
                    ConfiguracaoEtiqueta configuracaoEtiqueta = tviEntidadeLigacao.Tag as ConfiguracaoEtiqueta;
                    configuracaoEtiqueta.EtiquetaConfigurada = configuracaoEtiqueta.LigacaoModelo.EtiquetaPadrao;

                    EtiquetasSimba.Where(x => x.NomeItem == configuracaoEtiqueta.LigacaoModelo.Nome).FirstOrDefault().ConfiguracaoEtiqueta = configuracaoEtiqueta.LigacaoModelo.EtiquetaPadrao;

                    if (tvEntidadesLigacoes.SelectedItem == tviEntidadeLigacao)
                    {
                        rtbComposicaoEtiqueta.SelectAll();
                        rtbComposicaoEtiqueta.Selection.Text = configuracaoEtiqueta.LigacaoModelo.EtiquetaPadrao;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
    }
}
