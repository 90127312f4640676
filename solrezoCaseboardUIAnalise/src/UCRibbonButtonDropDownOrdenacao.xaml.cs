/*
 * A ribbon button user control whose bindings read its own properties, because the constructor
 * sets DataContext to the instance itself. The icon is looked up by key in the application
 * resources. Because of the "as" cast, an unknown key or a resource that is not an ImageSource
 * leaves ImagemIcone null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCRibbonButtonDropDownOrdenacao.xaml
    /// </summary>
    public partial class UCRibbonButtonDropDownOrdenacao : UserControl
    {
        public ImageSource ImagemIcone { get; set; }
        public string TextoBotao { get; set; }
        public string NomeGrupoButton { get; set; }
        public bool Icone { get; set; } = true;

        public UCRibbonButtonDropDownOrdenacao(string nomeGrupoButton, string nomeIcone, string textoBotao)
        {
            InitializeComponent();
            DataContext = this;
            NomeGrupoButton = nomeGrupoButton;
            ImagemIcone = Application.Current.Resources[nomeIcone] as System.Windows.Media.ImageSource;
            TextoBotao = textoBotao;
        }


    }
}
