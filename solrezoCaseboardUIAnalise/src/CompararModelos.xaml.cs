/*
 * Shows two models side by side and pairs their entities, links and attributes by shared semantic
 * type. The constructor fills header fields for ModeloAtual and for ModeloColab, and enables
 * btnComparar once the second model is loaded. Clicking btnComparar builds one ItemCorrespondente
 * row per ModeloColab entity and link, each holding its attribute rows, and flags type or size
 * mismatches. It then lists the ModeloAtual entities and links that nothing in ModeloColab
 * matched. Both models live in window properties that every step reads, so ModeloColab must be
 * loaded before comparing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Shared;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para CompararModelos.xaml
    /// </summary>
    public partial class CompararModelos : ChromelessWindow
    {
        #region Variaveis Globais

        /// <summary>
        /// The model the comparison is matched against. LimparCorrespondenciaSemantica changes it
        /// in place by blanking semantic types.
        /// </summary>
        public Modelo ModeloAtual { get; set; }
        /// <summary>
        /// Set by CarregarModeloColab during construction; every step of the comparison
        /// dereferences it, so it must be non-null before btnComparar_Click runs.
        /// </summary>
        public Modelo ModeloColab { get; set; }

        #endregion

        #region Eventos

        /// <summary>
        /// The conexaoColab argument is not read here; the second model comes from
        /// ColabHelper.GetModeloColab.
        /// </summary>
        public CompararModelos(Modelo modeloAtual, Conexao conexaoColab)
        {
            // Must run before the loaders below, because they write straight into the named XAML
            // controls.
            InitializeComponent();

            ModeloAtual = modeloAtual;

            // The current model's fields are filled first, and btnComparar is enabled only after
            // the second model has been loaded and shown.
            CarregarCamposDoModeloAtual();
            CarregarModeloColab();
        }

        #endregion

        #region Métodos

        private void CarregarModeloColab()
        {
            // Kept in the property so the comparison methods can reach it later without passing it
            // around.
            ModeloColab = ColabHelper.GetModeloColab();

            PreencherDadosDoModeloColab(ModeloColab);
        }

        /// <summary>
        /// Carrega campos do modelo atual
        /// </summary>
        private void CarregarCamposDoModeloAtual()
        {
            // A null current model leaves its header fields at their XAML defaults instead of
            // throwing.
            if ((!(ModeloAtual is null)))
            {
                tbNomeDoModeloAtual.Text = ModeloAtual.Nome;

                // The description panel is made visible only when there is text; otherwise it
                // keeps the visibility set in XAML. TrimEnd drops trailing whitespace and line
                // breaks so they do not pad the panel.
                if ((!(string.IsNullOrEmpty(ModeloAtual.Descricao))))
                {
                    tbDescricaoDoModeloAtual.Text = ModeloAtual.Descricao.TrimEnd();
                    stkCampoDescricaoModeloAtual.Visibility = System.Windows.Visibility.Visible;
                }

                // Shows counts only, not names; for example, 12 entities and 5 links appear as
                // "12" and "5".
                tbEntidadesDoModeloAtual.Text = ModeloAtual.Entidades.Count.ToString();
                tbLicacoesDoModeloAtual.Text = ModeloAtual.Ligacoes.Count.ToString();
                // Prefixes the number with "v", so version 3 is shown as "v3".
                tbVersaoDoModeloAtual.Text = "v" + ModeloAtual.Versao.ToString();
            }
        }

        /// <summary>
        /// Carrega campos do modelo colab e habilita a opcao de comparar modelos
        /// </summary>        
        private void PreencherDadosDoModeloColab(Modelo modelo)
        {
            // Reveals the second model's field block, which the XAML keeps hidden until a model is
            // available.
            grdCamposModeloComparar.Visibility = System.Windows.Visibility.Visible;
            tbNomeDoModeloColab.Text = modelo.Nome;

            if ((!(string.IsNullOrEmpty(modelo.Descricao))))
            {
                stkCampoDescricaoColab.Visibility = System.Windows.Visibility.Visible;
                tbDescricaoDoModeloColab.Text = modelo.Descricao.TrimEnd();
            }

            tbEntidadesDoModeloColab.Text = modelo.Entidades.Count.ToString();
            tbLicacoesDoModeloColab.Text = modelo.Ligacoes.Count.ToString();
            tbVersaoDoModeloColab.Text = "v" + modelo.Versao.ToString();

            // Stores the model again so the property matches what is on screen when this method is
            // called with a model directly.
            this.ModeloColab = modelo;
            // Comparing is possible only from here on, because IniciarComparacaoDeModelos needs
            // ModeloColab.
            btnComparar.IsEnabled = true;
        }

        /// <summary>
        /// Inicia o processo de comparar os modelos
        /// </summary>
        private void IniciarComparacaoDeModelos(ObservableCollection<ItemCorrespondente> items)
        {
            items.Clear();

            // Rows are sorted by NomeExibicao of the ModeloColab entity, so the grid lists
            // entities alphabetically by display name.
            foreach (var entidadeModelo in ModeloColab.Entidades.OrderBy(ent => ent.NomeExibicao))
            {
                // A match is the first ModeloAtual entity, in collection order, whose non-empty
                // TipoSemantico equals this entity's type. ObjetoRelacionado takes its Nome and
                // EntidadeComparada its NomeExibicao; both are "" when nothing matches. An empty
                // or null type never matches, and two ModeloColab entities with the same type both
                // pair with the same current entity.
                var item = new ItemCorrespondente
                {
                    Entidade = true,
                    Objeto = entidadeModelo,
                    ObjetoRelacionado = ModeloAtual.Entidades.Where(ent => (!string.IsNullOrEmpty(ent.TipoSemantico) && ent.TipoSemantico == entidadeModelo.TipoSemantico)).Count() == 0 ? "" : ModeloAtual.Entidades.Where(ent => (!string.IsNullOrEmpty(ent.TipoSemantico) && ent.TipoSemantico == entidadeModelo.TipoSemantico)).FirstOrDefault().Nome,
                    EntidadeSemantica = entidadeModelo.NomeExibicao,
                    IconeSemantica = "EntidadeAzul",
                    EntidadeComparada = ModeloAtual.Entidades.Where(ent => (!string.IsNullOrEmpty(ent.TipoSemantico) && ent.TipoSemantico == entidadeModelo.TipoSemantico)).Count() == 0 ? "" : ModeloAtual.Entidades.Where(ent => (!string.IsNullOrEmpty(ent.TipoSemantico) && ent.TipoSemantico == entidadeModelo.TipoSemantico)).FirstOrDefault().NomeExibicao,
                    IconeComparado = "EntidadeAmarelo",
                    TipoSemantico = entidadeModelo.TipoSemantico
                };

                // Each attribute of the ModeloColab entity becomes a child row, whether or not it
                // finds a counterpart.
                foreach (var atributo in entidadeModelo.Atributos)
                {
                    AtributoModelo atributoComparado = null;

                    // Attributes are searched only inside the matched entity, so with no entity
                    // match every attribute row has an empty AtributoComparado.
                    if (!(ModeloAtual.Entidades.Where(ent => !string.IsNullOrEmpty(ent.TipoSemantico) && ent.TipoSemantico == entidadeModelo.TipoSemantico).FirstOrDefault() is null))
                    {                        
                        // Inside the matched entity, picks the first attribute with the same
                        // non-empty TipoSemantico, or null when none has it.
                        atributoComparado = ModeloAtual.Entidades.Where(ent => (!string.IsNullOrEmpty(ent.TipoSemantico) && ent.TipoSemantico == entidadeModelo.TipoSemantico)).FirstOrDefault().Atributos.Where(atr => (!string.IsNullOrEmpty(atr.TipoSemantico) && atr.TipoSemantico == atributo.TipoSemantico)).Count() == 0 ? null
                                            : ModeloAtual.Entidades.Where(ent => (!string.IsNullOrEmpty(ent.TipoSemantico) && ent.TipoSemantico == entidadeModelo.TipoSemantico)).FirstOrDefault().Atributos.Where(atr => (!string.IsNullOrEmpty(atr.TipoSemantico) && atr.TipoSemantico == atributo.TipoSemantico)).FirstOrDefault();
                    }

                    // An empty string here makes the next initializer skip formatting, so
                    // atributoComparado is never formatted while null.
                    var atributoComparadoPreenchido = atributoComparado is null ? "" : atributoComparado.NomeExibicao;

                    // Text reads "name (type)", plus " size" only when the type string equals
                    // Lang.Label("Texto"). With a type string T and Tamanho 50, a text attribute
                    // reads "Nome (T 50)"; any other type reads "Nome (T)". A matched attribute
                    // whose NomeExibicao is empty still shows "" but can still be flagged.
                    var novoItem = new ItemCorrespondente()
                    {
                        Objeto = atributo,
                        AtributoSemantico = string.Format("{0} ({1}{2})", atributo.NomeExibicao, EnumsTransform.RetornaStringTipoDeDado(atributo.Tipo), EnumsTransform.RetornaStringTipoDeDado(atributo.Tipo) == Lang.Label("Texto") ? " " + atributo.Tamanho.ToString() : ""),
                        AtributoComparado = string.IsNullOrEmpty(atributoComparadoPreenchido) ? "" : string.Format("{0} ({1}{2})", atributoComparadoPreenchido, EnumsTransform.RetornaStringTipoDeDado(atributoComparado.Tipo), EnumsTransform.RetornaStringTipoDeDado(atributoComparado.Tipo) == Lang.Label("Texto") ? " " + atributoComparado.Tamanho.ToString() : ""),
                        TipoSemantico = atributo.TipoSemantico
                    };

                    // Aplica destaque caso seja necessario                    
                    AplicarComparacaoDeTipoETamanho(novoItem, atributoComparado, atributo);

                    // Attribute rows hang under their entity row rather than sitting in the
                    // top-level collection.
                    item.Atributos.Add(novoItem);
                }

                items.Add(item);
            }

            
            // Links follow all entities in the same collection, sorted by their own NomeExibicao
            // and matched by the same first-non-empty-type rule. Entidade = false and Ligacao =
            // true mark these rows as links.
            foreach (var ligacaoModelo in ModeloColab.Ligacoes.OrderBy(lig => lig.NomeExibicao))
            {
                var item = new ItemCorrespondente
                {
                    Entidade = false,
                    Ligacao = true,
                    Objeto = ligacaoModelo,
                    ObjetoRelacionado = ModeloAtual.Ligacoes.Where(lig => (!string.IsNullOrEmpty(lig.TipoSemantico) && lig.TipoSemantico == ligacaoModelo.TipoSemantico)).Count() == 0 ? "" : ModeloAtual.Ligacoes.Where(lig => (!string.IsNullOrEmpty(lig.TipoSemantico) && lig.TipoSemantico == ligacaoModelo.TipoSemantico)).FirstOrDefault().Nome,
                    LigacaoSemantica = ligacaoModelo.NomeExibicao,
                    IconeSemantica = "LigacaoAzul",
                    LigacaoComparada = ModeloAtual.Ligacoes.Where(lig => (!string.IsNullOrEmpty(lig.TipoSemantico) && lig.TipoSemantico == ligacaoModelo.TipoSemantico)).Count() == 0 ? "" : ModeloAtual.Ligacoes.Where(lig => (!string.IsNullOrEmpty(lig.TipoSemantico) && lig.TipoSemantico == ligacaoModelo.TipoSemantico)).FirstOrDefault().NomeExibicao,
                    IconeComparado = "LigacaoAmarelo",
                    TipoSemantico = ligacaoModelo.TipoSemantico
                };

                // Same attribute pairing as for entities, limited to the matched link.
                foreach (var atributo in ligacaoModelo.Atributos)
                {
                    AtributoModelo atributoComparado = null;

                    // Precisa testar se existe a ligacao para depois comparar os atributos
                    if (!(ModeloAtual.Ligacoes.Where(lig => (!string.IsNullOrEmpty(lig.TipoSemantico) && lig.TipoSemantico == ligacaoModelo.TipoSemantico)).FirstOrDefault() is null))
                    {
                        // Null when the matched link has no attribute sharing this attribute's
                        // non-empty TipoSemantico.
                        atributoComparado = ModeloAtual.Ligacoes.Where(lig => (!string.IsNullOrEmpty(lig.TipoSemantico) && lig.TipoSemantico == ligacaoModelo.TipoSemantico)).FirstOrDefault().Atributos.Where(atr => (!string.IsNullOrEmpty(atr.TipoSemantico) && atr.TipoSemantico == atributo.TipoSemantico)).Count() == 0 ? null
                                        : ModeloAtual.Ligacoes.Where(lig => (!string.IsNullOrEmpty(lig.TipoSemantico) && lig.TipoSemantico == ligacaoModelo.TipoSemantico)).FirstOrDefault().Atributos.Where(atr => (!string.IsNullOrEmpty(atr.TipoSemantico) && atr.TipoSemantico == atributo.TipoSemantico)).FirstOrDefault();
                    }

                    var atributoComparadoPreenchido = atributoComparado is null ? "" : atributoComparado.NomeExibicao;

                    // Same "name (type size)" format and empty-on-no-match rule as the entity
                    // attributes above.
                    var novoItem = new ItemCorrespondente()
                    {
                        Objeto = atributo,
                        AtributoSemantico = string.Format("{0} ({1}{2})", atributo.NomeExibicao, EnumsTransform.RetornaStringTipoDeDado(atributo.Tipo), EnumsTransform.RetornaStringTipoDeDado(atributo.Tipo) == Lang.Label("Texto") ? " " + atributo.Tamanho.ToString() : ""),
                        AtributoComparado = string.IsNullOrEmpty(atributoComparadoPreenchido) ? "" : string.Format("{0} ({1}{2})", atributoComparadoPreenchido, EnumsTransform.RetornaStringTipoDeDado(atributoComparado.Tipo), EnumsTransform.RetornaStringTipoDeDado(atributoComparado.Tipo) == Lang.Label("Texto") ? " " + atributoComparado.Tamanho.ToString() : ""),
                        TipoSemantico = atributo.TipoSemantico
                    };

                    // Aplica destaque caso seja necessario                    
                    AplicarComparacaoDeTipoETamanho(novoItem, atributoComparado, atributo);

                    item.Atributos.Add(novoItem);
                }

                items.Add(item);
            }

        }

        /// <summary>
        /// Aplica marcações em fonte amarela e vermelha caso os atributos estejam de alguma forma divergentes
        /// </summary>
        /// <param name="atributoCorrespondente">Atributo que vai ser alterado a sua fonte com base nas divergencias</param>
        /// <param name="atributoComparado">Objeto mapeado para conferencia de correspondencia</param>
        /// <param name="atributo">atributo</param>
        private void AplicarComparacaoDeTipoETamanho(ItemCorrespondente atributoCorrespondente, AtributoModelo atributoComparado, AtributoModelo atributo)
        {
            // Without a counterpart nothing is flagged, and TipoAlerta keeps its default.
            if(!(atributoComparado is null))
            {
                // A type mismatch takes precedence and returns at once, so the size is compared
                // only when the types agree.
                if(atributo.Tipo != atributoComparado.Tipo)
                {
                    atributoCorrespondente.TipoAlerta = TipoAlerta.Tipo;
                    return;
                }

                // Example: both attributes share a type, sizes 50 and 100, giving
                // TipoAlerta.Tamanho. Sizes are compared for every type, not only for text.
                if(atributo.Tamanho != atributoComparado.Tamanho)
                {
                    atributoCorrespondente.TipoAlerta = TipoAlerta.Tamanho;
                    return;
                }
            }
        }

        /// <summary>
        /// Preenche as entidaes e ligacoes que ficaram sem correspondencia
        /// </summary>
        private void PreencherEntidadesELigacoesSemCorrespondencia()
        {
            // Built fresh on every call, so a second comparison replaces the list instead of
            // adding to it.
            ObservableCollection<ItemModelo> items = new ObservableCollection<ItemModelo>();

            // Walks ModeloAtual in the opposite direction from the pairing step, keeping entities
            // that no ModeloColab entity claims. Results are ordered by display name.
            foreach (var entidadeModelo in ModeloAtual.Entidades.OrderBy(ent => ent.NomeExibicao))
            {
                // This matching skips empty or null semantic types, like the pairing step. A
                // current entity with an empty type never counts as matched, so it appears in
                // this list.
                if (ModeloColab.Entidades.Where(ent => !string.IsNullOrEmpty(ent.TipoSemantico) && ent.TipoSemantico == entidadeModelo.TipoSemantico).Count() == 0)
                {
                    var item = new ItemModelo
                    {
                        Objeto = entidadeModelo,
                        Item = entidadeModelo.NomeExibicao,
                        Icone = "EntidadeAzul",
                        TipoSemantico = entidadeModelo.TipoSemantico
                    };

                    items.Add(item);
                }
            }

            foreach (var ligacaoModelo in ModeloAtual.Ligacoes.OrderBy(lig => lig.NomeExibicao))
            {
                // Same rule for links. A current link with an empty TipoSemantico is always listed
                // here, because an empty type never matches.
                if (ModeloColab.Ligacoes.Where(ent => !string.IsNullOrEmpty(ent.TipoSemantico) && ent.TipoSemantico == ligacaoModelo.TipoSemantico).Count() == 0)
                {
                    var item = new ItemModelo
                    {
                        Objeto = ligacaoModelo,
                        Item = ligacaoModelo.NomeExibicao,
                        Icone = "LigacaoAzul",
                        TipoSemantico = ligacaoModelo.TipoSemantico
                    };

                    items.Add(item);
                }
            }

            // This grid supplies the rows dragged toward dtCompararModelos, and its handlers are
            // attached in ChromelessWindow_Loaded.
            dtItensSemCorrespondencia.ItemsSource = items;
        }

        /// <summary>
        /// Atualiza a lista de itens correspondentes do modelo colab com um novo item
        /// </summary>
        /// <param name="itemColab">Item novo</param>
        /// <param name="index">Index onde o novo item deve ficar</param>
        private void AtualizarListaDeCorrespondentes(ItemCorrespondente itemColab, int index)
        {
            (dtCompararModelos.ItemsSource as ObservableCollection<ItemCorrespondente>).Remove(itemColab);
            (dtCompararModelos.ItemsSource as ObservableCollection<ItemCorrespondente>).Insert(index, itemColab);

            // Obriga a datagrid a ser atualizada para as alterações aparecerem na tela

            var objeto = dtCompararModelos.ItemsSource as ObservableCollection<ItemCorrespondente>;
            // The index counts positions after the row was removed. Moving A in [A,B,C] to index 2
            // gives [B,C] and then [B,C,A]. An index above the remaining count makes Insert throw
            // ArgumentOutOfRangeException. The cast also relies on ItemsSource being the
            // ObservableCollection that btnComparar_Click assigned.
            dtCompararModelos.ItemsSource = null;
            dtCompararModelos.ItemsSource = objeto;
        }

        /// <summary>
        /// Remove correspondencia semantica do items
        /// </summary>
        private void LimparCorrespondenciaSemantica(ItemCorrespondente itemColab)
        {
            //Limpa correspondencia semantica de cada objeto
            if (itemColab.Entidade)
            {
                // Looks up the current entity by Nome, because ObjetoRelacionado stores Nome
                // rather than NomeExibicao, and expects that entity to exist. Blanking its type
                // and its attributes' types means later comparisons can no longer pair it, so it
                // moves to the unmatched list.
                ModeloAtual.Entidades.Where(ent => ent.Nome == itemColab.ObjetoRelacionado).FirstOrDefault().TipoSemantico = "";
                // The lookup is repeated here, and its attributes lose their semantic types too,
                // so none of them can pair again.
                foreach (var atributo in ModeloAtual.Entidades.Where(ent => ent.Nome == itemColab.ObjetoRelacionado).FirstOrDefault().Atributos)
                {
                    atributo.TipoSemantico = "";
                }

                // Clears the row's display fields so the grid shows the entity as unmatched; its
                // child rows lose their counterpart text but keep their TipoAlerta.
                itemColab.EntidadeComparada = "";
                itemColab.ObjetoRelacionado = "";

                foreach (var atributo in itemColab.Atributos)
                {
                    atributo.AtributoComparado = "";
                }
            }
            else
            {
                // Any row with Entidade false is treated as a link, looked up by Nome in
                // ModeloAtual.Ligacoes.
                ModeloAtual.Ligacoes.Where(lig => lig.Nome == itemColab.ObjetoRelacionado).FirstOrDefault().TipoSemantico = "";

                foreach (var atributo in ModeloAtual.Ligacoes.Where(lig => lig.Nome == itemColab.ObjetoRelacionado).FirstOrDefault().Atributos)
                {
                    atributo.TipoSemantico = "";
                }

                // Same display reset as the entity branch, using the link's fields.
                itemColab.LigacaoComparada = "";
                itemColab.ObjetoRelacionado = "";
                foreach (var atributo in itemColab.Atributos)
                {
                    atributo.AtributoComparado = "";
                }
            }
        }

        #endregion

        #region Eventos

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //Atribui evento de drag and drop das datagrids
                dtItensSemCorrespondencia.RowDragDropController = new GridRowDragDropController();
                // The controllers are created when the window loads rather than in the
                // constructor, and each grid gets its own.
                dtCompararModelos.RowDragDropController = new GridRowDragDropController();

                // Dragging starts from the unmatched-items grid. Drop, Dropped and DragOver are
                // handled on the comparison grid, where rows land.
                dtItensSemCorrespondencia.RowDragDropController.DragStart += new EventHandler<GridRowDragStartEventArgs>(RowDragDropController_DragStart);
                dtCompararModelos.RowDragDropController.Drop += new EventHandler<GridRowDropEventArgs>(RowDragDropController_Drop);
                dtCompararModelos.RowDragDropController.Dropped += new EventHandler<GridRowDroppedEventArgs>(RowDragDropController_Dropped);
                dtCompararModelos.RowDragDropController.DragOver += new EventHandler<GridRowDragOverEventArgs>(RowDragDropController_DragOver);
            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, MessageBoxImagem.Erro);
            }
        }

        private void RowDragDropController_Dropped(object sender, GridRowDroppedEventArgs e)
        { }

        private void RowDragDropController_Drop(object sender, GridRowDropEventArgs e)
        { }

        private void RowDragDropController_DragStart(object sender, GridRowDragStartEventArgs e)
        { }

        private void RowDragDropController_DragOver(object sender, GridRowDragOverEventArgs e)
        {
            try
            {
                // Turns off Syncfusion's drag indicator while a row hovers over the comparison
                // grid.
                e.ShowDragUI = false;
            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnComparar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A new collection is filled before it is bound, so the grid never shows a
                // half-built list. If the pairing throws, the grid keeps its previous rows.
                var items = new ObservableCollection<ItemCorrespondente>();
                IniciarComparacaoDeModelos(items);
                // Runs after the pairing step but does not depend on its output; it reads both
                // models directly.
                PreencherEntidadesELigacoesSemCorrespondencia();

                // Assigned last; AtualizarListaDeCorrespondentes later casts ItemsSource back to
                // this collection type.
                dtCompararModelos.ItemsSource = items;
            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnCancela_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, MessageBoxImagem.Erro);
            }
        }

        private void dtCompararModelos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        { }

        private void dtCompararModelos_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A right-click with no row selected does nothing.
                if (!(dtCompararModelos.SelectedItem is null))
                {
                    var itemSelecionado = dtCompararModelos.SelectedItem as ItemCorrespondente;

                    // The context menu is offered only for rows whose ItemComparado is empty.
                    if (string.IsNullOrEmpty(itemSelecionado.ItemComparado))
                    {
                        var menuContexto = ContextMenuHelper.CriarMenuDeContexto();

                        // Rows whose Objeto is an EntidadeModelo get the create-entity option; any
                        // other object gets the create-link option.
                        if (itemSelecionado.Objeto is EntidadeModelo)
                        {
                            ContextMenuHelper.CriarItem(Lang.Label("Criar_entidade_automaticamente"), menuContexto, "EntidadeAzul", new RoutedEventHandler(ItemCriarEntidadeAutomatico_Click));

                        }
                        else
                        {
                            ContextMenuHelper.CriarItem(Lang.Label("Criar_ligacao_automaticamente"), menuContexto, "LigacaoAzul", new RoutedEventHandler(ItemCriarLigacaoAutomatico_Click));

                        }
                        // The menu opens at once from code instead of being attached to the grid.
                        menuContexto.IsOpen = true;
                    }
                }
            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, MessageBoxImagem.Erro);
            }
        }

        private void ItemCriarLigacaoAutomatico_Click(object sender, RoutedEventArgs e)
        { }

        private void ItemCriarEntidadeAutomatico_Click(object sender, RoutedEventArgs e)
        { }
        #endregion
    }
}
