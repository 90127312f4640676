/*
 * Search screen for the entities or links of one object model. A caller sets ObjetoModelo and then
 * calls CarregarTelaDePesquisa. That call shows the icon, flags a case-manager search, builds one
 * input field per model attribute plus the standard ones, and creates the result grid columns. The
 * search button fills a query object from those fields and runs the entity or link search in the
 * business layer. Each result is then shown as a row keyed by attribute display name. Any
 * exception during the search is shown in a message box instead of propagating.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCPesquisaEntidadeLigacao.xaml
    /// </summary>
    public partial class UCPesquisaEntidadeLigacao : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Modelo do objeto a ser pesquisado
        /// </summary>
        public ObjetoModelo ObjetoModelo { get; set; }

        /// <summary>
        /// O tipo de objeto que estamos pesquisando
        /// </summary>
        private TipoObjeto _tipo
        {
            // Any model that is not an EntidadeModelo is treated as a link.
            get
            {
                if (ObjetoModelo is EntidadeModelo)
                    return TipoObjeto.Entidade;
                else
                    return TipoObjeto.Ligacao;
            }
        }

        /// <summary>
        /// Informa se a pesquisa é por casos do gestor de casos
        /// </summary>
        private bool _pesquisaGestorDeCasos { get; set; }

        public UCPesquisaEntidadeLigacao()
        {
            InitializeComponent();
        }

        internal void CarregarTelaDePesquisa()
        {
            // ObjetoModelo has to be assigned before this call, otherwise a localized exception is
            // thrown.
            if (ObjetoModelo == null)
                throw new Exception(Lang.Message("Nenhum_objeto_modelo_definido"));

            if (ObjetoModelo is EntidadeModelo)
                imgIcone.Source = IconeHelper.GetIcone((ObjetoModelo as EntidadeModelo).Icones[0]);
            else
                imgIcone.Source = System.Windows.Application.Current.Resources["LigacaoAzul"] as ImageSource;

            // The case-manager flag is set here, before any search runs, because PesquisarEntidade
            // reads it.
            VerificaSeEstaPesquisandoPorCasosDoGestorDeCasos();
            CarregarAtributosDePesquisa();
        }

        private void VerificaSeEstaPesquisandoPorCasosDoGestorDeCasos()
        {
            // The flag is set only when the model's name equals the default entity's
            // NomeNoCaseboard, and it is only ever set to true.
            if (GestorHelper.GetEntidadePadrao().NomeNoCaseboard != ObjetoModelo.Nome)
                return;

            _pesquisaGestorDeCasos = true;
        }

        private void CarregarAtributosDePesquisa()
        {
            foreach (AtributoModelo atributoModelo in ObjetoModelo.Atributos)
            {
                // The children of stkCamposPesquisa become the query, because
                // InserirAtributosNoObjeto reads the entered values back from this panel.
                stkCamposPesquisa.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, _tipo) as UIElement);
            }
            CarregarAtributosPadraoObjeto(_tipo);
            CarregarColunasDataGrid();
        }

        private void CarregarColunasDataGrid()
        {
            // Columns come from ArquivoCasoHelper.EntidadeModelo. MappingName and the binding path
            // are both the display name, which matches the keys MontarListaComAtributos puts in
            // each row.
            foreach (AtributoModelo atributoModelo in ArquivoCasoHelper.EntidadeModelo.Atributos)
            {
                var textBoxColumn = new Syncfusion.UI.Xaml.Grid.GridTextColumn()
                {
                    HeaderText = atributoModelo.NomeExibicao,
                    MappingName = atributoModelo.NomeExibicao,
                    ValueBinding = new System.Windows.Data.Binding()
                    {
                        Path = new PropertyPath($"{atributoModelo.NomeExibicao}"),                      
                    },
                    UseBindingValue = true,
                    ColumnSizer = GridLengthUnitType.Star                 
                };
                dtPesquisa.Columns.Add(textBoxColumn);
            }

            // The grid's standard attributes use the second argument false, while the search
            // fields in CarregarAtributosPadraoObjeto pass true, so the two sets may differ.
            var atributosPadraoObjeto = _tipo == TipoObjeto.Entidade ? AtributoHelper.GetAtributosPadraoEntidade(true, false) :
                                                                      AtributoHelper.GetAtributosPadraoLigacao(true, false);
            foreach (AtributoModelo atributoModelo in atributosPadraoObjeto)
            {
                var textBoxColumn = new Syncfusion.UI.Xaml.Grid.GridTextColumn()
                {
                    HeaderText = atributoModelo.NomeExibicao,
                    MappingName = atributoModelo.NomeExibicao,
                    ValueBinding = new System.Windows.Data.Binding()
                    {
                        Path = new PropertyPath($"{atributoModelo.NomeExibicao}"),                      
                    },
                    UseBindingValue = true,
                    ColumnSizer = GridLengthUnitType.Star
                };
                dtPesquisa.Columns.Add(textBoxColumn);
            }

        }

        private void CarregarAtributosPadraoObjeto(TipoObjeto tipo)
        {
            switch (tipo)
            {
                case TipoObjeto.Entidade:
                    foreach (AtributoModelo atributoModelo in AtributoHelper.GetAtributosPadraoEntidade(true, true))
                    {
                        stkCamposPesquisa.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, tipo) as UIElement);
                    }
                    break;
                case TipoObjeto.Ligacao:
                    foreach (AtributoModelo atributoModelo in AtributoHelper.GetAtributosPadraoLigacao(true, true))
                    {
                        stkCamposPesquisa.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, tipo) as UIElement);
                    }
                    break;
                default:
                    return;
            }

        }

        private void PesquisarEntidade(EntidadeModelo entidadeModelo)
        {
            // The user ID uses a null-conditional, so the query carries null when nobody is logged
            // in.
            Entidade entidadePreenchida = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones[0]);
            AtributoUIHelper.InserirAtributosNoObjeto(entidadePreenchida, this.stkCamposPesquisa, false);

            //Indica caso o a pesquisa seja efetuada pelo gestor de casos
            if (_pesquisaGestorDeCasos)
                OperacoesCaseboardHelper.SetValorTipoDeOperacaoCaseboard(entidadePreenchida, GestorHelper.GetEntidadePadrao(), "Gestor de Casos");

            // The search always runs under Ferramenta.Workflow, using the application's model,
            // user, machine IP and connection.
            var entidadesFiltradas = EntidadeBO.BuscaEntidadesPelosAtributos(entidadePreenchida, App.Modelo, App.UsuarioLogado, App.IPMaquina, Ferramenta.Workflow, App.ConfiguracaoCaseboard.Conexao);

            dtPesquisa.ItemsSource = null;
            dtPesquisa.ItemsSource = MontarListaComAtributos(entidadesFiltradas);
            // After the first search the splash panel is hidden and the grid is shown.
            AlterarVisibilidade();
        }

        /// <summary>
        /// Same search as PesquisarEntidade, for links: a query link filled from the search fields.
        /// </summary>
        private void PesquisarLigacao(LigacaoModelo ligacaoModelo)
        {
            // The link query is built with null for the two positional arguments between the model
            // and the user ID, and unlike the entity search it gets no case-manager mark.
            Ligacao ligacaoPreenchida = new Ligacao(ligacaoModelo, null, null, App.UsuarioLogado?.UsuarioID);
            AtributoUIHelper.InserirAtributosNoObjeto(ligacaoPreenchida, this.stkCamposPesquisa, false);

            var ligacoesFiltradas = LigacaoBO.RecuperaPelosAtributos(ligacaoPreenchida, App.Modelo, App.UsuarioLogado, null, App.ConfiguracaoCaseboard.Conexao, Ferramenta.Workflow, App.IPMaquina);

            dtPesquisa.ItemsSource = null;
            dtPesquisa.ItemsSource = MontarListaComAtributos(ligacoesFiltradas);
            AlterarVisibilidade();
        }

        private void AlterarVisibilidade()
        {
            grdSplash.Visibility = Visibility.Collapsed;
            dtPesquisa.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Each result becomes an ExpandoObject used as a dictionary, so the grid binds columns by
        /// key without a fixed row class. Display names must be unique across both loops, because
        /// IDictionary.Add throws on a repeated key.
        /// </summary>
        private List<object> MontarListaComAtributos(IEnumerable<Objeto> entidades)
        {
            var lista = new List<object>();
            // One parameter object is reused for every attribute, with only AtributoModelo swapped
            // each time.
            var params1 =
                new AtributoHelperGetParametros
                {
                    AplicarMascara = true,
                    RetornarComoString = true
                };
            foreach (Objeto entidade in entidades)
            {
                IDictionary<string, object> expando = new ExpandoObject();
                JObject jObjeto = entidade.GetJAtributos();

                foreach (var atributoModelo in ObjetoModelo.Atributos.Where(atr => atr.Visivel))
                {
                    params1.AtributoModelo = atributoModelo;
                    // Only visible model attributes become columns. Their values have ToString
                    // called directly, so a null value would throw.
                    expando.Add(atributoModelo.NomeExibicao, AtributoHelper.GetValorAtributo(jObjeto, params1).ToString());
                }

                foreach (var atributoModelo in AtributoHelper.GetAtributosPadraoEntidade(false, false))
                {
                    params1.AtributoModelo = atributoModelo;
                    // Standard attributes use ?. here, so a missing value becomes a null cell
                    // rather than an error.
                    expando.Add(atributoModelo.NomeExibicao, AtributoHelper.GetValorAtributo(jObjeto, params1)?.ToString());
                }
                lista.Add(expando);
            }
            return lista;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
           
        }

        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both cases pass ObjetoModelo through an as-cast. That works because _tipo is
                // derived from that same ObjetoModelo.
                switch (_tipo)
                {
                    case TipoObjeto.Entidade:
                        {
                            PesquisarEntidade(ObjetoModelo as EntidadeModelo);
                        }
                        break;
                    case TipoObjeto.Ligacao:
                        {
                            PesquisarLigacao(ObjetoModelo as LigacaoModelo);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
