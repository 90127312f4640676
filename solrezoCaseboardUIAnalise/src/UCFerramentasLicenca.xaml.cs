using System;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// A representação gráfica das ferramentas dentro da janela de configuração de licenças
    /// </summary>
    public partial class UCFerramentasLicenca : UserControl
    {
        /// <summary>
        /// Propriedade de dependencia do tipo de ferramenta de cada controle
        /// </summary>
        public static readonly DependencyProperty Tipo = DependencyProperty.Register("TipoFerramenta", typeof(TipoFerramenta), typeof(UCFerramentasLicenca));

        /// <summary>
        /// Se necessário, pode ser atribuído uma ferramenta para cada controle.
        /// </summary>
        public TipoFerramenta TipoFerramenta { get { return (TipoFerramenta)this.GetValue(Tipo); } set { this.SetValue(Tipo, value); } }

        /// <summary>
        /// Título do grupo de ferramentas mostrado na tela.
        /// </summary>
        private string _titulo { get; set; }

        /// <summary>
        /// Construtor padrão.
        /// </summary>
        public UCFerramentasLicenca()
        {
            // Title and tool list stay empty until CarregarParametrosFerramentas is called.
            InitializeComponent();
        }

        /// <summary>
        /// Monta o título do grupo a partir do tipo da ferramenta.
        /// </summary>
        /// <returns>título a ser exibido.</returns>
        private String GetTitulo()
        {
            // An unset property holds the enum's default value. Any value not listed here gives an
            // empty title.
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
            }
            return "";
        }

        /// <summary>
        /// Carrega as ferramentas a serem exibidas dentro do componente.
        /// </summary>
        internal void CarregarParametrosFerramentas()
        {
            // Reads TipoFerramenta at call time, so it must be set before this method runs. Later
            // changes are not reflected until it is called again.
            _titulo = this.GetTitulo();
            tbTitulo.Text = _titulo;
            wpFerramentas.ItemsSource = FerramentaHelper.GetFerramentas(TipoFerramenta, 0);

        }

    }
}
