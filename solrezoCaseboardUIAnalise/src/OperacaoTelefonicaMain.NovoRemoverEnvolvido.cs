/*
 * Manages a telephone-operation window: its tree of targets and involved entities, its folder tree
 * of operations, and the edit, cancel and confirm cycle for the operation's data fields. Adding an
 * entity opens a dialog, builds tree nodes and writes the matching rows through
 * OperacaoTelefonicaBO. Removing one deletes rows and prunes the in-memory lists of imported
 * entities and links held by OperacaoSelecionada. Both paths end with
 * FiltrarDadosImportadosDicionario, so the view follows the updated lists. Folder loading reads
 * ListaOperacoes, so CarregarListaDeOperacoes must run first.
 */
#nullable disable
namespace _solrezo.Caseboard.UI.Analise;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.BLL;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;

/// <summary>
/// Interaction logic for OperacaoTelefonicaMain.xaml
/// </summary>
public partial class OperacaoTelefonicaMain : ChromelessWindow
{
    /// <summary>
    /// Inclui novo envolvido na estrutura de alvos exibida na interface
    /// </summary>
    /// <param name="s">Referencia ao item que acionou o metodo</param>
    /// <param name="value">Item passado pelo metodo que acionou a execucao atraves do bind do Mvvm. Necessario mesmo nao sendo utilizado</param>
    /// <param name="entidadeModelo">Modelo da entidade a ser incluida</param>
    private void btnNovoEnvolvido_Click(object s, object value, EntidadeModelo entidadeModelo)
    {
        try
        {
            TreeViewItem nodeSelecionado = null;
            Entidade entidadeSelecionada = null;
            // The selected node decides where the new entity goes: under an existing target, into
            // the Envolvidos group, or into that group when nothing is selected.
            nodeSelecionado = this.tvAlvos.SelectedItem as TreeViewItem;

            if (nodeSelecionado != null)
            {
                // Only nodes tagged with an ItemAlvoEnvolvido yield an entity here. Group headers
                // and child nodes, which are tagged with a bare Entidade, leave
                // entidadeSelecionada null.
                entidadeSelecionada = (nodeSelecionado.Tag as ItemAlvoEnvolvido)?.Entidade;
            }

            AdicionarAlvo frmEnvolvidos = null;

            // The same discriminator list is handed to the dialog in both branches below. The last
            // dialog argument is false in both.
            List<string> listEntidadesTipoAlvoEnvolvido = this.CarregarListaDeDescriminadoresDosAlvosEnvolvidos();

            if (entidadeSelecionada != null)
            {
                // With a target selected, the dialog opens for that entity. Otherwise it gets a
                // text discriminator taken from the selected node's header.
                frmEnvolvidos = new AdicionarAlvo(listEntidadesTipoAlvoEnvolvido, entidadeSelecionada, entidadeModelo, false);
            }
            else
            {
                // Precondition: a node is selected and its Header is a StackPanel holding at least
                // one TextBlock. The first TextBlock's text, such as a group label, becomes the
                // discriminator.
                string descriminador = ((nodeSelecionado.Header as StackPanel).Children.OfType<TextBlock>().FirstOrDefault()).Text;
                frmEnvolvidos = new AdicionarAlvo(listEntidadesTipoAlvoEnvolvido, descriminador, entidadeModelo, false);
            }

            var resultDialog = frmEnvolvidos.ShowDialog();
            // ShowDialog returns a nullable bool. False or null both end the method before
            // anything is built or stored.
            if (resultDialog != true)
            {
                return;
            }

            var entidade = frmEnvolvidos.Entidade;

            // The wrapper pairs the chosen entity with the related entities the dialog returned.
            // While the node's Tag holds this wrapper, selection and removal treat the node as a
            // target.
            ItemAlvoEnvolvido itemEnvolvido = new ItemAlvoEnvolvido();
            itemEnvolvido.Entidade = entidade;
            itemEnvolvido.EntidadesRelacionadas = frmEnvolvidos.EntidadesRelacionadas;

            UCTreeViewItemEntidadeLigacao ucEntidadeLigacao = new UCTreeViewItemEntidadeLigacao(entidade, true);
            TreeViewItem tviNovoEnvolvido = new TreeViewItem();
            tviNovoEnvolvido.Header = ucEntidadeLigacao;
            tviNovoEnvolvido.Tag = itemEnvolvido;

            // Right-click on the new node is routed to the same handler used for involved nodes.
            // The node starts expanded so its children show at once.
            tviNovoEnvolvido.MouseRightButtonUp += this.TviEnvolvidos_MouseRightButtonUp;
            tviNovoEnvolvido.IsExpanded = true;

            // Each related entity becomes a child node tagged with the bare Entidade and is stored
            // right away as a child of the new entity. For example, three related entities give
            // three child nodes and three InserirAlvosEnvolvidosFilho calls, whichever branch runs
            // next.
            foreach (Entidade item in itemEnvolvido.EntidadesRelacionadas)
            {
                UCTreeViewItemEntidadeLigacao ucChildEntidadeLigacao = new UCTreeViewItemEntidadeLigacao(item, true);
                TreeViewItem tviChildNavegacao = new TreeViewItem();
                tviChildNavegacao.Header = ucChildEntidadeLigacao;
                tviChildNavegacao.Tag = item;

                tviNovoEnvolvido.Items.Add(tviChildNavegacao);

                OperacaoTelefonicaBO.InserirAlvosEnvolvidosFilho(
                    this.OperacaoSelecionada.ID,
                    item.IdBanco,
                    itemEnvolvido.Entidade.IdBanco,
                    App.ConfiguracaoCaseboard.Conexao);
            }

            // With no selection, the new node joins the Envolvidos group node and is stored as a
            // case involvement of type Alvo.
            if (this.tvAlvos.SelectedItem == null)
            {
                tviEnvolvidos.Items.Add(tviNovoEnvolvido);

                OperacaoTelefonicaBO.InserirEnvolvimentoDoCaso(
                    this.OperacaoSelecionada.ID,
                    itemEnvolvido.Entidade.IdBanco,
                    TipoEnvolvimento.Alvo,
                    App.ConfiguracaoCaseboard.Conexao);
            }
            else
            {
                TreeViewItem tviSelecionado = (TreeViewItem)this.tvAlvos.SelectedItem;

                // A selected target becomes the parent of the new entity, both in the tree and in
                // the stored child rows.
                if (tviSelecionado.Tag is ItemAlvoEnvolvido)
                {
                    ItemAlvoEnvolvido itemAlvoSelecionado = nodeSelecionado.Tag as ItemAlvoEnvolvido;
                    Entidade entidadePai = itemAlvoSelecionado.Entidade;
                    // The Tag is swapped from the wrapper to the bare entity. Removal then takes
                    // the child-entity path for this node instead of the target path.
                    tviNovoEnvolvido.Tag = entidade;

                    // Called before the imported collections below are read and changed.
                    this.OperacaoSelecionada.InicializarDadosImportados();
                    EntidadeHelper.AdicionarEntidadeNaLista(itemAlvoSelecionado.EntidadesRelacionadas, entidade);

                    OperacaoTelefonicaBO.InserirAlvosEnvolvidosFilho(
                        this.OperacaoSelecionada.ID,
                        entidade.IdBanco,
                        entidadePai.IdBanco,
                        App.ConfiguracaoCaseboard.Conexao);

                    // A link between parent and new entity is created. The parent, the new entity
                    // and the link are each added to the operation's imported collections, and
                    // stored, only when their IdBanco is not already present. A repeated add
                    // therefore does not insert them twice.
                    Ligacao novaLigacao = OperacoesTelefonicasHelper.CriarLigacao(entidadePai, entidade);

                    // EntidadesImportadas is searched by key, which is the entity's IdBanco. The
                    // same key is used to remove entries during deletion.
                    if (!this.OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == entidadePai.IdBanco))
                    {
                        EntidadeHelper.AdicionarEntidadeNaLista(this.OperacaoSelecionada.EntidadesImportadas, entidadePai);
                        OperacaoTelefonicaBO.InserirEntidadesImportadas(this.OperacaoSelecionada.ID, entidadePai.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                    }

                    if (!this.OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == entidade.IdBanco))
                    {
                        EntidadeHelper.AdicionarEntidadeNaLista(this.OperacaoSelecionada.EntidadesImportadas, entidade);
                        OperacaoTelefonicaBO.InserirEntidadesImportadas(this.OperacaoSelecionada.ID, entidade.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                    }

                    if (!this.OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.IdBanco == novaLigacao.IdBanco))
                    {
                        LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(this.OperacaoSelecionada.LigacoesImportadas, novaLigacao);
                        OperacaoTelefonicaBO.InserirLigacoesImportadas(this.OperacaoSelecionada.ID, novaLigacao.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                    }

                    // The link is also recorded in the parent target's own link list. This list
                    // has no IdBanco check here.
                    LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(itemAlvoSelecionado.LigacoesImportadas, novaLigacao);

                    tviSelecionado.Items.Add(tviNovoEnvolvido);
                    tviSelecionado.IsExpanded = true;
                }
                else if (((tviSelecionado.Header as StackPanel).Children.OfType<TextBlock>().FirstOrDefault()).Text == Lang.Label("Envolvidos"))
                {
                    // Reached when the selected node's first header TextBlock matches the
                    // localized Envolvidos label. The entity is added to the group node, to
                    // OperacaoSelecionada.Envolvidos, and stored as an Alvo involvement. Any other
                    // selection adds no node here, but the child rows inserted above remain
                    // stored.
                    tviEnvolvidos.Items.Add(tviNovoEnvolvido);
                    this.OperacaoSelecionada.Envolvidos.Add(itemEnvolvido);

                    OperacaoTelefonicaBO.InserirEnvolvimentoDoCaso(
                        this.OperacaoSelecionada.ID,
                        itemEnvolvido.Entidade.IdBanco,
                        TipoEnvolvimento.Alvo,
                        App.ConfiguracaoCaseboard.Conexao);

                    tviSelecionado.IsExpanded = true;
                }
            }

            // Refreshes the imported-data display from both collections, whichever branch ran.
            this.FiltrarDadosImportadosDicionario(this.OperacaoSelecionada.EntidadesImportadas, this.OperacaoSelecionada.LigacoesImportadas);
        }
        catch (Exception ex)
        {
            // Any exception from the dialog, tree or database calls is reported only by its
            // message text.
            CbMessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// Método para acionar a exclusão de alvos selecionados
    /// </summary>
    /// <param name="s">Referencia ao item que acionou o metodo</param>
    /// <param name="value">Item passado pelo metodo que acionou a execucao atraves do bind do Mvvm. Necessario mesmo nao sendo utilizado</param>
    private void btnRemoverEnvolvidos_Click(object s, object value)
    {
        try
        {
            // Only a Yes answer proceeds. Any other result leaves the tree and the data untouched.
            if (CbMessageBox.Show(Lang.Message("Tem_certeza_que_deseja_excluir_os_alvos_e_envolvidos_esta_acao_nao_podera_ser_desfeita"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
            {
                // Precondition: a node is selected and its Parent is a TreeViewItem. The parent is
                // used for detaching the node, for the child-entity case, and for reselection at
                // the end.
                TreeViewItem tviSelecionado = (TreeViewItem)this.tvAlvos.SelectedItem;
                ItemAlvoEnvolvido itemAlvoEnvolvido = tviSelecionado.Tag as ItemAlvoEnvolvido;
                TreeViewItem tviPai = tviSelecionado.Parent as TreeViewItem;

                // The database deletion for the node runs first, given both node and parent,
                // before the tree is changed.
                this.ExcluirAlvosBanco(tviSelecionado, tviPai);

                // After this the node is no longer in the tree, but its Tag is still read below to
                // choose the cleanup path.
                tviPai.Items.Remove(tviSelecionado);
                this.OperacaoSelecionada.InicializarDadosImportados();

                // Child entity: its imported data is cleaned here, in memory and in the database.
                // Its related-entity row was already deleted by ExcluirAlvosBanco.
                if (tviSelecionado.Tag is Entidade)
                {
                    // Child entity: the parent target's wrapper drops it from
                    // EntidadesRelacionadas, so a later removal of the parent no longer sees it.
                    Entidade entidadeExcluir = tviSelecionado.Tag as Entidade;
                    ItemAlvoEnvolvido itemPai = tviPai.Tag as ItemAlvoEnvolvido;
                    itemPai.EntidadesRelacionadas.Remove(tviSelecionado.Tag as Entidade);

                    //Exclui a entidade as listas dados importados
                    this.OperacaoSelecionada.EntidadesImportadas.Remove(entidadeExcluir.IdBanco);
                    OperacaoTelefonicaBO.ExcluirEntidadeDaOperacao(entidadeExcluir.IdBanco, this.OperacaoSelecionada.ID, App.ConfiguracaoCaseboard.Conexao);
                    // Links are removed where the entity is on either end: first as EntidadeA,
                    // then as EntidadeB. Inside each loop every matching link is deleted in the
                    // database. Only afterwards is it removed from the list with RemoveAll, since
                    // changing the list while Where enumerates it would break the loop. Example
                    // with X removed: links (X,Y) and (Z,X) go, and (Y,Z) stays.
                    if (this.OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.EntidadeA.IdBanco == entidadeExcluir.IdBanco))
                    {
                        foreach (Ligacao ligacao in this.OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.EntidadeA.IdBanco == entidadeExcluir.IdBanco))
                        {
                            OperacaoTelefonicaBO.ExcluirLigacaoDaOperacao(ligacao.IdBanco, this.OperacaoSelecionada.ID, App.ConfiguracaoCaseboard.Conexao);
                        }

                        this.OperacaoSelecionada.LigacoesImportadas.RemoveAll(lig => lig.EntidadeA.IdBanco == entidadeExcluir.IdBanco);
                    }

                    if (this.OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.EntidadeB.IdBanco == entidadeExcluir.IdBanco))
                    {
                        foreach (Ligacao ligacao in this.OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.EntidadeB.IdBanco == entidadeExcluir.IdBanco))
                        {
                            OperacaoTelefonicaBO.ExcluirLigacaoDaOperacao(ligacao.IdBanco, this.OperacaoSelecionada.ID, App.ConfiguracaoCaseboard.Conexao);
                        }

                        this.OperacaoSelecionada.LigacoesImportadas.RemoveAll(lig => lig.EntidadeB.IdBanco == entidadeExcluir.IdBanco);
                    }

                    this.FiltrarDadosImportadosDicionario(this.OperacaoSelecionada.EntidadesImportadas, this.OperacaoSelecionada.LigacoesImportadas);
                }
                else
                {
                    // The target's wrapper is taken out of both the Envolvidos list and the Alvos
                    // list.
                    this.OperacaoSelecionada.Envolvidos.Remove(itemAlvoEnvolvido);
                    this.OperacaoSelecionada.Alvos.Remove(itemAlvoEnvolvido);

                    // The imported entity entry is removed only when its key, the target's
                    // IdBanco, is present.
                    if (this.OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == itemAlvoEnvolvido.Entidade.IdBanco))
                    {
                        this.OperacaoSelecionada.EntidadesImportadas.Remove(itemAlvoEnvolvido.Entidade.IdBanco);
                    }

                    // Same two-pass link cleanup as for child entities, for links that have the
                    // target on either end.
                    if (this.OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.EntidadeA.IdBanco == itemAlvoEnvolvido.Entidade.IdBanco))
                    {
                        foreach (Ligacao ligacao in this.OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.EntidadeA.IdBanco == itemAlvoEnvolvido.Entidade.IdBanco))
                        {
                            OperacaoTelefonicaBO.ExcluirLigacaoDaOperacao(ligacao.IdBanco, this.OperacaoSelecionada.ID, App.ConfiguracaoCaseboard.Conexao);
                        }

                        this.OperacaoSelecionada.LigacoesImportadas.RemoveAll(lig => lig.EntidadeA.IdBanco == itemAlvoEnvolvido.Entidade.IdBanco);
                    }
                    if (this.OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.EntidadeB.IdBanco == itemAlvoEnvolvido.Entidade.IdBanco))
                    {
                        foreach (Ligacao ligacao in this.OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.EntidadeB.IdBanco == itemAlvoEnvolvido.Entidade.IdBanco))
                        {
                            OperacaoTelefonicaBO.ExcluirLigacaoDaOperacao(ligacao.IdBanco, this.OperacaoSelecionada.ID, App.ConfiguracaoCaseboard.Conexao);
                        }

                        this.OperacaoSelecionada.LigacoesImportadas.RemoveAll(lig => lig.EntidadeB.IdBanco == itemAlvoEnvolvido.Entidade.IdBanco);
                    }

