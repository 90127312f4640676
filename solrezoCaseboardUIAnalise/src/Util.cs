/*
 * Turns a list of Entidade or Ligacao objects, or of their ListarEntidade or ListarLigacao
 * summaries, into a DataTable whose name, columns and value readers are all chosen by the type of
 * the first element. It also fills a TreeView with one node per entity model in App.Modelo, each
 * holding its decodable icons as children. Holding the left button while moving over a node starts
 * a copy drag of that node's first icon. WaitCursor swaps the global mouse override for an
 * animated cursor file and puts the previous one back on Dispose, so a using block restores it
 * even when an exception escapes. LigacaoSelecionar is a dialog listing candidate link models, and
 * it exposes the chosen one through LigacaoSelecionada once DialogResult is true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI;

namespace _solrezo.Caseboard.UI.Analise
{
    #region ToDataTable

    /// <summary>
    /// Extension methods on IList&lt;T&gt;; both methods call data.First(), which throws on an
    /// empty list, and both return null when the first element is of none of the handled types.
    /// </summary>
    public static class ToDataTable
    {
        #region Tela de Analise
        /// <summary>
        /// Builds one string column per visible attribute display name, first from the first
        /// element's model and then from the default attributes. A name already present is skipped,
        /// so a default attribute that shares a display name with a model attribute fills the same
        /// column.
        /// </summary>
        public static DataTable ToDataTables<T>(this IList<T> data)
        {
            DataTable dataTable = new DataTable();

            var atributosDoObjeto = new List<AtributoModelo>();
            // The first element alone decides the table name, the attribute set and which helper
            // reads every item, so all items are expected to share its type; for an item of
            // another type the as cast below yields null.
            var primeiroElemento = data.First();
            if (primeiroElemento is Entidade)
            {
                
                dataTable.TableName = (primeiroElemento as Entidade).EntidadeModelo.NomeExibicao;
                atributosDoObjeto = EntidadeModeloHelper.GetAtributos(App.Modelo, (primeiroElemento as Entidade).EntidadeModelo.Nome);
            }
            else if (primeiroElemento is Ligacao)
            {
                
                dataTable.TableName = (primeiroElemento as Ligacao).LigacaoModelo.NomeExibicao;
                atributosDoObjeto = LigacaoModeloHelper.GetAtributos(App.Modelo, (primeiroElemento as Ligacao).LigacaoModelo.Nome);
            }
            else
            { return null; }
            // Default attributes are added after the model attributes, so their columns come after
            // the model columns in the table.
            var atributosPadrao = AtributoHelper.GetAtributosPadraoEntidade(false, false);

            foreach (var atributo in atributosDoObjeto.Where(atr => atr.Visivel == true))
                if (!dataTable.Columns.Contains(atributo.NomeExibicao))
                    dataTable.Columns.Add(atributo.NomeExibicao, typeof(string));

            foreach (var atributo in atributosPadrao.Where(atr => atr.Visivel == true))
                if (!dataTable.Columns.Contains(atributo.NomeExibicao))
                    dataTable.Columns.Add(atributo.NomeExibicao, typeof(string));

            // One parameter object is reused for every cell and only AtributoModelo changes per
            // attribute, so the masking and string flags set here apply to every value read.
            AtributoHelperGetParametros parametroAtributo = new AtributoHelperGetParametros();
            parametroAtributo.AplicarMascara = true;
            parametroAtributo.RetornarComoString = true;
            foreach (var item in data)
            {
                var row = dataTable.NewRow();

                foreach (var atributo in atributosDoObjeto.Where(atr => atr.Visivel == true))
                {
                    // An attribute with an empty display name is skipped, so no cell is written
                    // for it.
                    if (atributo.NomeExibicao != string.Empty)
                    {
                        string valorAtributo = string.Empty;
                        parametroAtributo.AtributoModelo = atributo;
                        if (primeiroElemento is Entidade)
                            valorAtributo = EntidadeHelper.GetValorAtributo(item as Entidade, parametroAtributo)?.ToString();
                        else if (primeiroElemento is Ligacao)
                            valorAtributo = LigacaoHelper.GetValorAtributo(item as Ligacao, parametroAtributo)?.ToString();
                        // Cells are addressed by display name, so two visible model attributes
                        // named the same write to one column and the later one in the list wins.
                        row[atributo.NomeExibicao] = valorAtributo;
                    }
                }

                foreach (var atributo in atributosPadrao.Where(atr => atr.Visivel == true))
                {
                    if (atributo.NomeExibicao != string.Empty)
                    {
                        string valorAtributo = string.Empty;
                        parametroAtributo.AtributoModelo = atributo;
                        if (primeiroElemento is Entidade)
                            valorAtributo = EntidadeHelper.GetValorAtributo(item as Entidade, parametroAtributo)?.ToString();
                        else if (primeiroElemento is Ligacao)
                            valorAtributo = LigacaoHelper.GetValorAtributo(item as Ligacao, parametroAtributo)?.ToString();
                        // Default attributes are written after model attributes, so when both
                        // share a display name, for example a model attribute and a default one
                        // both shown as the same label, the default attribute's value is the one
                        // kept in the row.
                        row[atributo.NomeExibicao] = valorAtributo;
                    }
                }

                dataTable.Rows.Add(row);
            }

            return dataTable;
        }
        #endregion

        #region Tela de sumario da analise
        /// <summary>
        /// Builds a table with a fixed schema for summary rows: ListarEntidade gives a table named
        /// Entidades with int count columns, and ListarLigacao gives one named Ligacoes with a
        /// double EtiquetaNumerica column, the other columns being strings.
        /// </summary>
        public static DataTable ToSummaryDataTables<T>(this IList<T> data)
        {
            DataTable dataTable = new DataTable();

            var primeiroElemento = data.First();
            if (primeiroElemento is ListarEntidade)
            {
                dataTable.TableName = "Entidades";
                dataTable.Columns.Add("Tipo", typeof(string));
                dataTable.Columns.Add("Etiqueta", typeof(string));
                dataTable.Columns.Add("Ligacoes", typeof(int));
                dataTable.Columns.Add("EntidadesLigadas", typeof(int));
                dataTable.Columns.Add("TiposLigacoes", typeof(int));
                dataTable.Columns.Add("TiposEntidadesLigadas", typeof(int));
                dataTable.Columns.Add("Fonte", typeof(string));
            }
            else if (primeiroElemento is ListarLigacao)
            {
                dataTable.TableName = "Ligacoes";
                dataTable.Columns.Add("Tipo", typeof(string));
                dataTable.Columns.Add("Etiqueta", typeof(string));
                dataTable.Columns.Add("EtiquetaNumerica", typeof(double));
                dataTable.Columns.Add("EntidadeOrigem", typeof(string));
                dataTable.Columns.Add("EtiquetaOrigem", typeof(string));
                dataTable.Columns.Add("Direcao", typeof(string));
                dataTable.Columns.Add("EntidadeDestino", typeof(string));
                dataTable.Columns.Add("EtiquetaDestino", typeof(string));
                dataTable.Columns.Add("Fonte", typeof(string));
            }
            else
            { return null; }

            // Each row is filled according to the type of the first element, not of the current
            // item, so every item is cast to that type.
            foreach (var item in data)
            {
                var row = dataTable.NewRow();

                if (primeiroElemento is ListarEntidade)
                {
                    ListarEntidade entidadeSumario = item as ListarEntidade;
                    dataTable.TableName = "Entidades";
                    row["Tipo"] = entidadeSumario.Tipo;
                    row["Etiqueta"] = entidadeSumario.Etiqueta;
                    row["Ligacoes"] = entidadeSumario.Ligacoes;
                    row["EntidadesLigadas"] = entidadeSumario.EntidadesLigadas;
                    row["TiposLigacoes"] = entidadeSumario.TiposLigacoes;
                    row["TiposEntidadesLigadas"] = entidadeSumario.TiposEntidadesLigadas;
                    row["Fonte"] = entidadeSumario.Fonte;
                }
                else if (primeiroElemento is ListarLigacao)
                {
                    ListarLigacao ligacaoSumario = item as ListarLigacao;
                    row["Tipo"] = ligacaoSumario.Tipo;
                    row["Etiqueta"] = ligacaoSumario.Etiqueta;
                    row["EtiquetaNumerica"] = ligacaoSumario.EtiquetaNumerica;
                    row["EntidadeOrigem"] = ligacaoSumario.EntidadeOrigem;
                    row["EtiquetaOrigem"] = ligacaoSumario.EtiquetaOrigem;
                    row["Direcao"] = ligacaoSumario.Direcao;
                    row["EntidadeDestino"] = ligacaoSumario.EntidadeDestino;
                    row["EtiquetaDestino"] = ligacaoSumario.EtiquetaDestino;
                    row["Fonte"] = ligacaoSumario.Fonte;
                }

                dataTable.Rows.Add(row);
            }

            return dataTable;
        }
        #endregion
    }

    #endregion

    #region TreeViewEntidadesModelo

    /// <summary>
    /// Builds the entity palette tree and wires the mouse handlers that give its nodes their hover
    /// cursor, click toggling and drag behaviour.
    /// </summary>
    public static class TreeViewEntidadesModelo
    {
        /// <summary>
        /// Appends one top-level node per entity model, sorted by display name, without clearing
        /// items already in the tree. Each icon string that IconeHelper turns into an image becomes
        /// an ImagemEntidade child sized 32x32. Strings that give null are left out, so a model
        /// with no decodable icon gets a node with no children.
        /// </summary>
        public static void CarregarTreeViewDeEntidades(TreeView tvEntidades)
        {
            
            Size TamanhoIcone = new Size(32, 32);
            foreach (EntidadeModelo entModelo in App.Modelo.Entidades.OrderBy(ent => ent.NomeExibicao))
            {
                TreeViewItem tviEntidade = new TreeViewItem();
                tviEntidade.Header = new UCTreeViewItem(entModelo.NomeExibicao, "Entidade");

                tviEntidade.MouseMove += TreeViewItemEntidadeOnMouseMove;
                // The lambdas capture the tree itself, so entering any node switches the whole
                // tree to a hand cursor and leaving it puts the arrow back.
                tviEntidade.MouseEnter += (sender, mouseEventArgs) => TreeViewItemEntidadeOnMouseEnter(tvEntidades);
                tviEntidade.MouseLeave += (sender, mouseEventArgs) => TreeViewItemEntidadeOnMouseLeave(tvEntidades);
                // Releasing the left button toggles expansion, so a plain click opens or closes
                // the node's icon list.
                tviEntidade.MouseLeftButtonUp += TviEntidade_MouseLeftButtonUp;

                System.Windows.Media.ImageSource iconSource = null;

                foreach (string iconeBase64 in entModelo.Icones)
                {
                    iconSource = IconeHelper.GetIcone(iconeBase64);
                    if (iconSource != null)
                    {
                        ImagemEntidade imgEntidade = new ImagemEntidade(iconeBase64, entModelo, iconSource, TamanhoIcone);
                        tviEntidade.Items.Add(imgEntidade);
                    }
                }

                tvEntidades.Items.Add(tviEntidade);
            }
        }

        private static void TviEntidade_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The cast throws if sender is not a TreeViewItem, so the null check only catches a
            // null sender.
            var temp = (TreeViewItem)sender;
            if (temp == null) return;

            temp.IsExpanded = !temp.IsExpanded;
        }

        private static void TreeViewItemEntidadeOnMouseLeave(TreeView panel)
        {
            panel.Cursor = Cursors.Arrow;
        }

        private static void TreeViewItemEntidadeOnMouseEnter(TreeView panel)
        {
            panel.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// A drag starts only while the left button is down; the drag source and the data are both
        /// the node's first ImagemEntidade, offered as a copy. A node with no icon children starts
        /// no drag. DoDragDrop blocks until the drop completes or is cancelled.
        /// </summary>
        private static void TreeViewItemEntidadeOnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var ImagemEntidade = ((sender as TreeViewItem).Items.OfType<ImagemEntidade>()).FirstOrDefault();

                if (ImagemEntidade != null)
                {
                    //Image recebe no droparea.
                    DragDrop.DoDragDrop(ImagemEntidade, ImagemEntidade, DragDropEffects.Copy);
                }
            }
        }
    }
    #endregion

    // Classe para controlar cursor
    public class WaitCursor : IDisposable
    {
        /// <summary>
        /// The override in effect at construction, possibly null; restoring null removes the
        /// override and lets elements show their own cursors again.
        /// </summary>
        private readonly System.Windows.Input.Cursor _previousCursor;

        /// <summary>
        /// Picks an animated cursor file from the Cursores folder under the application base
        /// directory. The default label shares the AnaliseDeVinculos branch, so any enum value
        /// without its own case gets that cursor. The Cursor constructor loads the file and throws
        /// if it cannot; the override is then left unchanged and no instance exists to dispose.
        /// </summary>
        public WaitCursor(TipoCursor tipoCursor = TipoCursor.AnaliseDeVinculos)
        {
            _previousCursor = Mouse.OverrideCursor;

            switch (tipoCursor)
            {
                default:
                case TipoCursor.AnaliseDeVinculos:
                    Mouse.OverrideCursor = new System.Windows.Input.Cursor(
                        System.AppDomain.CurrentDomain.BaseDirectory + @"Cursores\CursorAnaliseDeVinculos.ani");
                    break;
                case TipoCursor.BancoDeDados:
                    Mouse.OverrideCursor = new System.Windows.Input.Cursor(
                        System.AppDomain.CurrentDomain.BaseDirectory + @"Cursores\CursorBancoDeDados.ani");
                    break;
                case TipoCursor.Caseboard:
                    Mouse.OverrideCursor = new System.Windows.Input.Cursor(
                        System.AppDomain.CurrentDomain.BaseDirectory + @"Cursores\CursorCaseboard.ani");
                    break;
                case TipoCursor.Checkin:
                    Mouse.OverrideCursor = new System.Windows.Input.Cursor(
                        System.AppDomain.CurrentDomain.BaseDirectory + @"Cursores\CursorCheckin.ani");
                    break;
                case TipoCursor.Designer:
                    Mouse.OverrideCursor = new System.Windows.Input.Cursor(
                        System.AppDomain.CurrentDomain.BaseDirectory + @"Cursores\CursorDesigner.ani");
                    break;
                case TipoCursor.Grafico:
                    Mouse.OverrideCursor = new System.Windows.Input.Cursor(
                        System.AppDomain.CurrentDomain.BaseDirectory + @"Cursores\CursorGrafico.ani");
                    break;
                case TipoCursor.Mapa:
                    Mouse.OverrideCursor = new System.Windows.Input.Cursor(
                        System.AppDomain.CurrentDomain.BaseDirectory + @"Cursores\CursorMapa.ani");
                    break;
                case TipoCursor.Pesquisa:
                    Mouse.OverrideCursor = new System.Windows.Input.Cursor(
                        System.AppDomain.CurrentDomain.BaseDirectory + @"Cursores\CursorPesquisa.ani");
                    break;
                case TipoCursor.PesquisaFace:
                    Mouse.OverrideCursor = new System.Windows.Input.Cursor(
                        System.AppDomain.CurrentDomain.BaseDirectory + @"Cursores\CursorFacial.ani");
                    break;
                case TipoCursor.PesquisaDigital:
                    Mouse.OverrideCursor = new System.Windows.Input.Cursor(
                        System.AppDomain.CurrentDomain.BaseDirectory + @"Cursores\CursorDigital.ani");
                    break;
                case TipoCursor.PesquisaEnriquecimento:
                    Mouse.OverrideCursor = new System.Windows.Input.Cursor(
                        System.AppDomain.CurrentDomain.BaseDirectory + @"Cursores\CursorEnriquecimento.ani");
                    break;
                case TipoCursor.PesquisaExploradorCelular:
                    Mouse.OverrideCursor = new System.Windows.Input.Cursor(
                        System.AppDomain.CurrentDomain.BaseDirectory + @"Cursores\CursorExploradorCelular.ani");
                    break;
                case TipoCursor.PesquisaWebService:
                    Mouse.OverrideCursor = new System.Windows.Input.Cursor(
                        System.AppDomain.CurrentDomain.BaseDirectory + @"Cursores\CursorWebService.ani");
                    break;
            }
        }

        /// <summary>
        /// Restores the saved cursor rather than clearing it, so nested WaitCursors disposed in
        /// reverse order unwind back to the outer one's cursor.
        /// </summary>
        public void Dispose()
        {
            Mouse.OverrideCursor = _previousCursor;
        }
    }

    #region LigacaoSelecionar
    /// <summary>
    /// Classe da janela de "LIGAÇÃO SELECIONAR" (LigacaoSelecionar.xaml)
    /// </summary>
    public partial class LigacaoSelecionar : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Construtor da janela
        /// </summary>
        /// <param name="ligacoesPossiveisEntreDoisObjetos">Lista de ligacoes possiveis entre os dois objetos selecionados (ORIGEM e DESTINO)</param>
        public LigacaoSelecionar(List<LigacaoModelo> ligacoesPossiveisEntreDoisObjetos)
        {
            // The XAML controls, including cbLigacoes, exist only after InitializeComponent, so it
            // must run before they are touched.
            this.InitializeComponent();
            // PreviewKeyDown tunnels from the window down, so Escape is seen even when the combo
            // box or another child has focus.
            this.PreviewKeyDown += new KeyEventHandler(HandleEsc);
            cbLigacoes.ItemsSource = ligacoesPossiveisEntreDoisObjetos;
            // The combo box shows each LigacaoModelo by its NomeExibicao, while the items
            // themselves stay LigacaoModelo objects.
            cbLigacoes.DisplayMemberPath = "NomeExibicao";
            cbLigacoes.DataContext = new LigacaoModelo();
        }

        /// <summary>
        /// O Tipo de ligacao será associado a uma variavel que será utilizada no desenho em tela
        /// </summary>
        public LigacaoModelo LigacaoSelecionada;

        /// <summary>
        /// EVENTO DE CLIQUE BOTAO "CONFIRMAR" (btnConfirmar)
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is chosen; the dialog then stays open and a
            // localized warning is shown instead.
            if(cbLigacoes.SelectedIndex >= 0)
            {
                // The selected item is read back as LigacaoModelo, the type of the list passed to
                // the constructor.
                LigacaoSelecionada = cbLigacoes.Items[cbLigacoes.SelectedIndex] as LigacaoModelo;
                // Setting DialogResult on a window shown with ShowDialog closes it; the caller
                // then reads LigacaoSelecionada, which is only assigned on this path.
                this.DialogResult = true;
            }
            else
            {
                CbMessageBox.Show(Languages.Lang.Message("Selecione_uma_ligacao_na_lista_antes_de_confirmar"),
                                    Languages.Lang.Label("Selecionar_ligacao"),
                                    MessageBoxBotao.OK, MessageBoxImagem.Aviso);
            }
        }

        /// <summary>
        /// Captura da tecla ESC
        /// </summary>
        private void HandleEsc(object sender, KeyEventArgs e)
        {
            // Escape cancels exactly like the Cancel button, leaving LigacaoSelecionada unset.
            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
                this.Close();
            }
        }

        /// <summary>
        /// EVENTO DE CLIQUE BOTAO "CANCELAR" (btnCancelar)
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            // A false DialogResult tells the caller no link type was chosen.
            this.DialogResult = false;
            this.Close();
        }
    }
    #endregion
}
