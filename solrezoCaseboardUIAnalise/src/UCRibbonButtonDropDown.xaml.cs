/*
 * Builds a ribbon drop-down whose layout depends on two enum arguments. The object kind chooses
 * which option groups, headers and "all" image appear. The selection kind chooses the caption and
 * whether the first list holds command buttons or check boxes. The constructor does all setup once
 * from the lists it is given, and the public Atualizar methods can later replace either list.
 * Check boxes in the first list feed objetosSelecioandos through their Checked and Unchecked
 * events, and the fixed option boxes feed the eight bool properties; both are exposed as public
 * properties.
 */
using _solrezo.Languages;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;
using System.Collections.Generic;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    //----------------------------------------------------------------
    /// <summary>
    /// Interaction logic for UCRibbonButtonDropDown.xaml
    /// </summary>
    //----------------------------------------------------------------
    public partial class UCRibbonButtonDropDown : UserControl
    {
        /// <summary>
        /// Command given to each per-item button; it stays null until the last steps of the
        /// constructor.
        /// </summary>
        ICommand btnClickEspecifico;

        public ImageSource ImagemIcone { get; set; }
        public string TextoBotao { get; set; }

        /// <summary>
        /// All eight option flags start true and change only through CheckBox_Checked, one flag per
        /// named option box.
        /// </summary>
        public bool Icone { get; set; } = true;
        public bool FormeGeometrica { get; set; } = true;
        public bool LinhaDeTema { get; set; } = true;
        public bool CaixaDeEvento { get; set; } = true;

        public bool SemDirecao { get; set; } = true;
        public bool Entrada { get; set; } = true;
        public bool Saida { get; set; } = true;
        public bool Bidirecional { get; set; } = true;
        /// <summary>
        /// Texts of the checked boxes in the first list, rebuilt on every toggle. It is empty after
        /// construction because new boxes start checked without raising Checked.
        /// </summary>
        public List<string> objetosSelecioandos { get; set; } = new List<string>();

        /// <summary>
        /// nomesItens2 is used only by the Selecionar and the two SelecionarVizinhos cases. Those
        /// cases pass it to OrderBy, so they need it non-null even though it defaults to null.
        /// </summary>
        public UCRibbonButtonDropDown( TipoObjeto tipoObjeto, TipoSelecao tipoSelecao, string nomeGrupoButton, string nomeIcone, string textoBotao, List<string> nomesItens, ICommand ibtnClickTudo, ICommand ibtnClickEspecifico, List<string> nomesItens2=null )
        {
            InitializeComponent();
            NomeGrupoButton = nomeGrupoButton;
            ImagemIcone = Application.Current.Resources[ nomeIcone ] as ImageSource;
            TextoBotao = textoBotao;
            // The control itself becomes the binding source, with ImagemIcone and TextoBotao
            // already set.
            DataContext = this;
            
            // For Entidade and for Ligacao only one option group shows, and the second list header
            // is left as the markup has it. Entidade_Ligacao shows both groups and both headers,
            // and takes nomeIcone for the "all" image instead of a fixed resource. Any other value
            // leaves all of these untouched.
            if ( tipoObjeto == TipoObjeto.Entidade )
            {
                gbTiposDeEntidades.Visibility = Visibility.Visible;
                gbTiposDeLigacao.Visibility = Visibility.Collapsed;
                bgHeaderListaBotoes.Header = Lang.Label( "Entidades_do_Diagrama" );
                imgTudo.Source = Application.Current.Resources[ "EntidadeAmarelo" ] as ImageSource;
            }
            else
                if ( tipoObjeto == TipoObjeto.Ligacao )
            {
                gbTiposDeEntidades.Visibility = Visibility.Collapsed;
                gbTiposDeLigacao.Visibility = Visibility.Visible;
                bgHeaderListaBotoes.Header = Lang.Label( "Ligacoes_do_Diagrama" );
                imgTudo.Source = Application.Current.Resources[ "LigacaoAmarelo" ] as ImageSource;
            }
            else
                if ( tipoObjeto == TipoObjeto.Entidade_Ligacao )
            {
                gbTiposDeEntidades.Visibility = Visibility.Visible;
                gbTiposDeLigacao.Visibility = Visibility.Visible;
                bgHeaderListaBotoes.Header = Lang.Label( "Entidades_do_Diagrama" );
                bgHeaderListaBotoes2.Visibility = Visibility.Visible;
                bgHeaderListaBotoes2.Header = Lang.Label( "Ligacoes_do_Diagrama" );
                imgTudo.Source = Application.Current.Resources[ nomeIcone ] as ImageSource;
            }


            // The select-all and remove-all kinds differ only in caption and fill the first list
            // with buttons. The link and plain select kinds fill it with check boxes, and
            // Selecionar and the neighbour kinds also fill the second list from nomesItens2.
            if ( tipoSelecao == TipoSelecao.SelecionarTudo ||
                 tipoSelecao == TipoSelecao.SelecionarTudoEsquerda ||
                 tipoSelecao == TipoSelecao.SelecionarInvertido)
            {
                tbTudo.Text = Lang.Label( "Selecionar_Tudo" );
                bgHeaderSelecionarTudo.Header = Lang.Label( "Selecionar_Tudo" );
                // With Entidade_Ligacao the buttons get the link icon, since AtualizarListaBotoes
                // treats only Entidade specially.
                AtualizarListaBotoes(tipoObjeto, nomesItens);
            }
            else if ( tipoSelecao == TipoSelecao.RemoverTudo ||
                 tipoSelecao == TipoSelecao.RemoverTudoEsquerda ||
                 tipoSelecao == TipoSelecao.RemoverTudoDireita )
            {
                tbTudo.Text = Lang.Label( "Remover_Tudo" );
                bgHeaderSelecionarTudo.Header = Lang.Label( "Remover_Tudo" );
                AtualizarListaBotoes(tipoObjeto, nomesItens);
            }
            else if (tipoSelecao == TipoSelecao.SelecionarLigacoes)
            {
                tbTudo.Text = Lang.Label("Selecionar_Ligacoes");
                bgHeaderSelecionarTudo.Header = Lang.Label("Selecionar_Ligacoes");
                AtualizarListaCheckBox(nomesItens);
            }
            else if (tipoSelecao == TipoSelecao.SelecionarLigacoesEntidade)
            {
                tbTudo.Text = Lang.Label("Selecionar_Ligacoes");
                bgHeaderSelecionarTudo.Header = Lang.Label("Selecionar_Ligacoes");
                AtualizarListaCheckBox(nomesItens);
            }
            else if (tipoSelecao == TipoSelecao.Selecionar)
            {
                tbTudo.Text = Lang.Label("Selecionar");
                bgHeaderSelecionarTudo.Header = Lang.Label("Selecionar");
                AtualizarListaCheckBox(nomesItens);
                AtualizarListaCheckBox2(nomesItens2);
            }
            else if (tipoSelecao == TipoSelecao.SelecionarVizinhos ||
                     tipoSelecao == TipoSelecao.SelecionarVizinhosUnico
            )
            {
                tbTudo.Text = Lang.Label("Selecionar_Vizinhos");
                bgHeaderSelecionarTudo.Header = Lang.Label("Selecionar_Vizinhos");
                AtualizarListaCheckBox(nomesItens);
                AtualizarListaCheckBox2(nomesItens2);
            }



            // A tipoSelecao outside the handled values leaves the "all" caption empty and the
            // lists unfilled, but these assignments still run.
            // Stored after the lists are built, so only buttons created by later calls to
            // AtualizarListaBotoes get this command.
            this.btnClickEspecifico = ibtnClickEspecifico;
            btnTudo.Command = ibtnClickTudo;
        }

        //----------------------------------------------------------------
        /// <summary>
        /// Criar um botão
        /// </summary>
        /// <returns></returns>
        //----------------------------------------------------------------
        private Button CriarBotao( string nomeIcone, string texto )
        {
            Button novoButton;

            novoButton = new Button();
            novoButton.Style = Application.Current.Resources[ "MaterialDesignFlatButton" ] as Style;
            novoButton.Padding = new Thickness( 0 );
            novoButton.HorizontalContentAlignment = HorizontalAlignment.Left;
            // Copies the field's current value, so each button keeps the command it was built
            // with.
            novoButton.Command = btnClickEspecifico;

             
                System.Windows.Controls.StackPanel spBtn = new System.Windows.Controls.StackPanel();
                spBtn.Orientation = System.Windows.Controls.Orientation.Horizontal;
                spBtn.Margin = new Thickness( 5, 0, 5, 0 );

                System.Windows.Controls.TextBlock tbNomeBtn = new System.Windows.Controls.TextBlock
                {
                    Text = texto,
                    FontSize = 12,
                    FontWeight = FontWeights.Normal,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness( 5, 0, 0, 0 ),
                    TextAlignment = TextAlignment.Left
                };

                System.Windows.Controls.Image imgBtn = new System.Windows.Controls.Image();
                imgBtn.Height = 20;
                imgBtn.Width = 20;
                // A key missing from the application resources yields a null source, which leaves
                // an empty icon slot.
                imgBtn.Source = Application.Current.Resources[ nomeIcone ] as ImageSource;

                // The icon is added first so that it sits to the left of the text in the
                // horizontal panel.
                spBtn.Children.Add( imgBtn );
                spBtn.Children.Add( tbNomeBtn );

                novoButton.Content = spBtn;

            return novoButton;
        }

        //----------------------------------------------------------------
        /// <summary>
        /// Criar um checkbox
        /// </summary>
        /// <param name="texto"></param>
        /// <returns></returns>
        //----------------------------------------------------------------
        private CheckBox? CriarCheckBox( string texto )
        {
            CheckBox? novoCb;

            novoCb = new CheckBox();
            novoCb.Content = texto;
            novoCb.Background = Application.Current.Resources[ "AzulEscuroCaseboard" ] as SolidColorBrush;
            // Boxes start checked. The handlers are attached only after this, so setting it does
            // not raise Checked and objetosSelecioandos is not updated yet.
            novoCb.IsChecked = true;
            novoCb.Style = Application.Current.Resources[ "MaterialDesignDarkCheckBox" ] as Style;

            // Both events share one handler because it recomputes the whole selection instead of
            // applying the single change.
            novoCb.Checked += NovoCheckBox_Checked;
            novoCb.Unchecked += NovoCheckBox_Checked;
            return novoCb;
        }

        private void NovoCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Rebuilds the list from scratch by scanning only spListaDeBotoes, so toggling a box
            // in spListaDeBotoes2 triggers a rebuild but that box never appears in it. For
            // example, boxes A checked, B unchecked and C checked give [A, C] in panel order.
            objetosSelecioandos.Clear();
            foreach (var checkBox in this.spListaDeBotoes.Children.OfType<CheckBox>().Where( cb => cb.IsChecked == true ))
            {
                objetosSelecioandos.Add(checkBox.Content.ToString());
            }
        }

        /// <summary>
        /// The option boxes (shape kinds and link directions) keep the property of the same name
        /// in step, which the board reads when the button runs.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // A null (indeterminate) state counts as unchecked.
            bool marcado = ((CheckBox)sender).IsChecked == true;
            // Boxes whose names are not listed are ignored.
            switch (((CheckBox)sender).Name)
            {
                case nameof(cbIcone): Icone = marcado; break;
                case nameof(cbFormeGeometrica): FormeGeometrica = marcado; break;
                case nameof(cbLinhaDeTema): LinhaDeTema = marcado; break;
                case nameof(cbCaixaDeEvento): CaixaDeEvento = marcado; break;
                case nameof(cbSemDirecao): SemDirecao = marcado; break;
                case nameof(cbEntrada): Entrada = marcado; break;
                case nameof(cbSaida): Saida = marcado; break;
                case nameof(cbBidirecional): Bidirecional = marcado; break;
            }
        }

        //----------------------------------------------------------------
        /// <summary>
        /// Atualizar a lista de botões dos tipos de Entidades e Ligações
        /// </summary>
        /// <param name="tipo"></param>
        /// <param name="nomesBotoes"></param>
        //----------------------------------------------------------------
        public void AtualizarListaBotoes( TipoObjeto tipo, List<string> nomesBotoes )
        {
            // Clears the shared first panel, so any check boxes placed there are removed.
            // objetosSelecioandos keeps its old texts until a box is toggled.
            spListaDeBotoes.Children.Clear();
            // Items appear sorted with the default string comparer, so ["Pessoa", "Carro"] shows
            // Carro first. A null list throws from OrderBy, and an empty one leaves the panel
            // empty.
            foreach ( var nom in nomesBotoes.OrderBy( nom => nom ) )
            {
                if (tipo == TipoObjeto.Entidade)
                {
                    spListaDeBotoes.Children.Add( CriarBotao( "EntidadeAzul", nom ) );
                }
                else
                {
                    spListaDeBotoes.Children.Add( CriarBotao( "LigacaoAzul", nom ) );
                }
            }
        }

        /// <summary>
        /// Replaces the first panel's contents with one checked box per name, sorted as the buttons
        /// are. It shares spListaDeBotoes with AtualizarListaBotoes, so only one of the two kinds
        /// is shown at a time.
        /// </summary>
        public void AtualizarListaCheckBox(List<string> nomesCheckBox)
        {
            spListaDeBotoes.Children.Clear();
            foreach ( var nom in nomesCheckBox.OrderBy( nom => nom ) )
            {
                spListaDeBotoes.Children.Add( CriarCheckBox( nom ) );
            }
        }

        /// <summary>
        /// Works like AtualizarListaCheckBox but fills the second panel, whose boxes are not
        /// scanned into objetosSelecioandos.
        /// </summary>
        public void AtualizarListaCheckBox2( List<string> nomesCheckBox )
        {
            spListaDeBotoes2.Children.Clear();
            foreach ( var nom in nomesCheckBox.OrderBy( nom => nom ) )
            {
                spListaDeBotoes2.Children.Add( CriarCheckBox( nom ) );
            }
        }

        #region Properties
        /// <summary>
        /// Set from the constructor argument and not read within this class.
        /// </summary>
        public string NomeGrupoButton { get; set; }
        #endregion

        private void ddwConfiguracoes_Loaded( object sender, RoutedEventArgs e )
        {

        }
    }
}