                    // Three deletions follow, each keyed by the target's IdBanco and the operation
                    // ID: the target row, the entity's membership in the operation, and its
                    // related-entity rows.
                    OperacaoTelefonicaBO.ExcluirAlvos(
                        itemAlvoEnvolvido.Entidade.IdBanco,
                        this.OperacaoSelecionada.ID,
                        App.ConfiguracaoCaseboard.Conexao);

                    OperacaoTelefonicaBO.ExcluirEntidadeDaOperacao(
                        itemAlvoEnvolvido.Entidade.IdBanco,
                        this.OperacaoSelecionada.ID,
                        App.ConfiguracaoCaseboard.Conexao);

                    OperacaoTelefonicaBO.ExcluirEntidadeRelacionada(
                        itemAlvoEnvolvido.Entidade.IdBanco,
                        this.OperacaoSelecionada.ID,
                        App.ConfiguracaoCaseboard.Conexao);
                }

                // Selecting the parent keeps tvAlvos.SelectedItem on a node that is still in the
                // tree for the next add or remove.
                tviPai.IsSelected = true;
                this.FiltrarDadosImportadosDicionario(this.OperacaoSelecionada.EntidadesImportadas, this.OperacaoSelecionada.LigacoesImportadas);
            }
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// Metodo para chamar a janela de escolha de operacoes
    /// </summary>
    public bool EscolhaUmaOperacao()
    {
        // Returns true only when the chooser dialog returns true. OperacaoSelecionada is then
        // replaced by the chosen operation; on cancel it keeps its previous value.
        EscolherOperacaoTelefonica escolherOperacaoTelefonica = new EscolherOperacaoTelefonica();
        var resultDialog = escolherOperacaoTelefonica.ShowDialog();
        if (resultDialog != true)
        {
            return false;
        }

        this.OperacaoSelecionada = escolherOperacaoTelefonica.OperacaoTelefonica;

        return true;
    }

    /// <summary>
    /// Metodo para carregar a lista de operacoes
    /// </summary>
    private void CarregarListaDeOperacoes()
    {
        // Must run before the folder tree is built, since PreencherPastaComOperacoes filters this
        // list.
        this.ListaOperacoes = OperacoesTelefonicasHelper.GetOperacoesTelefonicas();
    }

    /// <summary>
    /// Cria uma nova pasta raiz e funciona como o nó raiz da treeview
    /// </summary>
    private void CarregarTreeViewPastasComRaiz()
    {
        // The root folder has ID 0. Top-level folders with PastaPaiID 0 and operations with
        // PastaID 0 therefore attach directly to the root node.
        PastaOperacoes pastaRaiz = new PastaOperacoes
        {
            ID = 0,
            PastaPaiID = 0,
            UsuarioID = App.UsuarioLogado.UsuarioID,
            Nome = Lang.Label("minhas_operacoes"),
            Publico = false
        };

        this.tvMinhasOperacoes.Tag = pastaRaiz;

        var pastasUsuario = OperacaoTelefonicaBO.GetPastasTelefonicas(App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);

        // The root expands only when the user has folders. Its own operations are filled in either
        // way.
        if (pastasUsuario.Count > 0)
        {
            this.CriarPastasFilhas(this.tvMinhasOperacoes, pastasUsuario);
            this.tvMinhasOperacoes.IsExpanded = true;
        }

        this.PreencherPastaComOperacoes(this.tvMinhasOperacoes, pastaRaiz.ID);
    }

    /// <summary>
    /// Método responsável por criar pastas filhas e preencher com operações
    /// </summary>
    /// <param name="tviPastaPai">TreeViewItem que será a pasta pai</param>
    /// <param name="pastasUsuario">Pastas cadastradas</param>
    private void CriarPastasFilhas(TreeViewItem tviPastaPai, List<PastaOperacoes> pastasUsuario)
    {
        // Depth-first build: a folder's children are those whose PastaPaiID equals its ID, sorted
        // by name, and each child gets its subfolders before its operations. Example: A(1, parent
        // 0), B(2, parent 1), C(3, parent 0) gives root, then A, then B under A, then C.
        PastaOperacoes pastaPai = (PastaOperacoes)tviPastaPai.Tag;

        foreach (PastaOperacoes pasta in pastasUsuario.Where(pas => pas.PastaPaiID == pastaPai.ID).OrderBy(pas => pas.Nome))
        {
            TreeViewItem tviNovaPasta = new TreeViewItem();
            // The Tag holds the folder, so the recursive call and later handlers can read its ID.
            tviNovaPasta.Header = new UCTreeviewItemHeader(pasta.Nome, "Pasta");
            tviNovaPasta.Padding = new Thickness(2);
            tviNovaPasta.Tag = pasta;

            tviNovaPasta.MouseRightButtonUp += this.TviPasta_MouseRightButtonUp;

            tviPastaPai.Items.Add(tviNovaPasta);
            this.CriarPastasFilhas(tviNovaPasta, pastasUsuario);
            this.PreencherPastaComOperacoes(tviNovaPasta, pasta.ID);
        }
    }

    /// <summary>
    /// Preenche a pasta com as operacoes cadastradas na mesma
    /// </summary>
    /// <param name="tviNovaPasta">Node que representa a pasta</param>
    /// <param name="pastaID">Id da pasta</param>
    private void PreencherPastaComOperacoes(TreeViewItem tviNovaPasta, int pastaID)
    {
        // Operations are added as plain OperacaoTelefonica items, not TreeViewItems, sorted by
        // name. An operation whose ID is already among the node's items is skipped, so refilling a
        // folder does not add it again.
        var operacoes = this.ListaOperacoes.Where(x => x.PastaID == pastaID);
        if (operacoes == null)
        {
            return;
        }

        foreach (OperacaoTelefonica operacao in operacoes.OrderBy(x => x.Nome))
        {
            if (!tviNovaPasta.Items.OfType<OperacaoTelefonica>().Any(x => x.ID == operacao.ID))
            {
                tviNovaPasta.Items.Add(operacao);
            }
        }
    }

    private void VerificaStatusOperacaoTelefonica()
    {
    }

    /// <summary>
    /// Splash load
    /// </summary>
    /// <param name="sender">Control</param>
    /// <param name="e">RoutedEventArgs</param>
    private void UCSplash_Loaded(object sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// Aciona edicao do objeto selecionado
    /// </summary>
    /// <param name="sender">Objeto que acionou o metodo</param>
    /// <param name="e">RoutedEventArgs</param>
    private void btEditar_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Enters edit mode: Editar is disabled while Cancelar and Confirmar are shown.
            this.btEditar.IsEnabled = false;
            this.btCancelar.Visibility = Visibility.Visible;
            this.btConfirmar.Visibility = Visibility.Visible;

            //Recupera os campos que não sao editaveis
            string[] camposNaoEditaveisNoCaso = GestorHelper.GetCamposNaoEditaveisDoCaso();

            // The attribute model comes from the Tag of a TextBox, ComboBox or CheckBox. For a
            // Grid it comes from its first TextBox and then its first Button, and the Button's Tag
            // wins when both have one.
            foreach (FrameworkElement item in stkDados.Children.OfType<FrameworkElement>())
            {
                AtributoModelo atributoModelo = null;

                if (item is TextBox || item is ComboBox || item is CheckBox)
                {
                    atributoModelo = item.Tag as AtributoModelo;
                }

                if (item is Grid)
                {
                    var btn = (item as Grid).Children.OfType<Button>().FirstOrDefault();
                    var txt = (item as Grid).Children.OfType<TextBox>().FirstOrDefault();
                    if (txt != null && txt.Tag != null)
                    {
                        atributoModelo = txt.Tag as AtributoModelo;
                    }

                    if (btn != null && btn.Tag != null)
                    {
                        atributoModelo = btn.Tag as AtributoModelo;
                    }
                }

                //Verifica se o atributo é editavel
                AtributoPadrao atributoCaso = new AtributoPadrao();

                // The default entity's attribute is looked up by NomeNoCaseboard only when a
                // non-editable list exists. Its NomeNaInterface is what gets compared against that
                // list.
                if (camposNaoEditaveisNoCaso.Length > 0)
                {
                    atributoCaso = GestorHelper.GetEntidadePadrao().Atributos.FirstOrDefault(atr => atr.NomeNoCaseboard == atributoModelo.Nome);
                }

                if (atributoCaso == null)
                {
                    // With no match, a new AtributoPadrao is used in the check below.
                    atributoCaso = new AtributoPadrao();
                }

                //Se o atributo nao tiver na lista de campos nao editaveis, entao o atualiza
                if (atributoModelo.Editavel && !camposNaoEditaveisNoCaso.Contains(atributoCaso.NomeNaInterface))
                {
                    // A field is enabled only when its model is Editavel and its interface name is
                    // not on the non-editable list. Other fields keep their current state.
                    item.IsEnabled = true;
                }
            }
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Cancela edicao do objeto selecionado
    /// </summary>
    /// <param name="sender">Objeto que acionou o metodo</param>
    /// <param name="e">RoutedEventArgs</param>
    private void btCancelar_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Returns to view mode and disables every child of stkDados, Grids included.
            this.btEditar.IsEnabled = true;
            this.btCancelar.Visibility = Visibility.Collapsed;
            this.btConfirmar.Visibility = Visibility.Collapsed;

            foreach (UIElement item in stkDados.Children)
            {
                item.IsEnabled = false;
            }
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Confirma edicao do objeto selecionado
    /// </summary>
    /// <param name="sender">Objeto que acionou o metodo</param>
    /// <param name="e">RoutedEventArgs</param>
    private void btConfirmar_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Field values are written into the operation's own EntidadeOperacao, which is then
            // saved.
            Entidade entidade = this.OperacaoSelecionada.EntidadeOperacao;

            //Verifica se todos os campos obrigatorios estao preenchidos
            if (!AtributoUIHelper.InserirAtributosNoObjeto(entidade, this.stkDados, true))
            {
                // When InserirAtributosNoObjeto returns false, nothing is saved and edit mode
                // stays on so the fields can be corrected.
                return;
            }

            //Faço a pesquisa da entidade no banco para atualizar os dados
            Entidade entidadeConsulta = EntidadeBO.RecuperarEntidadePeloID(entidade.EntidadeModelo, entidade.IdBanco, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);

            //Atualiza os dados da entidade
            EntidadeBO.AlteraComAcoesParaRegistrosDuplicados(OpcoesCheckin.checkinAtualizar, entidade, entidadeConsulta, App.UsuarioLogado, Ferramenta.OperacoesTelefonicas, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);

            // After the save, every field is disabled and the buttons return to view mode.
            foreach (UIElement item in stkDados.Children)
            {
                item.IsEnabled = false;
                this.btEditar.IsEnabled = true;
                this.btCancelar.Visibility = Visibility.Collapsed;
                this.btConfirmar.Visibility = Visibility.Collapsed;
            }
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }
}
