/*
 * User control that shows one category of tools in a wrap panel under a title. The category comes
 * from the TipoFerramenta dependency property and must be set before
 * CarregarParametrosFerramentas, which sets the title and builds the items through
 * FerramentaHelper for a given user. The two Atualizar methods then override every loaded item:
 * for a super user all tools are unselected and disabled, and for a regular user all are selected
 * and enabled. Both iterate ItemsSource, so they need the items to be loaded first.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCWrapPanelFerramentas.xaml
    /// </summary>
    public partial class UCWrapPanelFerramentas : UserControl
    {
        /// <summary>
        /// Registered under the name "TipoFerramenta", not the field name, and XAML uses the
        /// registered name.
        /// </summary>
        public static readonly DependencyProperty Tipo = DependencyProperty.Register("TipoFerramenta", typeof(TipoFerramenta), typeof(UCWrapPanelFerramentas));

        public TipoFerramenta TipoFerramenta { get { return (TipoFerramenta)GetValue(Tipo); } set { SetValue(Tipo, value); } }

        private string _titulo { get; set; }

        private int _usuarioID { get; set; }

        public UCWrapPanelFerramentas()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns an empty title for any value outside the four known categories.
        /// </summary>
        private string GetTitulo()
        {
            switch (TipoFerramenta)
            {
                case TipoFerramenta.Analise:
                    return Languages.Lang.Label("Analise_de_Dados");
                case TipoFerramenta.Pesquisa:
                    return Languages.Lang.Label("Pesquisa");
                case TipoFerramenta.Ferramenta:
                    return Languages.Lang.Label("Ferramentas");
                case TipoFerramenta.Configuracao:
                    return Languages.Lang.Label("Configuracoes");
                default:
                    return "";
            }
        }

        internal void CarregarParametrosFerramentas(int usuarioID)
        {
            _usuarioID = usuarioID;

            _titulo = GetTitulo();

            tbTitulo.Text = _titulo;

            // Rebuilds the item list for this user from the license and segmentation flags,
            // replacing any earlier list.
            wpFerramentas.ItemsSource = FerramentaHelper.GetFerramentas(TipoFerramenta, usuarioID);
        }

        /// <summary>
        /// For a super user, every tile ends up unselected and disabled.
        /// </summary>
        internal void AtualizarParametrosFerramentasParaSuperUser()
        {
            DesabilitarFerramentas();
        }

        /// <summary>
        /// For a regular user, every tile ends up selected and enabled, regardless of the license
        /// flags used at load.
        /// </summary>
        internal void AtualizarParametrosFerramentasParaUsuarioComum()
        {
            HabilitarFerramentas();
        }

        private void HabilitarFerramentas()
        {
            // The changes reach the existing tiles through PropertyChanged, so no rebinding is
            // needed.
            foreach (var item in wpFerramentas.ItemsSource.OfType<ItemFerramenta>())
            {
                item.Selecionado = true;
                item.Habilitado = true;
            }
        }

        private void DesabilitarFerramentas()
        {
            foreach (var item in wpFerramentas.ItemsSource.OfType<ItemFerramenta>())
            {
                item.Selecionado = false;
                item.Habilitado = false;
            }
        }

        /// <summary>
        /// Hooked from XAML but does nothing; loading happens only through
        /// CarregarParametrosFerramentas.
        /// </summary>
        private void userControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
